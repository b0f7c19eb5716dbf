/*
 * Builds the static HTML pages of the case library: a PC set from the WebTemplate folder and a
 * mobile set from the WapTemplate folder, all written under /caseLibrary/. Every generator follows
 * the same path. It fills parallel key and value arrays with placeholder tokens and their
 * replacement text: SEO fields from a WebHtmlKey row, shared head and footer files, and list
 * markup built from DataTable rows. It then hands both arrays to a GenerationHtml instance and
 * treats the run as successful only when StartConvert returns the file name it was given. Paged
 * lists write one file per page, reusing the same arrays and resetting only the list and pager
 * slots, and stop at the first page that fails. The home and list pages link each photo type to
 * casePhotoInfo{AutoNum}.html, the name the detail generators give to that type's first page, so
 * the two naming rules must change together.
 */
using System;
using System.Data;
using System.Net;
using PelviVio.Service;
using PelviVio.Common;
using PelviVio.DAL;

namespace PelviVio.Generate
{
    /// <summary>
    /// Holds its helpers as fields created with the instance. The methods keep no other shared
    /// state, so each call builds its own key and value arrays and its own GenerationHtml.
    /// </summary>
    public class Page_CaseLibrary
    {
        UserHelper uh = new UserHelper();
        /// <summary>
        /// Supplies the title, keywords and description rows, queried with a filter string that is
        /// either table-level (TableName and IsList) or per type (SourceID).
        /// </summary>
        WebHtmlKey wtk = new WebHtmlKey();
        LogHelper lh = new LogHelper();
        Commons cm = new Commons();
        Video vd = new Video();
        Witness wt = new Witness();

        /// <summary>
        /// Turns a field value into text and HTML-encodes it. Convert.ToString returns an empty
        /// string for null and for DBNull, so an empty column renders as nothing instead of
        /// throwing. Row text placed in element bodies or in single-quoted attributes goes through
        /// here.
        /// </summary>
        private static string HtmlText(object v)
        {
            return WebUtility.HtmlEncode(Convert.ToString(v));
        }

        #region 生成pc案列库首页
        /// <summary>
        /// 生成pc案列库首页
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_CaseLibraryList(string strAddUser)
        {
            // Builds the PC library home page in one pass. It combines the SEO fields, the shared
            // head and footer, a video block and a photo-type block, and writes the single file
            // caseLibrary.html. Returns true only when StartConvert echoes that file name, and
            // logs success or failure under the given user.
            string result = "";
            // Sizes the key array, the value array and the GenerationHtml. Each index pairs one
            // token with its text, so adding a placeholder means raising this count and filling
            // both arrays at the new index.
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WebTemplate/caseLibrary.html";
            // The PC generators set 1 here and read from WebTemplate. The mobile generators set 0
            // and read from WapTemplate.
            GH.CurrentPath = 1;
            GH.FileName = "caseLibrary.html";
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$videolist$";
            key[6] = "$photolist$";
            // Only the first matching row is read. With no row, slots 0 to 2 stay null, and the
            // title, keywords and description get no text from here.
            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='caseLibrary' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WebTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WebTemplate/Footer.html");

            //视频区
            DataTable videolist = vd.GetVideoListByDataTable(strAddUser, "", "1", "8");
            if (videolist != null)
            {
                for (int i = 0; i < videolist.Rows.Count; i++)
                {
                    // Each video becomes a box. Its data-src carries the video path and its inner
                    // image shows the cover, and both paths pass through GetImagePath and then
                    // HtmlText.
                    value[5] += "<div class='box-item'> " +
                        "<div class='item-title'>" + HtmlText(videolist.Rows[i]["Title"]) + "</div> " +
                                    "<div class='box-img-div m-video' data-src='" + HtmlText(uh.GetImagePath(videolist.Rows[i]["VideoUrl"].ToString())) + "'> " +
                                        "<div class='box-play'>  <img src = '../Inc/Image/play.png'/> </div>" +
                                            "<img class='box-img'  src='" + HtmlText(uh.GetImagePath(videolist.Rows[i]["ImageUrl"].ToString())) + "' /></div> " +
                            "</div> ";
                }
            }
            //图片
            DataTable photolist = wt.GetWitnessTypeByDataTable(strAddUser, "", "1", "8");
            if (photolist != null)
            {
                for (int i = 0; i < photolist.Rows.Count; i++)
                {
                    // Links each type to casePhotoInfo{AutoNum}.html, and that name must match the
                    // first-page name written by the detail generators. AutoNum is concatenated as
                    // is, while DictName is encoded for both the title attribute and the link
                    // text.
                    value[6] += "<div class='box-item'> " +
                        "<div class='item-title'>" +
                        "<a href = 'casePhotoInfo" + photolist.Rows[i]["AutoNum"] + ".html' title='" + HtmlText(photolist.Rows[i]["DictName"]) + "'  > " + HtmlText(photolist.Rows[i]["DictName"]) + "</a>" +
                                                    "</div>" +
                                    "<a href ='casePhotoInfo" + photolist.Rows[i]["AutoNum"] + ".html' title='" + HtmlText(photolist.Rows[i]["DictName"]) + "'  > <img class='box-img' src = '" + HtmlText(uh.GetImagePath(photolist.Rows[i]["ImageUrl"].ToString())) + "'/></a> </div> ";
                }
            }
            // StartConvert receives the tokens and their texts by index and the target FileName.
            // Success is judged only by its return value equalling that name.
            result = GH.StartConvert(key, value);
            if (result == GH.FileName)
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库失败", "", strAddUser);
                return false;
            }
        }

        #endregion

        #region 生成pc视频区案列库
        /// <summary>
        /// 生成pc视频区案列库
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_CaseVideoList(string strAddUser)
        {
            // Builds the paged PC video list, 12 videos per page, each page with its own pager.
            // Returns true when the last attempted page converted. A failed page ends the loop and
            // the method returns false, with the outcome logged either way.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WebTemplate/caseVideo.html";
            GH.CurrentPath = 1;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$videolist$";
            // Slot 6 holds the pager markup, which is rebuilt for every page.
            key[6] = "$videopage$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Video' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WebTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WebTemplate/Footer.html");

            // Only the Total column of the first row in the first returned table is used, counting
            // Video rows with DelFlag=0. The rows the query itself returns are ignored.
            int Total = Convert.ToInt32(uh.GetListByQuery("Video", "ID", "addTime desc", "*", 1, 0, 1, "DelFlag=0").Tables[0].Rows[0]["Total"]);
            int page = 12;
            // If the page count is 0, a single caseVideo.html is written with nothing in the list
            // and pager slots. The loop runs only when the count is above zero.
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "caseVideo.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                // Worked example: if GetPageCount returns 3, pages "1", "2" and "3" are requested
                // and written as caseVideo.html, caseVideo1.html and caseVideo2.html. Only the
                // first page leaves the index out of its name.
                for (int i = 0; i < pageCount; i++)
                {
                    // Slots 0 to 4 carry over between pages unchanged. The list slot must be
                    // cleared here, or each page would also repeat every earlier page's videos.
                    value[5] = "";


                    // The data page number is the zero-based loop index plus one, while the
                    // file-name suffix uses the index itself.
                    DataTable dt = vd.GetVideoListByDataTable(strAddUser, "", (i + 1).ToString(), page.ToString());
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        value[5] += "<div class='box-item'> " +
                            "<div class='item-title'>" + HtmlText(dt.Rows[j]["Title"]) + "</div> " +
                                        "<div class='box-img-div m-video' data-src='" + HtmlText(uh.GetImagePath(dt.Rows[j]["VideoUrl"].ToString())) + "'> " +
                                            "<div class='box-play'>  <img src = '../Inc/Image/play.png'/> </div>" +
                                                "<img class='box-img'  src='" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "' /></div> " +
                                "</div> ";
                    }
                    string path = "caseVideo";
                    // The pager gets the page count, the zero-based index and the base name. Its
                    // links must follow the same naming as the branch below, or they will point at
                    // files that are never written.
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    // result always holds the outcome of the most recently attempted page, which
                    // is what the check after the loop reads.
                    result = GH.StartConvert(key, value);
                    // Stops at the first failing page. Later pages are not written, and since
                    // result no longer equals FileName, the method returns false.
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            // Reached after the single-page branch, a completed loop or a break. In each case
            // result and FileName refer to the same, last attempted page.
            if (result == GH.FileName)
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库成功", "", strAddUser);

                return true;
            }
            else
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库失败", "", strAddUser);

                return false;
            }
        }
        /// <summary>
        /// 生成pc图片区案列库
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_CasePhotoList(string strAddUser)
        {
            // Builds the paged PC list of photo types, 12 per page, with each type linking to its
            // detail page. Files are named casePhoto.html, then casePhoto1.html and onward, and
            // the outcome is logged as in the video list.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WebTemplate/casePhoto.html";
            GH.CurrentPath = 1;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            // Slot 6 receives the pager that GetReleasePage builds for each page.
            key[6] = "$photopage$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Witness' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WebTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WebTemplate/Footer.html");

            // The page count comes from non-deleted Dict rows with IsExpire=1 under one fixed
            // DictTypeID, while the rows come from GetWitnessTypeByDataTable. If the two disagree,
            // trailing pages come out empty or some types are never reached.
            int Total = Convert.ToInt32(uh.GetListByQuery("Dict", "DictID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and IsExpire=1 and DictTypeID='A46B6731-B1D4-4347-86D7-84F0B7321964' ").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "casePhoto.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";


                    // A null table leaves this page's list slot empty, but the page is still
                    // written with its pager and file name.
                    DataTable dt = wt.GetWitnessTypeByDataTable(strAddUser, "", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Uses the same markup as the home page's photo boxes, so each link
                            // follows the casePhotoInfo{AutoNum}.html naming rule as well.
                            value[5] += "<div class='box-item'> " +
                                            "<div class='item-title'>" +
                                                "<a href = 'casePhotoInfo" + dt.Rows[j]["AutoNum"] + ".html' title='" + HtmlText(dt.Rows[j]["DictName"]) + "'  > " + HtmlText(dt.Rows[j]["DictName"]) + "</a>" +
                                                                        "</div>" +
                                        "<a href ='casePhotoInfo" + dt.Rows[j]["AutoNum"] + ".html' title='" + HtmlText(dt.Rows[j]["DictName"]) + "'  > <img  class='box-img' src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/></a> </div> ";
                        }
                    }


                    // The base name here must match the first-page name used in the pageCount == 0
                    // branch above, so that both paths produce casePhoto.html.
                    string path = "casePhoto";
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            if (result == GH.FileName)
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库成功", "", strAddUser);

                return true;
            }
            else
            {
                lh.SaveLog("生成PC端案列库", "生成PC端案列库失败", "", strAddUser);

                return false;
            }
        }
        #endregion

        #region 生成pc图片区详情
        /// <summary>
        /// 生成pc图片区详情,所有
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WebGenerate_CasePhotoInfo(string strAddUser)
        {
            // Fetches all types as one page of size 10000, so only types within that page get
            // detail pages.
            DataTable dtWitnessTypes = wt.GetWitnessTypeByDataTable(strAddUser, "", "1", "10000");
            // Types are processed in row order. The first failure stops the batch, so types after
            // it keep whatever files they had before.
            for (int i = 0; i < dtWitnessTypes.Rows.Count; i++)
            {
                // The per-type overload does not log, so this batch method writes the only log
                // entry: one failure entry, or one success entry after every type converts.
                if (!WebGenerate_CasePhotoInfo(dtWitnessTypes.Rows[i], strAddUser))
                {
                    lh.SaveLog("生成PC端图片区详情页", "生成PC端图片区详情页失败", "", strAddUser);

                    return false;
                }
            }
            lh.SaveLog("生成PC端图片区详情页", "生成PC端图片区详情页成功", "", strAddUser);
            return true;
        }

        /// <summary>
        /// 生成pc图片区详情，单个
        /// </summary>
        /// <param name="drWitnessType"></param>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WebGenerate_CasePhotoInfo(DataRow drWitnessType, string strAddUser)
        {
            // Builds every page of one photo type's entry list from a type row, which must provide
            // the DictID and AutoNum columns. Returns true when the last attempted page converted,
            // and writes no log entry of its own.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WebTemplate/casePhotoInfo.html";
            GH.CurrentPath = 1;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            key[6] = "$photopage$";

            // SEO text comes from the row whose SourceID equals this type's DictID, not from a
            // table-level row. A type without such a row gets null in slots 0 to 2.
            DataTable webHtml = wtk.GetWebHtmlKeyList("SourceID ='" + drWitnessType["DictID"].ToString() + "'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WebTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WebTemplate/Footer.html");
            //文章部分
            string typeID = drWitnessType["DictID"].ToString();
            // AutoNum only names the files, and DictID only filters the data. Both the Total query
            // and each page fetch filter on TypeID equal to that DictID.
            string autonum = drWitnessType["AutoNum"].ToString();
            int Total = Convert.ToInt32(uh.GetListByQuery("Witness", "ID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and TypeID='" + typeID + "'").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                // A type with no entries still gets its first-page file, which is the name the
                // list pages link to.
                GH.FileName = "casePhotoInfo" + autonum + ".html";
                result = GH.StartConvert(key, value);
            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";
                    // Requests data page i + 1 with size 12, restricted to this type's entries.
                    DataTable dt = wt.GetWitnessListByDataTable(strAddUser, "TypeID='" + typeID + "'", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Each entry shows TypeName as its heading, the image, and the encoded
                            // Summary.
                            value[5] += "<div class='box-item'> <div class='item-title'>" + HtmlText(dt.Rows[j]["TypeName"]) + "</div> " +
                                                    "<img  class='box-img' src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/>" +
                                                " <div class='item-summary'><p class='p-summary-content'>" + HtmlText(dt.Rows[j]["Summary"]) + " </p> </div> " +
                                        "</div> ";
                        }
                    }
                    string path = "casePhotoInfo" + autonum;
                    string paths = "_";
                    // The same "_" separator goes to the pager and into the file names below, so
                    // both follow one naming rule.
                    value[6] = uh.GetReleasePageByType(pageCount, i, path, paths);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        // Example: for AutoNum 5 with three pages, the files are
                        // casePhotoInfo5.html, casePhotoInfo5_1.html and casePhotoInfo5_2.html.
                        // The underscore keeps page 1 of type 5 from taking casePhotoInfo51.html,
                        // the first page of type 51.
                        GH.FileName = path + paths + i + ".html";
                    }
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }
                }
            }
            // No log is written here. The batch caller logs on this method's result.
            if (result == GH.FileName)
            {


                return true;
            }
            else
            {

                return false;
            }
        }
        #endregion

        #region 生成pc图片区案列库-活动图片集

        /// <summary>
        /// 生成pc图片区案列库-活动图片集
        /// </summary>
        /// <returns></returns>
        public bool WebGenerate_CasePhotoPict(string strAddUser)
        {
            // Builds the paged photo set for one fixed TypeID. It reuses the detail template but
            // writes the files as casePhotoPict.html, casePhotoPict1.html and onward, naming them
            // through GetReleasePage without a separator. SEO fields come from the table-level
            // Witness row, and nothing is logged.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WebTemplate/casePhotoInfo.html";
            GH.CurrentPath = 1;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            key[6] = "$photopage$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Witness' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WebTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WebTemplate/Footer.html");
            // This fixed identifier filters both the Total query and every page fetch. The mobile
            // version repeats the same value, so any change must be made in both places.
            string typeID = "3A4FED55-81BA-459D-B7FD-4C49DF63F033";
            //文章部分

            int Total = Convert.ToInt32(uh.GetListByQuery("Witness", "ID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and TypeID='" + typeID + "'").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            // With no entries, only casePhotoPict.html is written, with nothing in the list and
            // pager slots.
            if (pageCount == 0)
            {
                GH.FileName = "casePhotoPict.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";
                    DataTable dt = wt.GetWitnessListByDataTable(strAddUser, "TypeID='" + typeID + "'", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // Each entry renders like a detail-page entry, except that its image
                            // tag has no box-img class.
                            value[5] += "<div class='box-item'> <div class='item-title'>" + HtmlText(dt.Rows[j]["TypeName"]) + "</div> " +
                                                    "<img src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/>" +
                                                " <div class='item-summary'><p class='p-summary-content'>" + HtmlText(dt.Rows[j]["Summary"]) + " </p> </div> " +
                                        "</div> ";
                        }
                    }
                    string path = "casePhotoPict";
                    // Later pages are named by appending the index directly, for example
                    // casePhotoPict2.html for index 2.
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    // The last attempted page's result decides the return value, as in the other
                    // paged generators.
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            if (result == GH.FileName)
            {


                return true;
            }
            else
            {

                return false;
            }
        }
        #endregion

        #region 生成手机案列库首页

        /// <summary>
        /// 生成手机案列库首页
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_CaseLibraryList(string strAddUser)
        {
            // Mobile counterpart of the PC home page. It uses the same data requests and box
            // markup, but takes the template, head and footer from WapTemplate, sets CurrentPath
            // to 0, and logs under the mobile labels.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WapTemplate/caseLibrary.html";
            GH.CurrentPath = 0;
            GH.FileName = "caseLibrary.html";
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$videolist$";
            key[6] = "$photolist$";
            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='caseLibrary' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Reads the mobile head and footer, which are inserted raw like their PC counterparts.
            value[3] = uh.ReadTxtContent(rootPath + "WapTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WapTemplate/Footer.html");

            //视频区
            DataTable videolist = vd.GetVideoListByDataTable(strAddUser, "", "1", "8");
            if (videolist != null)
            {
                for (int i = 0; i < videolist.Rows.Count; i++)
                {
                    value[5] += "<div class='box-item'> " +
                                "<div class='item-title'>" + HtmlText(videolist.Rows[i]["Title"]) + "</div> " +
                                            "<div class='box-img-div m-video' data-src='" + HtmlText(uh.GetImagePath(videolist.Rows[i]["VideoUrl"].ToString())) + "'> " +
                                                "<div class='box-play'>  <img src = '../Inc/Image/play.png'/> </div>" +
                                                    "<img class='box-img'  src='" + HtmlText(uh.GetImagePath(videolist.Rows[i]["ImageUrl"].ToString())) + "' /></div> " +
                                    "</div> ";
                }
            }
            //图片
            DataTable photolist = wt.GetWitnessTypeByDataTable(strAddUser, "", "1", "8");
            if (photolist != null)
            {
                for (int i = 0; i < photolist.Rows.Count; i++)
                {
                    // These links must also match the mobile detail pages' first-page name,
                    // casePhotoInfo{AutoNum}.html, which is written to the same /caseLibrary/
                    // path.
                    value[6] += "<div class='box-item'> " +
                                        "<div class='item-title'>" +
                                            "<a href = 'casePhotoInfo" + photolist.Rows[i]["AutoNum"] + ".html' title='" + HtmlText(photolist.Rows[i]["DictName"]) + "'  > " + HtmlText(photolist.Rows[i]["DictName"]) + "</a>" +
                                                                    "</div>" +
                                            "<a href ='casePhotoInfo" + photolist.Rows[i]["AutoNum"] + ".html' title='" + HtmlText(photolist.Rows[i]["DictName"]) + "'  > <img class='box-img' src = '" + HtmlText(uh.GetImagePath(photolist.Rows[i]["ImageUrl"].ToString())) + "'/></a> </div> ";
                }
            }
            // Only a return equal to caseLibrary.html counts as success.
            result = GH.StartConvert(key, value);
            if (result == GH.FileName)
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库失败", "", strAddUser);
                return false;
            }
        }

        #endregion

        #region 生成手机视频区案列库
        /// <summary>
        /// 生成手机视频区案列库
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_CaseVideoList(string strAddUser)
        {
            // Follows the same paging as the PC video list: 12 per page, files caseVideo.html,
            // caseVideo1.html and onward, built from the WapTemplate template.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WapTemplate/caseVideo.html";
            GH.CurrentPath = 0;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$videolist$";
            key[6] = "$videopage$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Video' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WapTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WapTemplate/Footer.html");

            // Counts non-deleted Video rows through the Total column of the first returned row, as
            // the PC version does.
            int Total = Convert.ToInt32(uh.GetListByQuery("Video", "ID", "addTime desc", "*", 1, 0, 1, "DelFlag=0").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "caseVideo.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    // Clears only the list slot, so the SEO, head and footer text carries over to
                    // each page.
                    value[5] = "";


                    DataTable dt = vd.GetVideoListByDataTable(strAddUser, "", (i + 1).ToString(), page.ToString());
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        value[5] += "<div class='box-item'> " +
                                    "<div class='item-title'>" + HtmlText(dt.Rows[j]["Title"]) + "</div> " +
                                                "<div class='box-img-div m-video' data-src='" + HtmlText(uh.GetImagePath(dt.Rows[j]["VideoUrl"].ToString())) + "'> " +
                                                    "<div class='box-play'>  <img src = '../Inc/Image/play.png'/> </div>" +
                                                        "<img class='box-img'  src='" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "' /></div> " +
                                        "</div> ";
                    }
                    string path = "caseVideo";
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    // A failed page stops the loop, and the check below then returns false.
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            if (result == GH.FileName)
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库成功", "", strAddUser);

                return true;
            }
            else
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库失败", "", strAddUser);

                return false;
            }
        }
        /// <summary>
        /// 生成手机图片区案列库
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_CasePhotoList(string strAddUser)
        {
            // Mobile photo-type list: 12 types per page, written as casePhoto.html,
            // casePhoto1.html and onward, with each box linking to its mobile detail page.
            string result = "";
            int columnCount = 7;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WapTemplate/casePhoto.html";
            GH.CurrentPath = 0;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            key[6] = "$photopage$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Witness' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WapTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WapTemplate/Footer.html");

            // Uses the same Dict count as the PC list, so the same requirement holds: this count
            // and the rows from GetWitnessTypeByDataTable must cover the same types.
            int Total = Convert.ToInt32(uh.GetListByQuery("Dict", "DictID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and IsExpire=1 and DictTypeID='A46B6731-B1D4-4347-86D7-84F0B7321964' ").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "casePhoto.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";


                    // A null table leaves the page's list empty, but the page is still written.
                    DataTable dt = wt.GetWitnessTypeByDataTable(strAddUser, "", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            value[5] += "<div class='box-item'> " +
                                                    "<div class='item-title'>" +
                                                        "<a href = 'casePhotoInfo" + dt.Rows[j]["AutoNum"] + ".html' title='" + HtmlText(dt.Rows[j]["DictName"]) + "'  > " + HtmlText(dt.Rows[j]["DictName"]) + "</a>" +
                                                                                "</div>" +
                                                "<a href ='casePhotoInfo" + dt.Rows[j]["AutoNum"] + ".html' title='" + HtmlText(dt.Rows[j]["DictName"]) + "'  > <img  class='box-img' src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/></a> </div> ";
                        }
                    }


                    string path = "casePhoto";
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            if (result == GH.FileName)
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库成功", "", strAddUser);

                return true;
            }
            else
            {
                lh.SaveLog("生成手机端案列库", "生成手机端案列库失败", "", strAddUser);

                return false;
            }
        }
        #endregion

        #region 生成手机图片区详情
        /// <summary>
        /// 生成手机图片区详情,所有
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WapGenerate_CasePhotoInfo(string strAddUser)
        {
            // Fetches types as one page of size 10000 and generates each type's mobile detail
            // pages in row order, stopping at the first failure.
            DataTable dtWitnessTypes = wt.GetWitnessTypeByDataTable(strAddUser, "", "1", "10000");
            for (int i = 0; i < dtWitnessTypes.Rows.Count; i++)
            {
                // The overload writes no log, so this is the single log entry for the whole mobile
                // batch.
                if (!WapGenerate_CasePhotoInfo(dtWitnessTypes.Rows[i], strAddUser))
                {
                    lh.SaveLog("生成手机端图片区详情页", "生成手机端图片区详情页失败", "", strAddUser);

                    return false;
                }
            }
            lh.SaveLog("生成手机端图片区详情页", "生成手机端图片区详情页成功", "", strAddUser);
            return true;
        }

        /// <summary>
        /// 生成手机图片区详情，单个
        /// </summary>
        /// <param name="drWitnessType"></param>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WapGenerate_CasePhotoInfo(DataRow drWitnessType, string strAddUser)
        {
            // Unlike the PC detail page, this one uses eight slots, because the mobile detail
            // template also has a $typename$ token.
            string result = "";
            int columnCount = 8;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WapTemplate/casePhotoInfo.html";
            GH.CurrentPath = 0;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            key[6] = "$photopage$";
            key[7] = "$typename$";

            // Set once before the loop, so every page of the type repeats the same encoded
            // heading.
            value[7] = HtmlText(drWitnessType["DictName"]);
            DataTable webHtml = wtk.GetWebHtmlKeyList("SourceID ='" + drWitnessType["DictID"].ToString() + "'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WapTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WapTemplate/Footer.html");
            //文章部分
            string typeID = drWitnessType["DictID"].ToString();
            string autonum = drWitnessType["AutoNum"].ToString();
            // The page count uses the same TypeID filter as the per-page fetch below, so the
            // number of pages matches the entries found.
            int Total = Convert.ToInt32(uh.GetListByQuery("Witness", "ID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and TypeID='" + typeID + "'").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "casePhotoInfo" + autonum + ".html";
                result = GH.StartConvert(key, value);
            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";
                    DataTable dt = wt.GetWitnessListByDataTable(strAddUser, "TypeID='" + typeID + "'", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            value[5] += "<div class='box-item'> <div class='item-title'>" + HtmlText(dt.Rows[j]["TypeName"]) + "</div> " +
                                                    "<img  class='box-img' src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/>" +
                                                " <div class='item-summary'><p class='p-summary-content'>" + HtmlText(dt.Rows[j]["Summary"]) + " </p> </div> " +
                                        "</div> ";
                        }
                    }
                    string path = "casePhotoInfo" + autonum;
                    string paths = "_";
                    // The pager and the file names share the "_" separator, keeping
                    // casePhotoInfo5_1.html apart from type 51's casePhotoInfo51.html.
                    value[6] = uh.GetReleasePageByType(pageCount, i, path, paths);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + paths + i + ".html";
                    }
                    // result reflects the most recently attempted page, and a mismatch ends the
                    // loop.
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }
                }
            }
            if (result == GH.FileName)
            {


                return true;
            }
            else
            {

                return false;
            }
        }
        #endregion

        #region 生成手机图片区案列库-活动图片集

        /// <summary>
        /// 生成手机图片区案列库-活动图片集
        /// </summary>
        /// <returns></returns>
        public bool WapGenerate_CasePhotoPict(string strAddUser)
        {
            // Mobile photo set for the same fixed TypeID as the PC version. It needs eight slots
            // because it reuses the mobile detail template with its $typename$ token, and it
            // writes casePhotoPict.html, casePhotoPict1.html and onward without logging.
            string result = "";
            int columnCount = 8;
            GenerationHtml GH = new GenerationHtml(columnCount);
            string[] key = new string[columnCount];
            string[] value = new string[columnCount];
            GH.HtmlFilePath = "/caseLibrary/";
            GH.TemplateFilePath = "~/WapTemplate/casePhotoInfo.html";
            GH.CurrentPath = 0;
            //需要替换的文字内容
            key[0] = "$title$";
            key[1] = "$keywords$";
            key[2] = "$description$";
            key[3] = "$head$";
            key[4] = "$footer$";
            key[5] = "$photolist$";
            key[6] = "$photopage$";
            key[7] = "$typename$";

            DataTable webHtml = wtk.GetWebHtmlKeyList("TableName='Witness' and IsList = 'True'");
            if (webHtml.Rows.Count > 0)
            {
                value[0] = webHtml.Rows[0]["HtmlTitle"].ToString();
                value[1] = webHtml.Rows[0]["HtmlKey"].ToString();
                value[2] = webHtml.Rows[0]["HtmlDesc"].ToString();
            }
            //导航及底部
            string rootPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            value[3] = uh.ReadTxtContent(rootPath + "WapTemplate/Head.html");
            value[4] = uh.ReadTxtContent(rootPath + "WapTemplate/Footer.html");
            // Must stay equal to the identifier in WebGenerate_CasePhotoPict so that both sites
            // list the same entries. The type heading in slot 7 is a fixed label rather than a
            // value from a type row.
            string typeID = "3A4FED55-81BA-459D-B7FD-4C49DF63F033";
            //文章部分

            value[7] = "活动图片集";
            // Counts non-deleted entries of the fixed type through the Total column of the first
            // returned row.
            int Total = Convert.ToInt32(uh.GetListByQuery("Witness", "ID", "SortNo asc", "*", 1, 0, 1, "DelFlag=0 and TypeID='" + typeID + "'").Tables[0].Rows[0]["Total"]);
            int page = 12;
            int pageCount = uh.GetPageCount(Total, page);
            if (pageCount == 0)
            {
                GH.FileName = "casePhotoPict.html";
                result = GH.StartConvert(key, value);

            }
            else
            {

                for (int i = 0; i < pageCount; i++)
                {
                    value[5] = "";
                    // Requests data page i + 1 with size 12 for the fixed type.
                    DataTable dt = wt.GetWitnessListByDataTable(strAddUser, "TypeID='" + typeID + "'", (i + 1).ToString(), page.ToString());
                    if (dt != null)
                    {
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            value[5] += "<div class='box-item'> <div class='item-title'>" + HtmlText(dt.Rows[j]["TypeName"]) + "</div> " +
                                                    "<img src = '" + HtmlText(uh.GetImagePath(dt.Rows[j]["ImageUrl"].ToString())) + "'/>" +
                                                " <div class='item-summary'><p class='p-summary-content'>" + HtmlText(dt.Rows[j]["Summary"]) + " </p> </div> " +
                                        "</div> ";
                        }
                    }
                    string path = "casePhotoPict";
                    // Uses GetReleasePage, which takes no separator, so later pages are named
                    // casePhotoPict1.html and onward.
                    value[6] = uh.GetReleasePage(pageCount, i, path);
                    if (i == 0)
                    {
                        GH.FileName = path + ".html";
                    }
                    else
                    {
                        GH.FileName = path + i + ".html";
                    }
                    result = GH.StartConvert(key, value);
                    if (result != GH.FileName)
                    {
                        break;
                    }


                }
            }
            // A single page, a completed loop or an early break all end here, and true is returned
            // only if the last attempted page converted.
            if (result == GH.FileName)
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
