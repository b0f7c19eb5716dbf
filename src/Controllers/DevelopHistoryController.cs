/*
 * Exposes company development-history records over HTTP POST. Each action reads named fields from
 * a dynamic request body, converts each field with Convert.ToString, and passes the strings to one
 * service object, returning the service's string result unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class DevelopHistoryController : ApiController
    {
        /// <summary>
        /// One service object is created with each controller instance, and all four actions share
        /// it.
        /// </summary>
        PelviVio.Service.DevelopHistory dh = new Service.DevelopHistory();

        /// <summary>
        /// 获取公司发展历程列表
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDevelopHistoryList(dynamic obj)
        {
            // The filter condition and the user ID are passed to the service as strings.
            return dh.GetDevelopHistoryList(Convert.ToString(obj.UserID),Convert.ToString(obj.Condition));
        }

        /// <summary>
        /// 获取公司发展历程详情
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDevelopHistoryDetail(dynamic obj)
        {
            return dh.GetDevelopHistoryDetail(Convert.ToString(obj.ID));
        }

        /// <summary>
        /// 编辑发展历程
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string EditDevelopHistory(dynamic obj)
        {
            // The ten values go in by position, so their order must match the service method's
            // parameter order.
            return dh.EditDevelopHistory(Convert.ToString(obj.ID), Convert.ToString(obj.Title), Convert.ToString(obj.Summary), Convert.ToString(obj.Date), Convert.ToString(obj.UserID), Convert.ToString(obj.Contents), Convert.ToString(obj.HtmlTitle),Convert.ToString(obj.HtmlKey), Convert.ToString(obj.HtmlDesc), Convert.ToString(obj.FileList));
        }

        /// <summary>
        /// 删除发展历程
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteDevelopHistory(dynamic obj)
        {
            // The delete call takes the user ID as well as the record ID.
            return dh.DeleteDevelopHistory(Convert.ToString(obj.ID),Convert.ToString(obj.UserID));
        }
    }
}
