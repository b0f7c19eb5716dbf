/*
 * Declares an ASP.NET Web API controller class that has no actions or other members.
 */
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Data.SqlClient;
using PelviVio.Models;

namespace PelviVio.Controllers

{
    public class WebHtmlKeyController : ApiController
    {

    }
}
