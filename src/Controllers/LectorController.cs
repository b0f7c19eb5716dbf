/*
 * Exposes lecturer list, detail, edit and delete operations as POST actions that take a dynamic
 * JSON body. Each action reads named fields, converts them to strings with Convert.ToString and
 * hands them to a Lector service object. The actions return that service's string result
 * unchanged. They keep no state between calls apart from the service field.
 */
using System;
using System.Data.OracleClient;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class LectorController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own Lector service, and all four actions share it.
        /// </summary>
        Lector lectorService = new Lector();
        /// <summary>
        /// 获取讲师列表
        /// </summary>
        /// <param name="obj">获取信息的Json格式：{'UserID'：'用户ID'，'PageIndex':'页码','Condition':'查找条件'}</param>
        /// <returns></returns>
        [HttpPost]
        public string GetLectorList(dynamic obj)
        {
            // Field names are read case for case from the posted JSON, for example PageIndex and
            // UserID. Page number and condition stay strings, and the service receives them in
            // this order.
            string PageIndex = Convert.ToString(obj.PageIndex);            
            string userid = Convert.ToString(obj.UserID);
            string condition = Convert.ToString(obj.Condition);
            return lectorService.GetLectorList(PageIndex,userid, condition);
        }
        [HttpPost]
        public string GetLectorDetail(dynamic obj)
        {
            // Only LectorID is read, and the detail lookup rests on it alone.
            string lectorid = Convert.ToString(obj.LectorID);
            return lectorService.GetLectorDetail(lectorid);
        }
        [HttpPost]
        public string EditLector(dynamic obj)
        {
            // JSON keys are read exactly as spelled, so the body must use Houor and Professback,
            // and content comes from the key Contents.
            string lectorid = Convert.ToString(obj.LectorID);
            string lectorname=Convert.ToString(obj.LectorName);
            string lectortype=Convert.ToString(obj.LectorType);
            string overview=Convert.ToString(obj.Overview);
            string lectorcourse =Convert.ToString(obj.LectorCourse);
            string servicefirm=Convert.ToString(obj.ServiceFirm);
            string houor =Convert.ToString(obj.Houor);
            string professback =Convert.ToString(obj.Professback);
            string expansion=Convert.ToString(obj.Expansion);
            string userid=Convert.ToString(obj.UserID);
            string htmltitle=Convert.ToString(obj.HtmlTitle);
            string htmlkey=Convert.ToString(obj.HtmlKey);
            string htmldesc=Convert.ToString(obj.HtmlDesc);
            string content=Convert.ToString(obj.Contents);
            string lectorposition=Convert.ToString(obj.LectorPosition);
            string filelist=Convert.ToString(obj.FileList);
            // Arguments are positional, so this order must match the service's parameter order, or
            // values land in the wrong columns.
            return lectorService.EditLector(lectorid,lectorname,lectortype,overview,lectorcourse,servicefirm,houor,professback,expansion,userid,htmltitle,htmlkey,htmldesc,content,lectorposition,filelist);
        }
        [HttpPost]
        public string DeleteLector(dynamic obj)
        {
            // UserID is passed along with LectorID to the delete call.
            string lectorid = Convert.ToString(obj.LectorID);
            string userid = Convert.ToString(obj.UserID);
            return lectorService.DeleteLector(lectorid, userid);
        }


    }
}
