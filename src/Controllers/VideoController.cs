/*
 * Exposes video listing, detail, editing and deletion as HTTP POST actions. Each action reads
 * named fields from the posted body, converts them to strings and passes them to the controller's
 * Service.Video instance, returning that service's string result unchanged.
 */
using System;
using System.Web.Http;

namespace PelviVio.Controllers
{
    /// <summary>
    /// 视频管理
    /// </summary>
    public class VideoController : ApiController
    {
        /// <summary>
        /// One service object per controller instance. Every action below delegates to it, so the
        /// controller itself holds no logic.
        /// </summary>
        Service.Video vi = new Service.Video();

        /// <summary>
        /// 获取视频列表
        /// </summary>
        [HttpPost]
        public string GetVideoList(dynamic obj)
        {
            string UserID = Convert.ToString(obj.UserID);
            // Condition is passed through as text, with no parsing or checking here.
            string Condition = Convert.ToString(obj.Condition);
            return vi.GetVideoList(UserID, Condition);
        }

        /// <summary>
        /// 获取视频详细
        /// </summary>
        [HttpPost]
        public string GetVideoDetail(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            return vi.GetVideoDetail(ID);
        }

        /// <summary>
        /// 编辑视频
        /// </summary>
        [HttpPost]
        public string EditVideo(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            string Title = Convert.ToString(obj.Title);
            string Summary = Convert.ToString(obj.Summary);
            string UserID = Convert.ToString(obj.UserID);
            string Contents = Convert.ToString(obj.Contents);
            string HtmlTitle = Convert.ToString(obj.HtmlTitle);
            string HtmlKey = Convert.ToString(obj.HtmlKey);
            string HtmlDesc = Convert.ToString(obj.HtmlDesc);
            string FileList = Convert.ToString(obj.FileList);
            // Contents is passed before UserID, unlike the order in which the fields are read
            // above. When changing this call, follow the service method's parameter order, not the
            // order of these lines.
            return vi.EditVideo(ID, Title, Summary, Contents, UserID, HtmlTitle, HtmlKey, HtmlDesc, FileList);
        }

        /// <summary>
        /// 删除视频
        /// </summary>
        [HttpPost]
        public string DeleteVideo(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            // UserID is sent along with the video ID, so the service gets both the target record
            // and the requesting user.
            string UserID = Convert.ToString(obj.UserID);
            return vi.DeleteVideo(ID, UserID);
        }
    }
}
