/*
 * Builds the static honor list page twice: from the WebTemplate files for PC (CurrentPath 1) and
 * from the WapTemplate files for mobile (CurrentPath 0). Both pages use HtmlFilePath /about/ and
 * FileName qyry.html. Each method fills a six-slot value array whose positions match the
 * placeholder array by index: title, keywords and description from the first matching key row,
 * then the head and footer read from disk, then one image block per honor row.
 * GenerationHtml.StartConvert receives both arrays, and only a return equal to FileName counts as
 * success. Either outcome is logged under strAddUser.
 */
using PelviVio.Common;
using System;
using System.Data;

namespace PelviVio.Generate
{
    /// <summary>
    /// 说明：企业荣誉静态化
    /// </summary>
    public class Page_Honor
    {
        DAL.UserHelper uh = new DAL.UserHelper();
        Service.WebHtmlKey wtk= new Service.WebHtmlKey();
        DAL.LogHelper lh = new DAL.LogHelper();
        Service.Commons cm = new Service.Commons();

        Service.Honor hn = new Service.Honor();
        /// <summary>
        /// 生成PC端企业荣誉列表页
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_HonorList(string strAddUser)
        {
            string flag = "";
            const int keyCount = 6;
            GenerationHtml gh = new GenerationHtml(keyCount);
            // Placeholder order is fixed: strTemplateValue[k] replaces strTemplateKey[k]. A new
            // placeholder needs keyCount raised and a matching entry at the same index in both
            // arrays.
            string[] strTemplateKey = new string[keyCount] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$honorlist$" };
            string[] strTemplateValue = new string[keyCount];
            gh.HtmlFilePath = "/about/";
            gh.TemplateFilePath = "~/WebTemplate/honor.html";
            gh.CurrentPath = 1;
            gh.FileName = "qyry.html";
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='honor' and IsList = 'True'");
            // When no key row matches, slots 0 to 2 stay null and are passed on as null.
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            // Head and footer are read through the application base directory, not through the ~
            // path form used for TemplateFilePath.
            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WebTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WebTemplate/Footer.html");

            DataTable dtHonor = hn.GetHonorListByDataTable(strAddUser, "", "1", "32");
            // Slot 5 starts null, and C# concatenation treats null as empty, so the first +=
            // yields just the first block. A null table or zero rows leaves the slot null, and the
            // page is still generated.
            if (dtHonor != null)
            {
                for (int i = 0; i < dtHonor.Rows.Count; i++)
                {
                    strTemplateValue[5] += "<div class='box-item'><img src = '"+uh.GetImagePath(dtHonor.Rows[i]["ImageUrl"].ToString()) +"' /> </div> ";
                }
            }

            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            // Any return other than the requested file name, including an empty string, logs
            // failure and returns false.
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成PC端企业荣誉", "生成PC端企业荣誉成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端企业荣誉", "生成PC端企业荣誉失败", "", strAddUser);
                return false;
            }
        }

        /// <summary>
        /// 生成手机端企业荣誉列表页
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_HonorList(string strAddUser)
        {
            string flag = "";
            const int keyCount = 6;
            GenerationHtml gh = new GenerationHtml(keyCount);
            string[] strTemplateKey = new string[keyCount] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$honorlist$" };
            string[] strTemplateValue = new string[keyCount];
            gh.HtmlFilePath = "/about/";
            gh.TemplateFilePath = "~/WapTemplate/honor.html";
            gh.CurrentPath = 0;
            gh.FileName = "qyry.html";
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='honor' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WapTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WapTemplate/Footer.html");

            // Same honor query and markup as the PC page. Only the template folder, the head and
            // footer source, CurrentPath and the log text differ.
            DataTable dtHonor = hn.GetHonorListByDataTable(strAddUser, "", "1", "32");
            if (dtHonor != null)
            {
                for (int i = 0; i < dtHonor.Rows.Count; i++)
                {
                    strTemplateValue[5] += "<div class='box-item'><img src = '" + uh.GetImagePath(dtHonor.Rows[i]["ImageUrl"].ToString()) + "' /> </div> ";
                }
            }

            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成手机端企业荣誉", "生成手机端企业荣誉成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端企业荣誉", "生成手机端企业荣誉失败", "", strAddUser);
                return false;
            }
        }
    }
}
