/*
 * Exposes CEO message operations as HTTP POST actions: list, detail, edit and delete. Each action
 * reads named fields from a dynamic request body, turns each into a string with Convert.ToString,
 * and passes them to one shared CeoMessage service. The service's returned string is sent back
 * unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class CeoMessageController : ApiController
    {
       /// <summary>
       /// Web API normally builds a new controller for each request, so every request gets its own
       /// service instance.
       /// </summary>
       private CeoMessage cm= new CeoMessage();
       [HttpPost]
       public string GetCeoMessageList(dynamic obj)
        {
            // Condition is passed through as text for the service to use as a filter.
            return cm.GetCeoMessageList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }

        [HttpPost]
        public string GetCeoMessageDetail(dynamic obj)
        {
            return cm.GetCeoMessageDetail(Convert.ToString(obj.ID));
        }

        [HttpPost]
        public string EditCeoMessage(dynamic obj)
        {
            // The argument order must match the service method's parameters, because every value
            // is a string and a swapped pair would still compile.
            return cm.EditCeoMessage(Convert.ToString(obj.ID),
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

        [HttpPost]
        public string DeleteCeoMessage(dynamic obj)
        {
            return cm.DeleteCeoMessage(Convert.ToString(obj.ID),Convert.ToString(obj.UserID));
        }
         
    }
}
