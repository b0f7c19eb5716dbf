/*
 * Serves witness records through Web API: list, detail, add or edit, and delete by POST with a
 * dynamic JSON body, plus a JSON list by GET. Each action reads fields from the body, turns them
 * into strings and hands them to one Witness service held by the controller, returning that
 * service's string result unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class WitnessController : ApiController
    {
        /// <summary>
        /// Shared by every action of this controller instance; the controller keeps no other state.
        /// </summary>
        Service.Witness wt = new Service.Witness();

        #region 列表
        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetWitnessList(dynamic obj)
        {
            return wt.GetWitnessList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }
        #endregion

        #region 详情
        /// <summary>
        ///  详情
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetWitnessDetail(dynamic obj)
        {
            return wt.GetWitnessDetail(Convert.ToString(obj.ID));
        }
        #endregion

        #region 添加、编辑
        /// <summary>
        /// 添加、编辑
        /// </summary>
        /// <param name="obj">带入实体类</param>
        /// <returns></returns>
        [HttpPost]
        public string EditWitness(dynamic obj)
        {
            // All arguments are strings passed by position, so their order must match the service
            // method exactly; a swapped pair would still compile.
            return wt.EditWitness(Convert.ToString(obj.ID), Convert.ToString(obj.CustomerName), Convert.ToString(obj.Name),
                                  Convert.ToString(obj.Title), Convert.ToString(obj.Summary), Convert.ToString(obj.Area), Convert.ToString(obj.Trade),
                                  Convert.ToString(obj.Cource), Convert.ToString(obj.Remark), Convert.ToString(obj.UserID), Convert.ToString(obj.Contents),
                                  Convert.ToString(obj.HtmlTitle), Convert.ToString(obj.HtmlKey), Convert.ToString(obj.HtmlDesc), Convert.ToString(obj.FileList),
                                  Convert.ToString(obj.TypeID), Convert.ToString(obj.ProductID));
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="obj">ID</param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteWitness(dynamic obj)
        {
            return wt.DeleteWitness(Convert.ToString(obj.ID), Convert.ToString(obj.UserID));
        }
        #endregion

        #region 信用典故列表(json格式)
        /// <summary>
        /// 信用典故列表(json格式)
        /// </summary>
        /// <param name="dictID"></param>
        /// <returns></returns>
        [HttpGet]
        public string GetWitnessListByJosn(string dictID)
        {
            // A null dictID becomes empty, and each single quote is doubled as SQL string literals
            // require, e.g. a'b becomes a''b.
            string Condition = (dictID ?? "").Replace("'", "''");
            Condition = "DictID='" + Condition + "'";
            // The service receives the finished condition text, such as DictID='a''b', not the raw
            // ID.
            return wt.GetWitnessListByJson(Condition);
        }
        #endregion
    }
}
