/*
 * Handles a POST that regenerates site pages for a user, choosing which page generators to run
 * from the posted Type value. Each selected generator runs once for web output and once for wap
 * output, and their boolean results are combined into one reply. "All" runs every generator, any
 * other recognized Type runs only its own set, and an unrecognized Type runs nothing and returns
 * false.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using PelviVio.Generate;

namespace PelviVio.Controllers
{
    public class GenerateController : ApiController
    {
        /// <summary>
        /// One instance of each page generator is held per controller instance and shared by every
        /// branch of GenerateHtml.
        /// </summary>
        Page_Index index = new Page_Index();
        Page_Honor hn = new Page_Honor();
        Page_Product pt = new Page_Product();
        Page_CaseLibrary cl = new Page_CaseLibrary();
        Page_LectorDept ld = new Page_LectorDept();

        [HttpPost]
        public bool GenerateHtml(dynamic obj)
        {
            // Stays false when Type matches none of the branches below, so an unknown or
            // misspelled Type reports failure without generating anything.
            bool isOkay = false;

            // UserID and Type are read dynamically from the posted body and converted to strings;
            // the Type comparisons below are exact and case-sensitive.
            string userID = Convert.ToString(obj.UserID);
            string type = Convert.ToString(obj.Type);

            if (type == "All")
            {
                // The first call assigns and later ones use &=, which always evaluates both sides,
                // so every generator still runs after an earlier one fails; the result is true
                // only if all of them return true.
                isOkay = index.WebGenerate_IndexList(userID);

                isOkay &= pt.WebGenerate_ProductList(userID);

                isOkay &= pt.WebGenerate_ProductDetail(userID);

                isOkay &= cl.WebGenerate_CaseLibraryList(userID);

                isOkay &= cl.WebGenerate_CaseVideoList(userID);

                isOkay &= cl.WebGenerate_CasePhotoList(userID);

                isOkay &= cl.WebGenerate_CasePhotoInfo(userID);

                isOkay &= cl.WebGenerate_CasePhotoPict(userID);

                isOkay &= ld.WebGenerate_LectorDept(userID);

                isOkay &= ld.WebGenerate_DeptList(userID);

                isOkay &= ld.WebGenerate_LectorList(userID);

                isOkay &= hn.WebGenerate_HonorList(userID);

                // The wap generators follow all of the web ones, in the same page order.
                isOkay &= index.WapGenerate_IndexList(userID);

                isOkay &= pt.WapGenerate_ProductList(userID);

                isOkay &= pt.WapGenerate_ProductDetail(userID);

                isOkay &= cl.WapGenerate_CaseLibraryList(userID);

                isOkay &= cl.WapGenerate_CaseVideoList(userID);

                isOkay &= cl.WapGenerate_CasePhotoList(userID);

                isOkay &= cl.WapGenerate_CasePhotoInfo(userID);

                isOkay &= cl.WapGenerate_CasePhotoPict(userID);

                isOkay &= ld.WapGenerate_LectorDept(userID);

                isOkay &= ld.WapGenerate_DeptList(userID);

                isOkay &= ld.WapGenerate_LectorList(userID);

                isOkay &= hn.WapGenerate_HonorList(userID);
            }
            // These are separate ifs rather than else-ifs, but each compares against a different
            // value, so at most one branch runs.
            if (type == "Index")
            {
                isOkay = index.WebGenerate_IndexList(userID);
                isOkay &= index.WapGenerate_IndexList(userID);
            }
            if (type == "Product")
            {
                isOkay = pt.WebGenerate_ProductList(userID);
                isOkay &= pt.WapGenerate_ProductList(userID);
            }
            if (type == "ProductInfo")
            {
                isOkay = pt.WebGenerate_ProductDetail(userID);
                isOkay &= pt.WapGenerate_ProductDetail(userID);
            }
            if (type == "CaseLibraryList")
            {
                isOkay = cl.WebGenerate_CaseLibraryList(userID);
                isOkay &= cl.WapGenerate_CaseLibraryList(userID);
            }
            if (type == "Video")
            {
                isOkay = cl.WebGenerate_CaseVideoList(userID);
                isOkay &= cl.WapGenerate_CaseVideoList(userID);
            }
            if (type == "Photo")
            {
                isOkay = cl.WebGenerate_CasePhotoList(userID);
                isOkay &= cl.WapGenerate_CasePhotoList(userID);
            }
            if (type == "PhotoInfo")
            {
                // PhotoInfo also regenerates the photo picture pages for web and wap, which is the
                // same pairing that All performs for these pages.
                isOkay = cl.WebGenerate_CasePhotoInfo(userID);
                isOkay &= cl.WebGenerate_CasePhotoPict(userID);
                isOkay &= cl.WapGenerate_CasePhotoInfo(userID);
                isOkay &= cl.WapGenerate_CasePhotoPict(userID);
            }
            if (type == "LectorDept")
            {
                isOkay = ld.WebGenerate_LectorDept(userID);
                isOkay &= ld.WapGenerate_LectorDept(userID);
            }
            if (type == "Dept")
            {
                isOkay = ld.WebGenerate_DeptList(userID);
                isOkay &= ld.WapGenerate_DeptList(userID);
            }
            if (type == "Lector")
            {
                isOkay = ld.WebGenerate_LectorList(userID);
                isOkay &= ld.WapGenerate_LectorList(userID);
            }
            if (type == "Honor")
            {
                isOkay = hn.WebGenerate_HonorList(userID);
                isOkay &= hn.WapGenerate_HonorList(userID);
            }

            // For example, if Type is "Product" and the web list succeeds but the wap list fails,
            // true & false gives false.
            return isOkay;
        }
    }
}
