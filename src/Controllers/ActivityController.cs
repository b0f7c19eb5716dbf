/*
 * Exposes four POST actions for activities: list, detail, edit and delete. Each action reads named
 * fields from the dynamic request body, turns them into strings, and passes them to one shared
 * service object. The service's string result is returned as it is.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class ActivityController : ApiController
    {
        /// <summary>
        /// This instance is created along with the controller and is used by every action on it.
        /// </summary>
        PelviVio.Service.Activity act = new PelviVio.Service.Activity();
        /// <summary>
        /// 获取活动列表
        /// </summary>
        /// <param name="obj">用户ID;分数条件</param>
        /// <returns></returns>
        [HttpPost]
        public string GetActivityList(dynamic obj)
        {
            // Each field goes through Convert.ToString, so the service always gets strings,
            // whatever JSON type the client sent. If there is no body at all, obj is null and this
            // member access throws before the service is called.
            string UserID = Convert.ToString(obj.UserID);  //用户ID
            string Condition = Convert.ToString(obj.Condition);  //分数条件
            // The score condition is passed as raw text, and the service decides how to read it.
            return act.GetActivityList(UserID, Condition);
        }

        /// <summary>
        /// 获取活动详情
        /// </summary>
        /// <param name="obj">活动ID</param>
        /// <returns></returns>
        [HttpPost]
        public string GetActivityDetail(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);  //活动ID
            return act.GetActivityDetail(ID);
        }

        /// <summary>
        /// 编辑活动
        /// </summary>
        /// <param name="obj">活动ID;标题;简述;时间;图片;用户ID;内容;原地址;关键词;描述;文件</param>
        /// <returns></returns>
        [HttpPost]
        public string EditActivity(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);  //活动ID
            string Title = Convert.ToString(obj.Title);  //标题
            string Summary = Convert.ToString(obj.Summary);  //简述
            string Date = Convert.ToString(obj.Date);  //时间
            string Photo = Convert.ToString(obj.Photo);  //图片
            string UserID = Convert.ToString(obj.UserID);  //用户ID
            string Contents = Convert.ToString(obj.Contents);  //内容
            string HtmlTitle = Convert.ToString(obj.HtmlTitle);  //原地址
            string HtmlKey = Convert.ToString(obj.HtmlKey);  //关键词
            string HtmlDesc = Convert.ToString(obj.HtmlDesc);  //描述
            string FileList = Convert.ToString(obj.FileList);  //文件
            // The arguments are positional strings, so their order must match the service method's
            // parameter order exactly.
            return act.EditActivity(ID, Title, Summary, Date, UserID, Contents, HtmlTitle, HtmlKey, HtmlDesc, FileList);
        }

        /// <summary>
        /// 删除活动
        /// </summary>
        /// <param name="obj">活动ID;用户ID</param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteActivity(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);  //活动ID
            string UserID = Convert.ToString(obj.UserID);  //用户ID
            // The user ID is passed along with the activity ID so that the service gets both for
            // the delete.
            return act.DeleteActivity(ID, UserID);
        }
    }
}
