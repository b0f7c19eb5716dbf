/*
 * Exposes slide records over HTTP POST as four actions: list, detail, add or edit, and delete.
 * Each action reads named properties from a dynamic request body and converts each one to a string
 * with Convert.ToString. It passes those strings to the matching method on a shared Home instance
 * and returns that method's string result unchanged. No action validates or transforms its input.
 */
using System;
using System.Data.OracleClient;
using System.Net.Http;
using System.Web;
using System.Web.Http;

using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class HomeController : ApiController
    {
        /// <summary>
        /// Created once per controller instance, and Web API builds a new controller for each
        /// request, so no Home state carries over between requests.
        /// </summary>
        Home hm = new Home();

        #region 获取幻灯片
        /// <summary>
        /// 获取幻灯片
        /// </summary>
        /// <param name="obj">UserID；Condition</param>
        /// <returns></returns>
        [HttpPost]
        public string GetHomeList(dynamic obj)
        {
            // The dynamic property lookups bind at runtime, so a misspelled property name is not
            // caught at compile time.
            var userID = Convert.ToString(obj.UserID);
            var condition = Convert.ToString(obj.Condition);

            return hm.GetHomeList(userID, condition);
        }
        #endregion

        #region 获取幻灯片详细
        /// <summary>
        /// 获取幻灯片详细
        /// </summary>
        /// <param name="obj">ID</param>
        /// <returns></returns>
        [HttpPost]
        public string GetHomeDetail(dynamic obj)
        {
            var ID = Convert.ToString(obj.ID);

            return hm.GetHomeDetail(ID);
        }
        #endregion

        #region 添加/编辑幻灯片
        /// <summary>
        /// 添加/编辑幻灯片
        /// </summary>
        /// <param name="obj">ID；ProductID；Desc；BgColor；FontColor；MoreColor；Exp1；Exp2；Exp3；UserID；HtmlTitle；HtmlKey；HtmlDesc；FileList</param>
        /// <returns></returns>
        [HttpPost]
        public string EditHome(dynamic obj)
        {
            // The fourteen values are read in the same order as the parameters of hm.EditHome.
            var ID = Convert.ToString(obj.ID);
            var productID = Convert.ToString(obj.ProductID);
            var desc = Convert.ToString(obj.Desc);
            var bgColor = Convert.ToString(obj.BgColor);
            var fontColor = Convert.ToString(obj.FontColor);
            var moreColor = Convert.ToString(obj.MoreColor);
            var exp1 = Convert.ToString(obj.Exp1);
            var exp2 = Convert.ToString(obj.Exp2);
            var exp3 = Convert.ToString(obj.Exp3);
            var userID = Convert.ToString(obj.UserID);
            var htmlTitle = Convert.ToString(obj.HtmlTitle);
            var htmlKey = Convert.ToString(obj.HtmlKey);
            var htmlDesc = Convert.ToString(obj.HtmlDesc);
            var fileList = Convert.ToString(obj.FileList);

            // Arguments are positional strings, so swapping two variables here would pass the
            // wrong field without any compile error.
            return hm.EditHome(ID, productID, desc, bgColor, fontColor, moreColor, exp1, exp2, exp3,
                userID, htmlTitle, htmlKey, htmlDesc, fileList);
        }
        #endregion

        #region 删除幻灯片
        /// <summary>
        /// 删除幻灯片
        /// </summary>
        /// <param name="obj">ID;UserID</param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteHome(dynamic obj)
        {
            // UserID is passed along with ID so that Home.DeleteHome receives both values.
            var ID = Convert.ToString(obj.ID);
            var userID = Convert.ToString(obj.UserID);

            return hm.DeleteHome(ID, userID);
        }
        #endregion
    }
}
