using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Data.SqlClient;
using PelviVio.Models;
using PelviVio.Utility;

namespace PelviVio.Controllers

{
    public class WebHtmlKeyController : ApiController
    {

    }
}
