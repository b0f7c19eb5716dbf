/*
 * Generates the static team and service-point pages for PC and mobile under /lectorDept/. The
 * LectorDept methods show every dictionary entry of one fixed DictTypeID as a linked image tile
 * pointing at lector{AutoNum}.html. The DeptList methods render all returned department rows into
 * dept.html. The LectorList overloads that take only strAddUser loop over the same dictionary
 * entries and call the per-entry overload, stopping at the first failure. That overload writes ten
 * lectors per page, as lector{AutoNum}.html and then lector{AutoNum}_1.html, _2.html and so on.
 * Every page is built from a value array aligned by index with a placeholder array, both handed to
 * GenerationHtml.StartConvert.
 */
using PelviVio.Common;
using System;
using System.Data;

namespace PelviVio.Generate
{
    /// <summary>
    /// 说明：师资介绍静态化
    /// </summary>
    public class Page_LectorDept
    {
        DAL.UserHelper uh = new DAL.UserHelper();
        Service.WebHtmlKey wtk= new Service.WebHtmlKey();
        DAL.LogHelper lh = new DAL.LogHelper();
        Service.Commons cm = new Service.Commons();

        Service.Lector lt = new Service.Lector();
        /// <summary>
        /// The LectorDept methods and the strAddUser-only LectorList overloads reach this field as
        /// dt. The DeptList methods and the per-entry LectorList overloads declare a local
        /// DataTable named dt, which hides this field for the rest of their body.
        /// </summary>
        Service.Dict dt = new Service.Dict();
        Service.Dept dept = new Service.Dept();
        #region 生成PC端资源团队
        /// <summary>
        /// 生成PC端资源团队页
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_LectorDept(string strAddUser)
        {
            string flag = "";
            const int pagecout = 7;
            GenerationHtml gh = new GenerationHtml(pagecout);
            // Seven slots. The tile markup goes into slot 5, which lines up with $lectorlist$.
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$lectorlist$", "$deptlist$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WebTemplate/lectorDept.html";
            gh.CurrentPath = 1;
            gh.FileName = "lectorDept.html";


            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WebTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WebTemplate/Footer.html");


            // The filter is passed as literal text, and each returned entry becomes one tile. A
            // null table leaves slot 5 null, and the page is still written.
            DataTable dtType = dt.GetDictListByTable(" DictTypeID='9B9F816B-2294-4370-8E39-D815D237B67C'");
            if (dtType != null)
            {
                for (int j = 0; j < dtType.Rows.Count; j++)
                {
                    string strDictName = dtType.Rows[j]["DictName"].ToString();
                    // This is the same name the per-entry list generator gives that entry's first
                    // page, so AutoNum 3 links to lector3.html. Changing the naming on either side
                    // breaks these tile links.
                    string strOutFileName = "lector" + dtType.Rows[j]["AutoNum"].ToString() + ".html";
                    // DictName appears three times: as the title attribute of both anchors and as
                    // the visible link text.
                    strTemplateValue[5] += "<div class='box-item'><div class='item-title'><a href = '" + strOutFileName + "' title='" + strDictName + "'  > " + strDictName + "</a> </div>" +
                        "<a href = '" + strOutFileName + "' title='" + strDictName + "'  > <img src = '" + uh.GetImagePath(dtType.Rows[j]["ImageUrl"].ToString()) + "' /> </a>" +
                        "  </div> ";

                }
            }
            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            // Success only when StartConvert returns the name set in FileName; both results are
            // logged.
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成PC端资源团队", "生成PC端资源团队成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端资源团队", "生成PC端资源团队失败", "", strAddUser);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 生成PC端服务网点
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_DeptList(string strAddUser)
        {
            string flag = "";
            const int pagecout = 7;
            GenerationHtml gh = new GenerationHtml(pagecout);
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$deptlist$", "$deptpage$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WebTemplate/deptList.html";
            gh.CurrentPath = 1;
            gh.FileName = "dept.html";
            // Title, keywords and description come from the first Department key row, if any.
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Department' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WebTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WebTemplate/Footer.html");

            // The department list is requested with the fixed string arguments "1" and "100". The
            // page is written only if this table is non-null. Otherwise flag stays empty,
            // StartConvert is never called, and the method logs failure.
            DataTable dtDept = dept.GetDeptListByDataTable(strAddUser, "", "1", "100");
            if (dtDept != null)
            {
                for (int i = 0; i < dtDept.Rows.Count; i++)
                {
                    string strDeptName = dtDept.Rows[i]["DeptName"].ToString();

                    // DeptName serves as the block's id and name attributes and also as its bold
                    // label.
                    strTemplateValue[5] += "<div class='div-lector' id='" + strDeptName + "' name='" + strDeptName + "'>" +
                       "<div class='leftPannel'> <img src = '" + uh.GetImagePath(dtDept.Rows[i]["ImageUrl"].ToString()) + "'/></div >" +
                       "<div class='centerPannel'> <h2>" + dtDept.Rows[i]["Signatrue"].ToString() + "</h2><div class='div-name'><p>" + dtDept.Rows[i]["LeaderName"].ToString() + "</p></div><br/> <div class='div-dept'> <div>" +
                       "<strong>" + strDeptName + "</strong></div> <strong>负责人</strong> </div> " +
                       "<div class='div-phone'><div>电话：" + dtDept.Rows[i]["DeptTel"].ToString() + "</div> <div>传真：" + dtDept.Rows[i]["DeptFax"].ToString() + "</div> " +
                       "<div>地址：" + dtDept.Rows[i]["Address"].ToString() + "</div> </div></div></div> ";
                }

                // FileName is set again to the same dept.html set earlier, so the comparison below
                // checks against that name.
                gh.FileName = "dept.html";
                flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            }

            // When the department table was null, flag is still empty here, which fails this test.
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成PC端服务网点", "生成PC端服务网点成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端服务网点", "生成PC端服务网点失败", "", strAddUser);
                return false;
            }
        }    
        #region 生成PC端专家团队
        /// <summary>
        /// 生成PC端专家团队静态页
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WebGenerate_LectorList(string strAddUser)
        {
            // One dictionary entry of the fixed type is one list-page set. The first entry whose
            // pages fail logs failure and returns at once, so later entries are not generated in
            // this call. Success is logged once, after every entry succeeds. With zero entries the
            // loop is skipped, and success is still logged.
            DataTable dtLectorType = dt.GetDictListByTable(" DictTypeID='9B9F816B-2294-4370-8E39-D815D237B67C'");
            for (int i = 0; i < dtLectorType.Rows.Count; i++)
            {
                if (!WebGenerate_LectorList(dtLectorType.Rows[i], strAddUser))
                {
                    lh.SaveLog("生成PC端专家团队", "生成PC端专家团队列表页失败", "", strAddUser);
                    return false;
                }
            }
            lh.SaveLog("生成PC端专家团队", "生成PC端专家团队列表页成功", "", strAddUser);
            return true;
        }

        /// <summary>
        /// 生成PC端专家团队列表页
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_LectorList(DataRow drLectorType, string strAddUser)
        {
            string flag = "";
            const int pagecout = 7;
            GenerationHtml gh = new GenerationHtml(pagecout);
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$lectorlist$", "$lectorpage$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WebTemplate/lectorList.html";
            gh.CurrentPath = 1;
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Lector' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WebTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WebTemplate/Footer.html");


            // DictID filters the lectors of this entry, while AutoNum forms the output file names.
            string strDictID = drLectorType["DictID"].ToString();
            string strAutoNum = drLectorType["AutoNum"].ToString();
            // The total count is the Total column of the first row of the first table returned by
            // GetListByQuery, filtered to DelFlag=0 lectors of this type.
            int iTotal = Convert.ToInt32(uh.GetListByQuery("Lector", "LectorID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and LectorType='" + strDictID + "'").Tables[0].Rows[0]["Total"]);
            const int pagesize = 10;
            // Ten lectors per page; GetPageCount turns the total and page size into the number of
            // files to write.
            int iPageCount = uh.GetPageCount(iTotal, pagesize);
            // With zero pages, one lector{AutoNum}.html is still written with slots 5 and 6 null,
            // so the tile link for this entry has a target.
            if (iPageCount == 0)
            {
                gh.FileName = "lector" + strAutoNum + ".html";
                flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            }
            else
            {
                for (int i = 0; i < iPageCount; i++)
                {
                    // The value array is reused across pages, so the list slot is cleared first.
                    // Without this, each page would also carry every earlier page's entries.
                    strTemplateValue[5] = "";
                    // The loop counts from 0, and i + 1 is passed as the third argument, so loop
                    // index 0 requests page 1.
                    DataTable dtLector = lt.GetLectorListByDataTable(strAddUser, "LectorType='" + strDictID + "'", (i + 1).ToString(), pagesize.ToString());
                    if (dtLector != null)
                    {
                        for (int j = 0; j < dtLector.Rows.Count; j++)
                        {
                            strTemplateValue[5] += "<div class='div-lector'> <div class='leftPannel'><img src = '" + uh.GetImagePath(dtLector.Rows[j]["ImageUrl"].ToString()) + "'/></div >" +
                                "<div class='centerPannel'> " + dtLector.Rows[j]["Contents"].ToString() + "</div></div> ";
                        }
                    }
                    string strpath = "lector" + strAutoNum;
                    string tempType = "_";
                    // Pager markup for index i of iPageCount is built from the same base name and
                    // separator that form FileName below.
                    strTemplateValue[6] = uh.GetReleasePageByType(iPageCount, i, strpath, tempType);
                    // The first page has no suffix, and index i gets _i. For example, AutoNum 3
                    // with three pages gives lector3.html, lector3_1.html and lector3_2.html.
                    if (i == 0)
                    {
                        gh.FileName = strpath + ".html";
                    }
                    else
                    {
                        gh.FileName = strpath + tempType + i + ".html";
                    }
                    flag = gh.StartConvert(strTemplateKey, strTemplateValue);
                    // A failed page stops the loop, and later pages of this entry are not written.
                    // The check after the loop then sees the mismatch and returns false.
                    if (flag != gh.FileName)
                    {
                        break;
                    }
                }
            }
            // This overload logs nothing itself; the strAddUser-only overload logs one outcome for
            // all entries.
            if (flag == gh.FileName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region 生成手机端资源团队
        /// <summary>
        /// 生成手机端资源团队
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_LectorDept(string strAddUser)
        {
            string flag = "";
            const int pagecout = 7;
            GenerationHtml gh = new GenerationHtml(pagecout);
            // Same placeholders and tile markup as the PC version. Only the template folder, the
            // head and footer source and CurrentPath 0 differ.
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$lectorlist$", "$deptlist$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WapTemplate/lectorDept.html";
            gh.CurrentPath = 0;
            gh.FileName = "lectorDept.html";


            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WapTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WapTemplate/Footer.html");


            // Same fixed dictionary type as the PC tiles, so mobile tiles link to the same
            // lector{AutoNum}.html names that the mobile list generator writes.
            DataTable dtType = dt.GetDictListByTable(" DictTypeID='9B9F816B-2294-4370-8E39-D815D237B67C'");
            if (dtType != null)
            {
                for (int j = 0; j < dtType.Rows.Count; j++)
                {
                    string strDictName = dtType.Rows[j]["DictName"].ToString();
                    string strOutFileName = "lector" + dtType.Rows[j]["AutoNum"].ToString() + ".html";
                    strTemplateValue[5] += "<div class='box-item'><div class='item-title'><a href = '" + strOutFileName + "' title='" + strDictName + "'  > " + strDictName + "</a> </div>" +
                        "<a href = '" + strOutFileName + "' title='" + strDictName + "'  > <img src = '" + uh.GetImagePath(dtType.Rows[j]["ImageUrl"].ToString()) + "' /> </a>" +
                        "  </div> ";

                }
            }
            flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成手机端资源团队", "生成手机端资源团队成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端资源团队", "生成手机端资源团队失败", "", strAddUser);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// 生成手机端服务网点
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_DeptList(string strAddUser)
        {
            string flag = "";
            const int pagecout = 7;
            GenerationHtml gh = new GenerationHtml(pagecout);
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$deptlist$", "$deptpage$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WapTemplate/deptList.html";
            gh.CurrentPath = 0;
            gh.FileName = "dept.html";
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Department' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WapTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WapTemplate/Footer.html");

            // As on PC, a null department table skips StartConvert and leads to a logged failure
            // below.
            DataTable dtDept = dept.GetDeptListByDataTable(strAddUser, "", "1", "100");
            if (dtDept != null)
            {
                for (int i = 0; i < dtDept.Rows.Count; i++)
                {
                    string strDeptName = dtDept.Rows[i]["DeptName"].ToString();

                    strTemplateValue[5] += "<div class='div-lector' id='" + strDeptName + "' name='" + strDeptName + "'>" +
                       "<div class='leftPannel'> <img src = '" + uh.GetImagePath(dtDept.Rows[i]["ImageUrl"].ToString()) + "'/></div >" +
                       "<div class='centerPannel'> <h2>" + dtDept.Rows[i]["Signatrue"].ToString() + "</h2><div class='div-name'><p>" + dtDept.Rows[i]["LeaderName"].ToString() + "</p></div><br/> <div class='div-dept'> <div>" +
                       "<strong>" + strDeptName + "</strong></div> <strong>负责人</strong> </div> " +
                       "<div class='div-phone'><div>电话：" + dtDept.Rows[i]["DeptTel"].ToString() + "</div> <div>传真：" + dtDept.Rows[i]["DeptFax"].ToString() + "</div> " +
                       "<div>地址：" + dtDept.Rows[i]["Address"].ToString() + "</div> </div></div></div> ";
                }

                gh.FileName = "dept.html";
                flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            }

            // An empty flag, left when the department table was null, counts as failure here.
            if (flag == gh.FileName)
            {
                lh.SaveLog("生成手机端服务网点", "生成手机端服务网点成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端服务网点", "生成手机端服务网点失败", "", strAddUser);
                return false;
            }
        }
        #region 生成手机端专家团队
        /// <summary>
        /// 生成手机端专家团队静态页
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WapGenerate_LectorList(string strAddUser)
        {
            // Mirrors the PC loop: generation stops at the first entry whose pages fail, and
            // success is logged only after all entries pass.
            DataTable dtLectorType = dt.GetDictListByTable(" DictTypeID='9B9F816B-2294-4370-8E39-D815D237B67C'");
            for (int i = 0; i < dtLectorType.Rows.Count; i++)
            {
                if (!WapGenerate_LectorList(dtLectorType.Rows[i], strAddUser))
                {
                    lh.SaveLog("生成手机端专家团队", "生成手机端专家团队列表页失败", "", strAddUser);
                    return false;
                }
            }
            lh.SaveLog("生成手机端专家团队", "生成手机端专家团队列表页成功", "", strAddUser);
            return true;
        }

        /// <summary>
        /// 生成手机端专家团队列表页
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_LectorList(DataRow drLectorType, string strAddUser)
        {
            string flag = "";
            // Eight slots: the mobile list template also takes $lectortype$, which lines up with
            // slot 7.
            const int pagecout = 8;
            GenerationHtml gh = new GenerationHtml(pagecout);
            string[] strTemplateKey = new string[pagecout] { "$title$", "$keywords$", "$description$", "$head$", "$footer$", "$lectorlist$", "$lectorpage$", "$lectortype$" };
            string[] strTemplateValue = new string[pagecout];
            gh.HtmlFilePath = "/lectorDept/";
            gh.TemplateFilePath = "~/WapTemplate/lectorList.html";
            gh.CurrentPath = 0;
            DataTable dt = wtk.GetWebHtmlKeyList("TableName='Lector' and IsList = 'True'");
            if (dt.Rows.Count > 0)
            {
                strTemplateValue[0] = dt.Rows[0]["HtmlTitle"].ToString();
                strTemplateValue[1] = dt.Rows[0]["HtmlKey"].ToString();
                strTemplateValue[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            string strPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            strTemplateValue[3] = uh.ReadTxtContent(strPath + "WapTemplate/Head.html");
            strTemplateValue[4] = uh.ReadTxtContent(strPath + "WapTemplate/Footer.html");

            // Slot 7 holds the entry's DictName and is set once. Only slots 5 and 6 are rewritten
            // per page, so every page of this entry shows the same type name.
            strTemplateValue[7] = drLectorType["DictName"].ToString();
            string strDictID = drLectorType["DictID"].ToString();
            string strAutoNum = drLectorType["AutoNum"].ToString();
            // Same count query as on PC: Total from the first row of the first returned table,
            // limited to DelFlag=0 lectors of this type.
            int iTotal = Convert.ToInt32(uh.GetListByQuery("Lector", "LectorID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and LectorType='" + strDictID + "'").Tables[0].Rows[0]["Total"]);
            const int pagesize = 10;
            int iPageCount = uh.GetPageCount(iTotal, pagesize);
            if (iPageCount == 0)
            {
                gh.FileName = "lector" + strAutoNum + ".html";
                flag = gh.StartConvert(strTemplateKey, strTemplateValue);
            }
            else
            {
                for (int i = 0; i < iPageCount; i++)
                {
                    // Cleared per page because the value array is shared across all pages of this
                    // entry.
                    strTemplateValue[5] = "";
                    DataTable dtLector = lt.GetLectorListByDataTable(strAddUser, "LectorType='" + strDictID + "'", (i + 1).ToString(), pagesize.ToString());
                    if (dtLector != null)
                    {
                        for (int j = 0; j < dtLector.Rows.Count; j++)
                        {
                            strTemplateValue[5] += "<div class='div-lector'> <div class='leftPannel'><img src = '" + uh.GetImagePath(dtLector.Rows[j]["ImageUrl"].ToString()) + "'/></div >" +
                                "<div class='centerPannel'> " + dtLector.Rows[j]["Contents"].ToString() + "</div></div> ";
                        }
                    }
                    string strpath = "lector" + strAutoNum;
                    string tempType = "_";
                    // Pager markup uses the same base name and separator as the file names chosen
                    // just below.
                    strTemplateValue[6] = uh.GetReleasePageByType(iPageCount, i, strpath, tempType);
                    // Index 0 writes lector{AutoNum}.html, and index i writes
                    // lector{AutoNum}_i.html, matching the PC naming.
                    if (i == 0)
                    {
                        gh.FileName = strpath + ".html";
                    }
                    else
                    {
                        gh.FileName = strpath + tempType + i + ".html";
                    }
                    flag = gh.StartConvert(strTemplateKey, strTemplateValue);
                    // A failed page ends the loop, leaving any later pages of this entry
                    // unwritten.
                    if (flag != gh.FileName)
                    {
                        break;
                    }
                }
            }
            // Returns the outcome of the last attempted page without logging; the caller logs once
            // for all entries.
            if (flag == gh.FileName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion
    }
}
