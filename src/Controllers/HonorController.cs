/*
 * Four POST actions read fields from a dynamic request body, convert each to a string with
 * Convert.ToString and pass them to one shared honor service object. Each action returns the
 * service's string result unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class HonorController : ApiController
    {
        /// <summary>
        /// Created with the controller and used by every action in it, so all four calls go through
        /// the same service object.
        /// </summary>
        PelviVio.Service.Honor hr = new Service.Honor();

        [HttpPost]
        public string GetHonorList(dynamic obj)
        {
            string UserID= Convert.ToString(obj.UserID);
            string Condition = Convert.ToString(obj.Condition);
            // Arguments are positional strings, so their order must match the service method's
            // parameter order.
            return hr.GetHonorList(UserID , Condition);
        }

        [HttpPost]
        public string GetHonorDetail(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            return hr.GetHonorDetail(ID);
        }

        [HttpPost]
        public string EditHonor(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            string Title = Convert.ToString(obj.Title);
            string Summary = Convert.ToString(obj.Summary);
            string Date = Convert.ToString(obj.Date);
            string Photo = Convert.ToString(obj.Photo);
            string UserID = Convert.ToString(obj.UserID);
            string Contents = Convert.ToString(obj.Contents);
            string HtmlTitle = Convert.ToString(obj.HtmlTitle);
            string HtmlKey = Convert.ToString(obj.HtmlKey);
            string HtmlDesc = Convert.ToString(obj.HtmlDesc);
            string FileList = Convert.ToString(obj.FileList);
            // The call passes ten strings, and a swapped pair would still compile, so check the
            // order against the service method.
            return hr.EditHonor(ID, Title, Summary, Date, UserID,Contents,HtmlTitle,HtmlKey,HtmlDesc,FileList);
        }

        [HttpPost]
        public string DeleteHonor(dynamic obj)
        {
            string ID = Convert.ToString(obj.ID);
            string UserID = Convert.ToString(obj.UserID);
            return hr.DeleteHonor(ID, UserID);
        }
    }
}
