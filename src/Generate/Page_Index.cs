/*
 * Builds the static home page for PC and for mobile from the Index key row, the shared head and
 * footer, and one panel per row of the home list. Both write index.html under /index/ through
 * GenerationHtml, with the panels in the sixth placeholder, $indexlist$. The PC variant picks each
 * panel's link by matching the row's ID text against three fixed identifiers, each listed in upper
 * and lower case, and otherwise builds the link from LinkUrl. The mobile variant always uses
 * LinkUrl. Success means StartConvert returned the same name as FileName, and both outcomes are
 * logged with strAddUser.
 */
using PelviVio.Common;
using System;
using System.Web;
using System.Data;

namespace PelviVio.Generate
{
    /// <summary>
    /// 说明：首页静态化
    /// </summary>
    public class Page_Index
    {
        Service.WebHtmlKey wtk = new Service.WebHtmlKey();
        DAL.LogHelper lh = new DAL.LogHelper();
        Service.Commons cm = new Service.Commons();
        DAL.UserHelper uh = new DAL.UserHelper();

        Service.Home hm = new Service.Home();
        /// <summary>
        /// 生成PC端首页
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_IndexList(string strAddUser)
        {
            string flag = "";
            const int keyCount = 6;
            GenerationHtml gh = new GenerationHtml(keyCount);
            // Each placeholder is replaced by the value at the same index in strTemplateValue, so
            // the six slots must stay aligned with these keys.
            string[] strTemplateKey = new string[keyCount] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$indexlist$" };
            string[] strTemplateValue = new string[keyCount];
            gh.HtmlFilePath = "/index/";
            gh.TemplateFilePath = "~/WebTemplate/index.html";
            gh.CurrentPath = 1;
            gh.FileName = "index.html";
            // Only the first returned row supplies title, keywords and description. With no row,
            // those three slots stay null.
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Index' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WebTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WebTemplate/Footer.html");

            // A null table or zero rows leaves slot 5 null, and the page is still written without
            // panels.
            DataTable dthm = hm.GetHomeListByDataTable(strAddUser, "");
            if (dthm != null)
            {
                for (int i = 0; i < dthm.Rows.Count; i++)
                {
                    // IDs are compared as plain strings, which is why both the upper-case and
                    // lower-case spellings are listed. Any other casing falls through to the
                    // LinkUrl branch at the end.
                    if (dthm.Rows[i]["ID"].ToString() == "6AA4BCB5-BCE4-4508-99B7-7359A1003AFF" || dthm.Rows[i]["ID"].ToString() == "6aa4bcb5-bce4-4508-99b7-7359a1003aff")
                    {
                        // This branch links to a fixed page and uses a fixed title attribute. The
                        // other branches take the title from ProductName.
                        strTemplateValue[5] += "<div class='white-panel'><a href='../product/zhsx.html' title='示例学堂'> <div class='panel-title' style='color:" + dthm.Rows[i]["BgColor"] + ";'>" + dthm.Rows[i]["TypeName"] + "</div><div><img src = '" + uh.GetImagePath(dthm.Rows[i]["HomePhoto"].ToString()) + "' class='thumb'> </div><div class='panel-content' style='background-color:" + dthm.Rows[i]["BgColor"] + ";'><div >" + dthm.Rows[i]["Contents"] + "</div> <div class='panel-content-more'>了解更多<img src='../Inc/Image/more.png'/></div> </div></a> </div> ";
                    }
                    else if (dthm.Rows[i]["ID"].ToString() == "7A464A4C-543E-4919-9771-874B4CC2ED48" || dthm.Rows[i]["ID"].ToString() == "7a464a4c-543e-4919-9771-874b4cc2ed48")
                    {
                        // Second fixed identifier: the link target is fixed, but the title still
                        // comes from ProductName.
                        strTemplateValue[5] += "<div class='white-panel'><a href='../product/ylbf.html' title='" + dthm.Rows[i]["ProductName"] + "'> <div class='panel-title' style='color:" + dthm.Rows[i]["BgColor"] + ";'>" + dthm.Rows[i]["TypeName"] + "</div><div><img src = '" + uh.GetImagePath(dthm.Rows[i]["HomePhoto"].ToString()) + "' class='thumb'> </div><div class='panel-content' style='background-color:" + dthm.Rows[i]["BgColor"] + ";'><div >" + dthm.Rows[i]["Contents"] + "</div> <div class='panel-content-more'>了解更多<img src='../Inc/Image/more.png'/></div> </div></a> </div> ";
                    }
                    else if (dthm.Rows[i]["ID"].ToString() == "6B357A62-93C0-4FB6-A253-DCEE7D8A64E5" || dthm.Rows[i]["ID"].ToString() == "6b357a62-93c0-4fb6-a253-dcee7d8a64e5")
                    {
                        strTemplateValue[5] += "<div class='white-panel'><a href='../product/wlsxy.html' title='" + dthm.Rows[i]["ProductName"] + "'> <div class='panel-title' style='color:" + dthm.Rows[i]["BgColor"] + ";'>" + dthm.Rows[i]["TypeName"] + "</div><div><img src = '" + uh.GetImagePath(dthm.Rows[i]["HomePhoto"].ToString()) + "' class='thumb'> </div><div class='panel-content' style='background-color:" + dthm.Rows[i]["BgColor"] + ";'><div >" + dthm.Rows[i]["Contents"] + "</div> <div class='panel-content-more'>了解更多<img src='../Inc/Image/more.png'/></div> </div></a> </div> ";
                    }
                    else
                    {
                        // Default link: LinkUrl is appended to product, so a LinkUrl of 5 gives
                        // ../product/product5.html. In every branch, BgColor sets both the title's
                        // text colour and the content panel's background colour.
                        strTemplateValue[5] += "<div class='white-panel'><a href='../product/product" + dthm.Rows[i]["LinkUrl"] + ".html' title='" + dthm.Rows[i]["ProductName"] + "'> <div class='panel-title' style='color:" + dthm.Rows[i]["BgColor"] + ";'>" + dthm.Rows[i]["TypeName"] + "</div><div><img src = '" + uh.GetImagePath(dthm.Rows[i]["HomePhoto"].ToString()) + "' class='thumb'> </div><div class='panel-content' style='background-color:" + dthm.Rows[i]["BgColor"] + ";'><div >" + dthm.Rows[i]["Contents"] + "</div> <div class='panel-content-more'>了解更多<img src='../Inc/Image/more.png'/></div> </div></a> </div> ";
                    }
                }
            }

            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            // Success requires StartConvert to return exactly the name stored in FileName before
            // the call.
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成PC端首页", "生成PC端首页成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端首页", "生成PC端首页失败", "", strAddUser);
                return false;
            }
        }

        /// <summary>
        /// 生成手机端首页
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_IndexList(string strAddUser)
        {
            string flag = "";
            const int keyCount = 6;
            GenerationHtml gh = new GenerationHtml(keyCount);
            string[] strTemplateKey = new string[keyCount] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$indexlist$" };
            string[] strTemplateValue = new string[keyCount];
            gh.HtmlFilePath = "/index/";
            gh.TemplateFilePath = "~/WapTemplate/index.html";
            gh.CurrentPath = 0;
            gh.FileName = "index.html";
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Index' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WapTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WapTemplate/Footer.html");

            DataTable dthm = hm.GetHomeListByDataTable(strAddUser, "");
            if (dthm != null)
            {
                // Mobile panels skip the fixed-identifier checks. Every row, including the three
                // special IDs, links to product plus its LinkUrl plus .html.
                for (int i = 0; i < dthm.Rows.Count; i++)
                {
                    strTemplateValue[5] += "<div class='white-panel'><a href='../product/product" + dthm.Rows[i]["LinkUrl"] + ".html' title='" + dthm.Rows[i]["ProductName"] + "'> <div class='panel-title' style='color:" + dthm.Rows[i]["BgColor"] + ";'>" + dthm.Rows[i]["TypeName"] + "</div><div><img src = '" + uh.GetImagePath(dthm.Rows[i]["HomePhoto"].ToString())+ "' class='thumb'> </div><div class='panel-content' style='background-color:" + dthm.Rows[i]["BgColor"] + ";'><div >" + dthm.Rows[i]["Contents"] + "</div> <div class='panel-content-more'>了解更多<img src='../Inc/Image/more.png'/></div> </div></a> </div> ";
                }
            }

            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成手机端首页", "生成手机端首页成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端首页", "生成手机端首页失败", "", strAddUser);
                return false;
            }
        }
    }
}
