/*
 * Exposes HTTP POST actions for listing, showing, editing and deleting books. Each action reads
 * named fields from a dynamic JSON body, turns each one into a string with Convert.ToString, and
 * passes them to one service object held by the controller. The service's string result is
 * returned unchanged, so the controller does no checking or parsing of its own.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Web;
using System.Drawing.Imaging;

namespace PelviVio.Controllers
{
    public class BookController : ApiController
    {
        /// <summary>
        /// Created with the controller, so each controller instance has its own service object.
        /// </summary>
        private PelviVio.Service.Book bk = new PelviVio.Service.Book();

        /// <summary>
        /// 精品课程列表
        /// </summary>
        /// <param name="obj">json格式{"UserID":"用户编号","Condition":"条件"}</param>
        /// <returns>返回字符串:json格式</returns> 
        [HttpPost]
        public string GetBookList(dynamic obj)
        {
            // The user ID and the filter condition are passed to the service as strings.
            var UserID = Convert.ToString(obj.UserID);
            var Condition = Convert.ToString(obj.Condition);
            string result = bk.GetBookList(UserID, Condition);
            return result;
        }
        /// <summary>
        /// 显示精品课程详细
        /// </summary>
        /// <param name="obj">json格式{"ID":"编号"}</param>
        /// <returns>返回字符串:json格式</returns>         
        [HttpPost]
        public string GetBookDetail(dynamic obj)
        {
            var ID = Convert.ToString(obj.ID);
            string result = bk.GetBookDetail(ID);
            return result;
        }
        /// <summary>
        /// 编辑书籍
        /// </summary>
        /// <param name="obj">json格式{"ID":"编号"}</param>
        /// <returns>返回字符串:json格式</returns>  
        [HttpPost]
        public string EditBook(dynamic obj)
        {
            // Every field, including Date, Price and SalePrice, stays a string here; any parsing
            // is left to the service.
            var ID = Convert.ToString(obj.ID);
            var BookName = Convert.ToString(obj.BookName);
            var Summary = Convert.ToString(obj.Summary);
            var Date = Convert.ToString(obj.Date);
            var Price = Convert.ToString(obj.Price);
            var SalePrice = Convert.ToString(obj.SalePrice);
            var UserID = Convert.ToString(obj.UserID);
            var Contents = Convert.ToString(obj.Contents);
            var Remark = Convert.ToString(obj.Remark);
            var HtmlTitle = Convert.ToString(obj.HtmlTitle);
            var HtmlKey = Convert.ToString(obj.HtmlKey);
            var HtmlDesc = Convert.ToString(obj.HtmlDesc);
            var FileList = Convert.ToString(obj.FileList);
            // All thirteen arguments are strings, so the compiler cannot catch two of them
            // swapped; their order must match the service method's parameter order.
            string result = bk.EditBook(ID, BookName, Summary, Date, Price, SalePrice, UserID, Contents, Remark, HtmlTitle, HtmlKey, HtmlDesc, FileList);
            return result;
        }
        /// <summary>
        /// 删除书籍
        /// </summary>
        /// <param name="obj">json格式{"ID":"编号","UserID":"用户编号"}</param>
        /// <returns>返回字符串:json格式</returns>
        [HttpPost]
        public string DeleteBook(dynamic obj)
        {
            var ID = Convert.ToString(obj.ID);
            var UserID = Convert.ToString(obj.UserID);

            // The user ID is sent along with the book ID.
            string result = bk.DeleteBook(ID, UserID);
            return result;
        }
    }
}
