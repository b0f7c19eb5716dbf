using System;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class HonorController : ApiController
    {
        PelviVio.Service.Honor hr = new Service.Honor();

        [HttpPost]
        public string GetHonorList(dynamic obj)
        {
            string obj1= Convert.ToString(obj.UserID);
            string obj2 = Convert.ToString(obj.Condition);
            return hr.GetHonorList(obj1 , obj2);
        }

        [HttpPost]
        public string GetHonorDetail(dynamic obj)
        {
            string obj1 = Convert.ToString(obj.ID);
            return hr.GetHonorDetail(obj1);
        }

        [HttpPost]
        public string EditHonor(dynamic obj)
        {
            string obj1 = Convert.ToString(obj.ID);
            string obj2 = Convert.ToString(obj.Title);
            string obj3 = Convert.ToString(obj.Summary);
            string obj4 = Convert.ToString(obj.Date);
            string obj5 = Convert.ToString(obj.Photo);
            string obj6 = Convert.ToString(obj.UserID);
            string obj7 = Convert.ToString(obj.Contents);
            string obj8 = Convert.ToString(obj.HtmlTitle);
            string obj9 = Convert.ToString(obj.HtmlKey);
            string obj10 = Convert.ToString(obj.HtmlDesc);
            string obj11 = Convert.ToString(obj.FileList);
            return hr.EditHonor(obj1, obj2, obj3, obj4, obj6,obj7,obj8,obj9,obj10,obj11);
        }

        [HttpPost]
        public string DeleteHonor(dynamic obj)
        {
            string obj1 = Convert.ToString(obj.ID);
            string obj2 = Convert.ToString(obj.UserID);
            return hr.DeleteHonor(obj1, obj2);
        }
    }
}
