/*
 * At application start, registers the Web API route and makes sure the upload folder and both
 * static-page output folders exist.
 */
using System.Configuration;
using System.IO;
using System.Web.Hosting;
using System.Web.Http;

namespace PelviVio
{
    /// <summary>
    /// 站点启动：注册Web API路由，建立上传目录与静态页面的PC、手机端输出目录
    /// </summary>
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                // Requests map as api/{controller}/{action}/{id}; id is optional, so api/news/list
                // also matches.
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            });
            // CreateDirectory does nothing when the folder already exists, so repeated starts
            // leave existing content alone.
            Directory.CreateDirectory(HostingEnvironment.MapPath("/Upload"));
            Directory.CreateDirectory(HostingEnvironment.MapPath("~/" + ConfigurationManager.AppSettings["WebHtmlPath"]));
            Directory.CreateDirectory(HostingEnvironment.MapPath("~/" + ConfigurationManager.AppSettings["WapHtmlPath"]));
        }
    }
}
