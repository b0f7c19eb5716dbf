/*
 * Exposes four HTTP POST endpoints for listing, reading, saving and deleting feature entries. Each
 * reads named properties from a dynamic request body, turns them into strings with
 * Convert.ToString and passes them to one shared CeoFeature object, returning its string result
 * unchanged. The controller itself does no parsing or validation.
 */
using System;
using System.Web;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class CeoFeatureController : ApiController
    {
        /// <summary>
        /// Created with each controller instance; under Web API's default activation that happens
        /// per request, so it is not shared across requests.
        /// </summary>
        CeoFeature cf = new CeoFeature();
        #region 查询总裁专栏
        /// <summary>
        /// 查询总裁专栏
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetCeoFeatureList(dynamic obj)
        {
            // UserID and Condition are passed through as text.
            return cf.GetCeoFeatureList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }
        #endregion

        #region 查询总裁专栏详情
        /// <summary>
        /// 查询总裁专栏详情
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetCeoFeatureDetail(dynamic obj)
        {
            // Only ID is read from the body.
            return cf.GetCeoFeatureDetail(Convert.ToString(obj.ID));
        }
        #endregion

        #region 修改，添加总裁专栏
        /// <summary>
        /// 修改，添加总裁专栏
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string EditCeoFeature(dynamic obj)
        {
            // All thirteen fields are passed by position, so their order here must match the
            // service method's parameter list; adding or moving one means changing both together.
            return cf.EditCeoFeature(Convert.ToString(obj.ID), Convert.ToString(obj.Title), Convert.ToString(obj.Summary), Convert.ToString(obj.Date),
                Convert.ToString(obj.UserID), Convert.ToString(obj.Contents), Convert.ToString(obj.SubTitle), Convert.ToString(obj.Name),
                Convert.ToString(obj.Remark), Convert.ToString(obj.HtmlTitle), Convert.ToString(obj.HtmlKey), Convert.ToString(obj.HtmlDesc),
                Convert.ToString(obj.FileList));
        }
        #endregion

        #region 删除总裁专栏
        /// <summary>
        /// 删除总裁专栏
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteCeoFeature(dynamic obj)
        {
            // UserID is forwarded together with ID.
            return cf.DeleteCeoFeature(Convert.ToString(obj.ID), Convert.ToString(obj.UserID));
        }
        #endregion
    }
}
