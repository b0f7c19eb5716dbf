/*
 * Exposes four POST actions for listing, reading, adding or editing, and deleting summary entries.
 * Each action reads named fields from a dynamic request body, converts each to a string and
 * returns the string result of the matching Summary service method.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;
namespace PelviVio.Controllers
{
    public class SummaryController : ApiController
    {
        /// <summary>
        /// Created with the controller and used by all four actions.
        /// </summary>
        Summary service = new Summary();

        #region 获取心得分享列表——GetSummaryList

        [HttpPost]
        public string GetSummaryList(dynamic obj)
        {
            // Converting to strings means the service gets text whatever JSON type the client
            // sent.
            return service.GetSummaryList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }

        #endregion

        #region 获取心得分享详情——GetSummaryDetail

        [HttpPost]
        public string GetSummaryDetail(dynamic obj)
        {
            return service.GetSummaryDetail(Convert.ToString(obj.ID));
        }

        #endregion

        #region 添加、修改心得分享——EditSummary

        [HttpPost]
        public string EditSummary(dynamic obj)
        {
            // Arguments are matched by position, so reordering them would silently swap fields.
            return service.EditSummary(
                Convert.ToString(obj.ID),
                Convert.ToString(obj.Title),
                Convert.ToString(obj.Summary),
                Convert.ToString(obj.Date),
                Convert.ToString(obj.UserID),
                Convert.ToString(obj.Contents),
                Convert.ToString(obj.HtmlTitle),
                Convert.ToString(obj.HtmlKey),
                Convert.ToString(obj.HtmlDesc),
                Convert.ToString(obj.FileList));
        }

        #endregion

        #region 删除心得分享——DeleteSummary

        [HttpPost]
        public string DeleteSummary(dynamic obj)
        {
            return service.DeleteSummary(Convert.ToString(obj.ID), Convert.ToString(obj.UserID));
        }

        #endregion
    }
}
