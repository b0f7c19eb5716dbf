/*
 * Exposes course ("product") operations as Web API actions that return strings. Each action pulls
 * named fields from a dynamic request body (or, for one GET action, a query parameter), converts
 * every field with Convert.ToString, and passes them positionally to the matching method on a
 * single Product service field. The controller does no validation or shaping of its own; the
 * service's return value goes back unchanged.
 */
using System;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using PelviVio.Service;

namespace PelviVio.Controllers
{
    public class ProductController : ApiController
    {
        /// <summary>
        /// Web API normally creates one controller per request, so each request gets its own
        /// Product instance unless the controller's activation is changed.
        /// </summary>
        private Product product = new Product();

        #region "所有接口方法"

        /// <summary>
        /// 获取教职工专辑课程列表
        /// </summary>
        /// <param name="obj">[UserID：用户id](如果传递值的话，为二维码对应的课程/课表对应的课程判断其是否为已学过，如果未传递值，则不做处理即默认为未学)</param>
        /// <returns></returns>
        [HttpPost]
        public string GetLectorList(dynamic obj)
        {
            // Only UserID is read from the body, and it is forwarded as a string even when the
            // caller omits it.
            return product.GetLectorList(Convert.ToString(obj.UserID));
        }

        /// <summary>
        /// 获取课程类型列表
        /// </summary>
        /// <param name="obj">[parentID:父类型ID,UserID:用户ID](如果为二维码扫码进入，则传要查询的二维码的ID，课表查询进入则传0)</param>
        /// <returns></returns>
        [HttpPost]
        public string GetSubTypeList(dynamic obj)
        {
            // The service expects UserID first and ParentID second, which is the reverse of the
            // documented field order. The key read here is ParentID, not the parentID spelling in
            // the summary.
            return product.GetSubTypeList(Convert.ToString(obj.UserID), Convert.ToString(obj.ParentID));
        }

        /// <summary>
        /// 课程查询(课程名称前缀匹配)
        /// </summary>
        /// <param name="obj">[UserID：用户id，Condition] （如果传递值的话，为二维码对应的课程/课表对应的课程判断其是否为已学过，如果未传递值，则不做处理即默认为未学）</param>
        /// <returns></returns>
        [HttpPost]
        public string GetProductList(dynamic obj)
        {
            return product.GetProductList(Convert.ToString(obj.UserID), Convert.ToString(obj.Condition));
        }


        /// <summary>
        ///  查询课程详细信息
        /// </summary>
        /// <param name="obj">[ProductID:课程ID(必填),UserID:用户ID]</param>
        /// <returns></returns>
        [HttpPost]
        public string GetProductDetail(dynamic obj)
        {
            // UserID is documented for this call but is not read; the detail lookup depends only
            // on ProductID.
            return product.GetProductDetail(Convert.ToString(obj.ProductID));
        }


        /// <summary>
        /// 更新课程信息
        /// </summary>
        /// <param name="obj">[UserID:用户ID,ProductID（可以为空）,ParentTypeID,SubTypeID,ProductName,ProductType,LectorID,ValuePoint,ProductStatus,CoreContent,HtmlTitle,HtmlKey,HtmlDesc,SubName,Content,IsHomeShow,MediaTitle,FileList：[文件类型，文件标题，文件名，微服务文件名，文件下载地址]，[]]</param>
        /// <returns></returns>
        [HttpPost]
        public string EditProduct(dynamic obj)
        {
            // The arguments are positional and do not follow the documented field order, so any
            // change to the service signature must be matched here exactly. FileList is converted
            // to a string like every other field, so the service receives the list as text rather
            // than as a structured object.
            return product.EditProduct(Convert.ToString(obj.ProductID), Convert.ToString(obj.ProductName), Convert.ToString(obj.ProductType), Convert.ToString(obj.LectorID),
                                      Convert.ToString(obj.CoreContent), Convert.ToString(obj.ValuePoint), Convert.ToString(obj.ProductStatus), Convert.ToString(obj.UserID),
                                      Convert.ToString(obj.Content), Convert.ToString(obj.HtmlTitle), Convert.ToString(obj.HtmlKey), Convert.ToString(obj.HtmlDesc),
                                      Convert.ToString(obj.SubName), Convert.ToString(obj.IsHomeShow), Convert.ToString(obj.MediaTitle), Convert.ToString(obj.SubTypeID),
                                      Convert.ToString(obj.FileList));
        }


        /// <summary>
        /// 课程删除
        /// </summary>
        /// <param name="obj">[ProductID,UserID]</param>
        /// <returns></returns>
        [HttpPost]
        public string DeleteProduct(dynamic obj)
        {
            return product.DeleteProduct(Convert.ToString(obj.ProductID), Convert.ToString(obj.UserID));
        }

        /// <summary>
        /// 根据分类ID获取所属课程图片
        /// </summary>
        /// <param name="obj">[TypeID]</param>
        /// <returns></returns>
        [HttpPost]
        public string GetProductPictByType(dynamic obj)
        {
            // This POST action and the GET overload below forward to the same service method. The
            // POST version reads TypeID from the body.
            return product.GetProductPictByType(Convert.ToString(obj.TypeID));
        }

        /// <summary>
        /// 根据分类ID获取所属课程图片
        /// </summary>
        /// <param name="typeID"></param>
        /// <returns></returns>
        [HttpGet]
        public string GetProductPictByType(string typeID)
        {
            // The GET version binds typeID from the query string.
            return product.GetProductPictByType(typeID);
        }


        #endregion
    }
}
