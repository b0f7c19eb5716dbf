/*
 * Exposes news listing, viewing, editing and deleting as POST endpoints. Each action reads named
 * fields from the dynamic request body, converts each to a string and hands them to one shared
 * News service instance, returning that service's string result. No parsing or validation happens
 * here.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class NewsController : ApiController
    {
        /// <summary>
        /// Every action delegates to this one instance, so the controller holds no other state.
        /// </summary>
        PelviVio.Service.News newser = new PelviVio.Service.News();

        /// <summary>
        /// 【新闻列表】
        /// </summary>
        [HttpPost]
        public string GetNewsList(dynamic obj)
        {
            // If the request body is null, member access on the dynamic object throws at runtime
            // before the service is reached.
            string UserID = Convert.ToString(obj.UserID);
            string Condition = Convert.ToString(obj.Condition);
            return newser.GetNewsList(UserID, Condition);
        }

        /// <summary>
        /// 【新闻编辑界面】（查看新闻）
        /// </summary>
        [HttpPost]
        public string GetNewsDetail(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            return newser.GetNewsDetail(ID);
        }

        /// <summary>
        /// 【新闻编辑界面】（提交）
        /// </summary>
        [HttpPost]
        public string EditNews(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);//修改的时候
            string Title = Convert.ToString(obj.Title);
            string Summary = Convert.ToString(obj.Summary);
            string Author = Convert.ToString(obj.Author);
            // The date is forwarded as raw text and not parsed here.
            string PublishDate = Convert.ToString(obj.PublishDate);
            string UserID = Convert.ToString(obj.UserID);
            string Contents = Convert.ToString(obj.Contents);
            string HtmlTitle = Convert.ToString(obj.HtmlTitle);
            string HtmlKey = Convert.ToString(obj.HtmlKey);
            string HtmlDesc = Convert.ToString(obj.HtmlDesc);
            // The file list is forwarded as a single string, whatever shape the client sent.
            string FileList = Convert.ToString(obj.FileList);
            return newser.EditNews(ID, Title, Summary, Author, PublishDate, UserID, Contents, HtmlTitle, HtmlKey, HtmlDesc, FileList);
        }
        /// <summary>
        /// 【新闻编辑界面】（单个删除新闻）
        /// </summary>
        [HttpPost]
        public string DeleteNews(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            string UserID = Convert.ToString(obj.UserID);
            // The caller's UserID travels with the ID, so the service receives both.
            return newser.DeleteNews(ID, UserID);
        }

    }
}
