/*
 * Exposes dictionary read, edit and delete operations as HTTP POST actions. Each action reads
 * named fields from the dynamic request body, turns them into strings, and hands them to the
 * shared business object in the field dt, returning its result unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using BLL = PelviVio.Service;
using System.Data;
namespace PelviVio.Controllers
{
    public class DictController : ApiController
    { 
        /// <summary>
        /// 获取字典
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDictList(dynamic obj)
        {
            var condition = Convert.ToString(obj.Condition);
            var UserID = Convert.ToString(obj.UserID);
            // Condition is passed through as a string without any checks, so any filtering rules
            // it carries are applied by the service layer.
            return dt.GetDictList(condition, UserID); 
        }
        /// <summary>
        /// 获取字典类型
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDictType(dynamic obj)
        {
            var UserID = Convert.ToString(obj.UserID);
            return dt.GetDictType(UserID);
        }
        /// <summary>
        /// 企业 获取字典
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public DataTable GetDictListByTable(dynamic obj)
        {
            var condition = Convert.ToString(obj.Condition);
            // Unlike the other actions, this one returns a DataTable rather than a string and
            // takes no UserID, so the configured formatter serializes the table.
            return dt.GetDictListByTable(condition);
        }
      
        /// <summary>
        ///  获取字典类型下的字典
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string GetDictDetail(dynamic obj)
        {
            var UserID = Convert.ToString(obj.UserID);
            var DictID = Convert.ToString(obj.DictID);
            return dt.GetDictDetail(DictID, UserID);
        }

        /// <summary>
        /// 新增/修改字典
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string EditDict(dynamic obj)
        { 
            // This one action handles both add and edit, so DictID is forwarded as received and
            // the service decides which of the two applies.
            var DictID = Convert.ToString(obj.DictID);
            var DictName = Convert.ToString(obj.DictName);
            var DictTypeID = Convert.ToString(obj.DictTypeID);
            var DictDesc = Convert.ToString(obj.DictDesc);
            var IsExpire = Convert.ToString(obj.IsExpire);
            var FileList = Convert.ToString(obj.FileList);
            // The caller's UserID field is forwarded as the editing user.
            var EditUserID = Convert.ToString(obj.UserID);
            var HtmlTitle = Convert.ToString(obj.HtmlTitle);
            var HtmlKey = Convert.ToString(obj.HtmlKey);
            var HtmlDesc = Convert.ToString(obj.HtmlDesc);
            return dt.EditDict(DictID, DictName, DictTypeID, DictDesc, IsExpire, FileList, EditUserID, HtmlTitle, HtmlKey, HtmlDesc);
        }
        /// <summary>
        /// 删除字典
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteDict(dynamic obj)
        {
            // The key is read from the ID field, not DictID as in the other actions, so callers
            // must send ID here.
            var ID = Convert.ToString(obj.ID);
            var UserID = Convert.ToString(obj.UserID);
            return dt.DeleteDict(ID, UserID);
        }

        /// <summary>
        /// Every action above uses this one service instance, which is created together with the
        /// controller.
        /// </summary>
        BLL.Dict dt = new BLL.Dict();
    
    }
}
