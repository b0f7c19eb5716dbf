/*
 * Reads a login name and password from a JSON body and returns whatever string UserLogin.Login
 * produces as the token.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Service;
namespace PelviVio.Controllers
{
    public class UserLoginController : ApiController
    {
        /// <summary>
        /// One service instance is created per controller.
        /// </summary>
        UserLogin ul = new UserLogin();
        [HttpPost]
        public string UserLogin(dynamic obj)
        {
            // Both fields are read dynamically from the request body.
            string userName = Convert.ToString(obj.LoginName);
            string password = Convert.ToString(obj.Password);
            string token =ul.Login(userName, password); //密码登录
            return token;
        }
    }
}
