/*
 * Exposes department operations as Web API actions that read members from a dynamic request body,
 * convert each with Convert.ToString and pass them to a single service instance whose string
 * result is returned unchanged.
 */
using System;
using System.Net.Http;
using System.Web.Http;

namespace PelviVio.Controllers
{
    public class DeptController : ApiController
    {
        /// <summary>
        /// One service object per controller instance, shared by every action below.
        /// </summary>
        private PelviVio.Service.Dept dept = new Service.Dept();
        [HttpGet]
        public string GetDept()
        {
            // Ignores request input and always looks up this fixed department ID.
            string sDeptID = "E810F31E-BCE9-4714-94D2-EB6C085D62A5";
            return dept.GetDeptDetail(sDeptID);
        }

        [HttpPost]
        public string GetDeptList(dynamic obj)
        {
            return dept.GetDeptList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }


        [HttpPost]
        public string GetDeptDetail(dynamic obj)
        {
            return dept.GetDeptDetail(Convert.ToString(obj.DeptID));
        }

        [HttpPost]
        public string EditDept(dynamic obj)
        {
            // Arguments are positional, so their order must match the service's parameter order;
            // request keys such as Signatrue must be spelled exactly as written here.
            return dept.EditDept(Convert.ToString(obj.DeptID)
                , Convert.ToString(obj.DeptName), Convert.ToString(obj.LeaderName), Convert.ToString(obj.DeptTel)
                , Convert.ToString(obj.DeptFax), Convert.ToString(obj.Address), Convert.ToString(obj.UserID)
                , Convert.ToString(obj.Content), Convert.ToString(obj.HtmlTitle), Convert.ToString(obj.HtmlKey)
                , Convert.ToString(obj.HtmlDesc), Convert.ToString(obj.FileList), Convert.ToString(obj.Signatrue)
                , Convert.ToString(obj.Exp1), Convert.ToString(obj.Exp2));
        }


        [HttpPost]
        public string DeleteDept(dynamic obj)
        {
            // UserID is passed along with the department ID to the service's delete call.
            return dept.DeleteDept(Convert.ToString(obj.DeptID), Convert.ToString(obj.UserID));
        }

    }
}
