/*
 * ASP.NET Web API controller whose POST actions read named fields from a dynamic request body,
 * convert them to strings and forward them to one shared Commons service instance, returning the
 * service's string result unchanged. Three actions fetch editor content or a template key by an
 * identifier, and SetOrder passes the fields that describe a reorder.
 */
using PelviVio.Service;
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    /// <summary>
    /// 通用接口
    /// </summary>
    public class CommonsController : ApiController
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CommonsController()
        {
        }
        /// <summary>
        /// Created together with the controller and used by every action.
        /// </summary>
        private PelviVio.Service.Commons common = new PelviVio.Service.Commons();
        /// <summary>
        /// 获取UEditor内容
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public String GetUEditorContent(dynamic obj) {
            // SourceID is read by name from the posted body, so the client must send a field with
            // exactly that name.
            return common.GetUEditorContent(Convert.ToString(obj.SourceID));
        }
        /// <summary>
        /// 通过Key值获取UEditor内容
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public String GetUEditorContentByID(dynamic obj) {
            return common.GetUEditorContentByID(Convert.ToString(obj.ID));
        }
        /// <summary>
        /// 获取HTML模板Key
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public String GetHtmlKey(dynamic obj)
        {

            return common.GetHtmlKey(Convert.ToString(obj.SourceID));
        }
        /// <summary>
        /// 设置排序
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string SetOrder(dynamic obj)
        {
            // Seven body fields are read as strings and passed to the service in this fixed order,
            // which must match its parameters.
            var TableName = Convert.ToString(obj.TableName);
            var ColName = Convert.ToString(obj.ColName);
            var KeyID = Convert.ToString(obj.KeyID);
            var KeyIDValue = Convert.ToString(obj.KeyIDValue);
            var Order = Convert.ToString(obj.Order);
            var Direction = Convert.ToString(obj.Direction);
            var Where = Convert.ToString(obj.Where);
            return common.SetOrder(TableName, ColName, KeyID, KeyIDValue, Order, Direction, Where);
        }


    }
}
