/*
 * Builds static product HTML pages for a PC (Web) site and a mobile (Wap) site by filling
 * "$token$" placeholders in template files. Each generator fills a placeholder array and a content
 * array of the same length, pairs them by index, and passes both to
 * Common.GenerationHtml.StartConvert. A page counts as generated only when StartConvert returns
 * the same name that was set as FileName. List pages group products under each product type and
 * link to detail pages named product{AutoNum}.html, the same name the detail generators write. The
 * Wap methods repeat the Web ones but read from WapTemplate and set CurrentPath to 0.
 */
using System;
using System.Linq;
using System.Data;
using PelviVio.Service;
using PelviVio.DAL;

namespace PelviVio.Generate
{
    public class Page_Product
    {
        /// <summary>
        /// Helper objects created with each Page_Product and shared by its generators: product for
        /// product, type and picture queries, uh for reading template text and resolving image
        /// paths, wtk for title, keyword and description rows, lh for logging and cm for editor
        /// content and file lists.
        /// </summary>
        Service.Product product = new Service.Product();
        DAL.UserHelper uh = new DAL.UserHelper();
        WebHtmlKey wtk = new WebHtmlKey();
        Dict dict = new Dict();
        LogHelper lh = new LogHelper();
        Commons cm = new Commons();

        #region  前端产品
        /// <summary>
        /// 生成 PC端 产品列表
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WebGenerate_ProductList(string strAddUser)
        {
            string strTempFileName = "";
            // Num sizes the GenerationHtml object and both arrays, so it must equal the number of
            // placeholders used; seven slots are declared here, indexed 0 to 6.
            int Num = 7;
            Common.GenerationHtml objGenerationHtml = new Common.GenerationHtml(Num);


            //替换参数组
            string[] strParaArr = new string[Num];
            //替换内容组
            string[] strContentArr = new string[Num];

            //生成文件存放的路径
            objGenerationHtml.HtmlFilePath = "/product/";

            //生成文件模板路径
            objGenerationHtml.TemplateFilePath = "~/WebTemplate/product.html";

            //当前路径( 0 为Wap路径 1为Web路径)
            objGenerationHtml.CurrentPath = 1;

            //生成的文件名称
            objGenerationHtml.FileName = "product.html";


            //  1 标题
            strParaArr[0] = "$title$";
            //  2 关键字
            strParaArr[1] = "$keywords$";
            //  3 描述
            strParaArr[2] = "$description$";

            //  4 头部信息
            strParaArr[3] = "$head$";
            //  5 尾部信息
            strParaArr[4] = "$footer$";


            //  6 产品列表
            strParaArr[5] = "$teamlist$";
            // No content is ever assigned to index 6 in this method, so the "$teampage$" slot
            // stays null when the arrays reach StartConvert.
            strParaArr[6] = "$teampage$";




            //1.1  获取页面内容
            DataTable dt = wtk.GetWebHtmlKeyList(" TableName='Product' and IsList = 'True'");
            // Only the first matching row is used. With no rows, slots 0 to 2 stay null. Unlike
            // the detail page, dt is not checked for null before Rows is read.
            if (dt.Rows.Count > 0)
            {
                //  标题 
                strContentArr[0] = dt.Rows[0]["HtmlTitle"].ToString();
                //  关键字
                strContentArr[1] = dt.Rows[0]["HtmlKey"].ToString();
                //  描述
                strContentArr[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            //2  替换公共内容
            //  头部内容
            string strBaseUrl = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Each template path is built by appending a relative path to the application's base
            // directory, so the head and footer come from the WebTemplate folder on disk, not from
            // the request path.
            strContentArr[3] = uh.ReadTxtContent(strBaseUrl + "WebTemplate/Head.html");
            //尾部内容
            strContentArr[4] = uh.ReadTxtContent(strBaseUrl + "WebTemplate/Footer.html");


            //产品列表
            DataTable dtProductType = product.GetProductType("");
            // Every product type gets its own list block, even one with no products.
            // strContentArr[5] starts as null; in C#, concatenating a null string with text gives
            // the text, so the first append needs no set-up.
            for (int i = 0; i < dtProductType.Rows.Count; i++)
            {
                // DictName is the label shown in the block; DictID is what products store in their
                // ProductType column.
                string ProductType = dtProductType.Rows[i]["DictName"].ToString();
                string ProductTypeID = dtProductType.Rows[i]["DictID"].ToString();
                // Single quotes in the ID are doubled before it goes into the filter text, so a
                // quote cannot end the literal early. For example, O'1 becomes ProductType='O''1'.
                DataTable dtProductList = product.GetProductList("ProductType='" + ProductTypeID.Replace("'", "''") + "'");

                // The type name is written into the HTML exactly as stored, with no encoding.
                strContentArr[5] = strContentArr[5] + " <div class='list'><ul><div class='tag1'><em></em><span>" + ProductType + "</span></div>";
                if (dtProductList != null)
                {
                    for (int j = 0; j < dtProductList.Rows.Count; j++)
                    {
                        // Each item links to product{AutoNum}.html, the same name
                        // WebGenerate_ProductContent gives its output. For example, AutoNum 12
                        // links to product12.html. If either side stops using AutoNum, the links
                        // break.
                        strContentArr[5] = strContentArr[5] +
                            " <li><a href = 'product" + dtProductList.Rows[j]["AutoNum"] + ".html' ><img src = '" + uh.GetImagePath(dtProductList.Rows[j]["ImageUrl"].ToString()) + "' class='img' />" +
                            " <div class='list-title'>" + dtProductList.Rows[j]["ProductName"] + "</div>  <div class='list-subTitle'>" + dtProductList.Rows[j]["SubName"] + "</div>" +
                            " <div class='more3'>了解更多 <img src = '../Inc/Image/more.png' /></div></a></li>";
                    }
                }
                // Closes the ul and div opened for this type. It runs once per type, whether or
                // not dtProductList was null.
                strContentArr[5] = strContentArr[5] + " </ul> </div > ";
            }


            //3  替换文件  生成文件 并保存
            strTempFileName = objGenerationHtml.StartConvert(strParaArr, strContentArr);
            // StartConvert's return value is the only success signal; any other returned name,
            // including an empty one, is treated as failure.
            if (strTempFileName == objGenerationHtml.FileName)
            {
                // Both outcomes are logged against strAddUser before the result is returned.
                lh.SaveLog("生成PC端产品列表", "生成PC端产品列表成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成PC端产品列表", "生成PC端产品列表失败", "", strAddUser);
                return false;
            }
        }


        /// <summary>
        /// 生成web 端 产品详情页   
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WebGenerate_ProductDetail(string strAddUser)
        {
            // Products are fetched with an empty filter string, and each row is handed on whole,
            // so the row must carry every column the content method reads.
            DataTable dtProduct = product.GetProductList("");
            for (int i = 0; i < dtProduct.Rows.Count; i++)
            {
                // The first page that fails logs one failure and returns false, so products after
                // it are not generated in this call.
                if (!WebGenerate_ProductContent(dtProduct.Rows[i]))
                {
                    lh.SaveLog("生成PC端产品详情页", "生成PC端产品详情页失败", "", strAddUser);
                    return false;
                }
            }

            // The success log is written only once, after every row has produced a page.
            lh.SaveLog("生成PC端产品详情页", "生成PC端产品详情页成功", "", strAddUser);
            return true;
        }

        //创建产品详情内容
        public bool WebGenerate_ProductContent(DataRow drProduct)
        {
            // Fourteen placeholders, indexed 0 to 13. drProduct must contain ProductID,
            // ProductName, SubName, LectorName, LectorPhoto, CoreContentID, ValuePointID and
            // AutoNum; reading a missing column from a DataRow throws ArgumentException.
            int Num = 14;
            Common.GenerationHtml objGenerationHtml = new Common.GenerationHtml(Num);


            //替换参数组
            string[] strParaArr = new string[Num];
            //替换内容组
            string[] strContentArr = new string[Num];

            //生成文件存放的路径
            objGenerationHtml.HtmlFilePath = "/product/";

            //生成文件模板路径
            objGenerationHtml.TemplateFilePath = "~/WebTemplate/productInfo.html";

            //当前路径( 0 为Wap路径 1为Web路径)
            objGenerationHtml.CurrentPath = 1;


            //  1 标题
            strParaArr[0] = "$title$";
            //  2 关键词
            strParaArr[1] = "$keywords$";
            //  3 描述
            strParaArr[2] = "$description$";
            //  4 产品名称
            strParaArr[3] = "$productname$";
            //  5 副标题
            strParaArr[4] = "$subname$";
            //  6 讲师名称
            strParaArr[5] = "$lectorname$";
            //  7 讲师头像
            strParaArr[6] = "$lectorphoto$";
            //  8 核心内容
            strParaArr[7] = "$corecontent$";
            //  9 产品价值
            strParaArr[8] = "$valuepoint$";
            // 10 产品媒体信息（视频、产品图片）
            strParaArr[9] = "$mediainfo$";
            // 11 产品图片集
            strParaArr[10] = "$piclist$";
            //  12 网站头部
            strParaArr[11] = "$head$";
            // 13 网站尾部
            strParaArr[12] = "$footer$";
            // 14 banner图
            strParaArr[13] = "$banner$";


            //1.1  获取页面内容替代
            DataTable dtKey = wtk.GetWebHtmlKeyList("SourceID ='" + drProduct["ProductID"].ToString().Replace("'", "''") + "'");
            // Title, keywords and description are looked up by the product's ProductID stored as
            // SourceID, with quotes doubled. Only the first row is used, and a null or empty
            // result leaves slots 0 to 2 null.
            if (dtKey != null && dtKey.Rows.Count > 0)
            {
                //  标题 
                strContentArr[0] = dtKey.Rows[0]["HtmlTitle"].ToString();
                //  关键字
                strContentArr[1] = dtKey.Rows[0]["HtmlKey"].ToString();
                //  描述
                strContentArr[2] = dtKey.Rows[0]["HtmlDesc"].ToString();

            }


            //  2 产品名称
            strContentArr[3] = drProduct["ProductName"].ToString();
            //  3 副标题
            strContentArr[4] = drProduct["SubName"].ToString();
            //  4 讲师名称
            strContentArr[5] = drProduct["LectorName"].ToString();
            //  5 讲师头像
            strContentArr[6] = uh.GetImagePath(drProduct["LectorPhoto"].ToString());
            //  6 核心内容
            if (!string.IsNullOrEmpty(drProduct["CoreContentID"].ToString().Trim()))
            {
                // Editor content is fetched only when the ID is not blank after Trim; otherwise
                // slot 7 stays null. The untrimmed ID is what gets passed to
                // GetUEditorContentByID.
                strContentArr[7] = cm.GetUEditorContentByID(drProduct["CoreContentID"].ToString());
            }
            //  7 产品价值
            if (!string.IsNullOrEmpty(drProduct["ValuePointID"].ToString().Trim()))
            {
                // Same rule for slot 8: a blank ValuePointID leaves it null.
                strContentArr[8] = cm.GetUEditorContentByID(drProduct["ValuePointID"].ToString());
            }

            // One file list per product feeds three blocks: Flag 2 rows give the video data-src,
            // Flag 4 rows give its cover image, and Flag 5 rows give the banner. dtFileList is
            // used without a null check.
            DataTable dtFileList = cm.GetFileList(drProduct["ProductID"].ToString(), "");

            // DataTable.Select takes a filter expression and returns matching rows, or an empty
            // array when none match.
            DataRow[] drTempVideo = dtFileList.Select("Flag=2");
            DataRow[] drAfter = dtFileList.Select("Flag=4");

            //  产品视频
            if (drTempVideo.Length > 0 && drAfter.Length > 0)
            {
                // The video block is built only when both a Flag 2 and a Flag 4 row exist, and
                // only the first row of each is used. If either is missing, slot 9 stays null.
                string filepath = uh.GetImagePath(drTempVideo[0]["ImageUrl"].ToString());
                string coverpic = uh.GetImagePath(drAfter[0]["ImageUrl"].ToString());
                // The product name goes into the heading unencoded, followed by the fixed suffix
                // text.
                strContentArr[9] = "<div class='shipinHeight'>" +
                                                "<div class='shipinTitle'><img src = '../Inc/Image/shuidi.png' /><span>" + drProduct["ProductName"].ToString() + " 精彩视频</span> <img src = '../Inc/Image/shuidi.png' /> " +
                                                "</div>" +
                                                "  <div class='box-img-div m-video' data-src='" + filepath + "'>" +
                                                " <div class='box-play'>" +
                                                " <img src = '../Inc/Image/play.jpg' />" +
                                                "</div>" +
                                                " <img class='box-img' src='" + coverpic + "' />" +
                                                " </div>" +
                                                " <div class='btnPadding'><a href='../caseLibrary/caseVideo.html'  > <img class='btnMore' src='../Inc/Image/btnguankan.png'/></a></div>" +
                                                "  </div>";
            }

            //  产品照片集
            DataTable dtProductPictList = product.GetProductPict(drProduct["ProductID"].ToString());
            // The picture block appears only when the product has more than four pictures. With
            // four or fewer, slot 10 stays null and no gallery is rendered.
            if (dtProductPictList != null)
            {
                if (dtProductPictList.Rows.Count > 4)
                {
                    strContentArr[10] = "<div class='picListHeight'>" +
                                                    "<div class='shipinTitle'><img src = '../Inc/Image/shuidi.png' /><span> 活动图片集 </span> <img src='../Inc/Image/shuidi.png'/></div>" +
                                                    "<div id = 'picList'> ";
                    // At most five images are written. Index 0 gets class imgOne, indices 1 to 4
                    // get imgTwo, and the loop breaks at i == 4. Since the count is above four,
                    // the break always runs. For example, with 8 pictures, rows 0 to 4 are shown
                    // and rows 5 to 7 are left out.
                    for (int i = 0; i < dtProductPictList.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            strContentArr[10] += "<img class='imgOne' src='" + uh.GetImagePath(dtProductPictList.Rows[i]["ImageUrl"].ToString()) + "' />";
                        }
                        else
                        {
                            strContentArr[10] += "<img class='imgTwo' src='" + uh.GetImagePath(dtProductPictList.Rows[i]["ImageUrl"].ToString()) + "' />";
                        }
                        if (i == 4)
                        {
                            break;
                        }
                    }

                    // Closes the picList div and the outer picListHeight div opened above, then
                    // adds the link button.
                    strContentArr[10] += "</div>" +
                                            "<div style = 'clear:both;'></div >" +
                                            "<div  class='btnPadding'> <a href='../caseLibrary/casePhotoPict.html'  > <img class='btnMore' src='../Inc/Image/btnchakan.png'/></a></div>" +
                                        "</div>";
                }

            }

            //  12 网站头部
            string strBaseUrl = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Head and footer are read again for every product, so a run over N products reads
            // each file N times.
            strContentArr[11] = uh.ReadTxtContent(strBaseUrl + "WebTemplate/Head.html");
            // 13 网站尾部
            strContentArr[12] = uh.ReadTxtContent(strBaseUrl + "WebTemplate/Footer.html");

            // 14 banner图
            DataRow[] drbanner = dtFileList.Select("Flag=5");
            // Only the first Flag 5 file is used as the banner; with none, a fixed default image
            // from the Inc folder is used.
            if (drbanner.Length > 0)
            {
                strContentArr[13] = "<img src='" + uh.GetImagePath(drbanner[0]["ImageUrl"].ToString()) + "' style='width:100%;' />";
            }
            else
            {
                strContentArr[13] = "<img src='../Inc/Image/productInfo.png' style='width:100%;' /> ";
            }

            //3  替换文件  生成文件 并保存
            objGenerationHtml.FileName = "product" + drProduct["AutoNum"].ToString() + ".html";
            // FileName is set just before StartConvert, and the comparison below reads that same
            // property. The result is product{AutoNum}.html, which matches the list page's link.
            string strTempFileName = objGenerationHtml.StartConvert(strParaArr, strContentArr);
            // Nothing is logged here; logging is left to WebGenerate_ProductDetail, which reports
            // the first failure.
            if (strTempFileName == objGenerationHtml.FileName)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region  手机端产品
        /// <summary>
        /// 生成 WAP 端 产品列表
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WapGenerate_ProductList(string strAddUser)
        {
            string strTempFileName = "";
            int Num = 7;
            // Same seven-slot list page as WebGenerate_ProductList, with the same HtmlFilePath and
            // FileName, but CurrentPath is 0 and the template, head and footer come from
            // WapTemplate.
            Common.GenerationHtml objGenerationHtml = new Common.GenerationHtml(Num);


            //替换参数组
            string[] strParaArr = new string[Num];
            //替换内容组
            string[] strContentArr = new string[Num];

            //生成文件存放的路径
            objGenerationHtml.HtmlFilePath = "/product/";

            //生成文件模板路径
            objGenerationHtml.TemplateFilePath = "~/WapTemplate/product.html";

            //当前路径( 0 为Wap路径 1为Web路径)
            objGenerationHtml.CurrentPath = 0;

            //生成的文件名称
            objGenerationHtml.FileName = "product.html";


            //  1 标题
            strParaArr[0] = "$title$";
            //  2 关键字
            strParaArr[1] = "$keywords$";
            //  3 描述
            strParaArr[2] = "$description$";

            //  4 头部信息
            strParaArr[3] = "$head$";
            //  5 尾部信息
            strParaArr[4] = "$footer$";


            //  6 产品列表
            strParaArr[5] = "$teamlist$";
            // As in the Web list, index 6 is never given content and stays null.
            strParaArr[6] = "$teampage$";




            //1.1  获取页面内容
            DataTable dt = wtk.GetWebHtmlKeyList(" TableName='Product' and IsList = 'True'");
            // Uses the same list-level row as the Web list, so both sites share one title, keyword
            // and description set. dt is not checked for null here either.
            if (dt.Rows.Count > 0)
            {
                //  标题 
                strContentArr[0] = dt.Rows[0]["HtmlTitle"].ToString();
                //  关键字
                strContentArr[1] = dt.Rows[0]["HtmlKey"].ToString();
                //  描述
                strContentArr[2] = dt.Rows[0]["HtmlDesc"].ToString();
            }

            //2  替换公共内容
            //  头部内容
            string strBaseUrl = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The Wap head and footer come from the WapTemplate folder under the application base
            // directory.
            strContentArr[3] = uh.ReadTxtContent(strBaseUrl + "WapTemplate/Head.html");
            //尾部内容
            strContentArr[4] = uh.ReadTxtContent(strBaseUrl + "WapTemplate/Footer.html");


            //产品列表
            DataTable dtProductType = product.GetProductType("");
            // Each product type yields one block, starting from a null slot 5 that concatenation
            // treats as empty.
            for (int i = 0; i < dtProductType.Rows.Count; i++)
            {
                string ProductType = dtProductType.Rows[i]["DictName"].ToString();
                string ProductTypeID = dtProductType.Rows[i]["DictID"].ToString();
                // Single quotes are doubled before the ID goes into the filter literal.
                DataTable dtProductList = product.GetProductList("ProductType='" + ProductTypeID.Replace("'", "''") + "'");

                strContentArr[5] = strContentArr[5] + " <div class='list'><ul><div class='tag1'><em></em><span>" + ProductType + "</span></div>";
                if (dtProductList != null)
                {
                    for (int j = 0; j < dtProductList.Rows.Count; j++)
                    {
                        // Links use product{AutoNum}.html, matching the name
                        // WapGenerate_ProductContent writes.
                        strContentArr[5] = strContentArr[5] +
                            " <li><a href = 'product" + dtProductList.Rows[j]["AutoNum"] + ".html' ><img src = '" + uh.GetImagePath(dtProductList.Rows[j]["ImageUrl"].ToString()) + "' class='img' />" +
                            " <div class='list-title'>" + dtProductList.Rows[j]["ProductName"] + "</div>  <div class='list-subTitle'>" + dtProductList.Rows[j]["SubName"] + "</div>" +
                            " <div class='more3'>了解更多 <img src = '../Inc/Image/more.png' /></div></a></li>";
                    }
                }
                // Closes this type's list block, whether or not any products were found.
                strContentArr[5] = strContentArr[5] + " </ul> </div > ";
            }


            //3  替换文件  生成文件 并保存
            strTempFileName = objGenerationHtml.StartConvert(strParaArr, strContentArr);
            // Success means StartConvert returned exactly the FileName set above; either outcome
            // is logged against strAddUser.
            if (strTempFileName == objGenerationHtml.FileName)
            {
                lh.SaveLog("生成手机端产品列表", "生成手机端产品列表成功", "", strAddUser);
                return true;
            }
            else
            {
                lh.SaveLog("生成手机端产品列表", "生成手机端产品列表失败", "", strAddUser);
                return false;
            }
        }

        /// <summary>
        /// 生成 wap 端 产品详情页   
        /// </summary>
        /// <param name="strAddUser"></param>
        /// <returns></returns>
        public bool WapGenerate_ProductDetail(string strAddUser)
        {
            // Products are fetched with an empty filter, and each row goes to the Wap content
            // builder.
            DataTable dtProduct = product.GetProductList("");
            for (int i = 0; i < dtProduct.Rows.Count; i++)
            {
                // Stops at the first failed page, logs the failure and returns false; later
                // products are skipped.
                if (!WapGenerate_ProductContent(dtProduct.Rows[i]))
                {
                    lh.SaveLog("生成手机端产品详情页", "生成手机端产品详情页失败", "", strAddUser);
                    return false;
                }
            }

            // Success is logged once, after every product page has been produced.
            lh.SaveLog("生成手机端产品详情页", "生成手机端产品详情页成功", "", strAddUser);
            return true;
        }

        //创建产品详情内容
        public bool WapGenerate_ProductContent(DataRow drProduct)
        {
            // Fourteen slots in the same order as the Web detail page; only the template, head and
            // footer folders and CurrentPath 0 differ.
            int Num = 14;
            Common.GenerationHtml objGenerationHtml = new Common.GenerationHtml(Num);


            //替换参数组
            string[] strParaArr = new string[Num];
            //替换内容组
            string[] strContentArr = new string[Num];

            //生成文件存放的路径
            objGenerationHtml.HtmlFilePath = "/product/";

            //生成文件模板路径
            objGenerationHtml.TemplateFilePath = "~/WapTemplate/productInfo.html";

            //当前路径( 0 为Wap路径 1为Web路径)
            objGenerationHtml.CurrentPath = 0;


            //  1 标题
            strParaArr[0] = "$title$";
            //  2 关键词
            strParaArr[1] = "$keywords$";
            //  3 描述
            strParaArr[2] = "$description$";
            //  4 产品名称
            strParaArr[3] = "$productname$";
            //  5 副标题
            strParaArr[4] = "$subname$";
            //  6 讲师名称
            strParaArr[5] = "$lectorname$";
            //  7 讲师头像
            strParaArr[6] = "$lectorphoto$";
            //  8 核心内容
            strParaArr[7] = "$corecontent$";
            //  9 产品价值
            strParaArr[8] = "$valuepoint$";
            // 10 产品媒体信息（视频、产品图片）
            strParaArr[9] = "$mediainfo$";
            // 11 产品图片集
            strParaArr[10] = "$piclist$";
            //  12 网站头部
            strParaArr[11] = "$head$";
            // 13 网站尾部
            strParaArr[12] = "$footer$";
            // 14 banner图
            strParaArr[13] = "$banner$";


            //1.1  获取页面内容替代
            DataTable dtKey = wtk.GetWebHtmlKeyList("SourceID ='" + drProduct["ProductID"].ToString().Replace("'", "''") + "'");
            // SEO text is keyed by ProductID as SourceID. A null or empty result leaves slots 0 to
            // 2 null.
            if (dtKey != null && dtKey.Rows.Count > 0)
            {
                //  标题 
                strContentArr[0] = dtKey.Rows[0]["HtmlTitle"].ToString();
                //  关键字
                strContentArr[1] = dtKey.Rows[0]["HtmlKey"].ToString();
                //  描述
                strContentArr[2] = dtKey.Rows[0]["HtmlDesc"].ToString();

            }


            //  2 产品名称
            strContentArr[3] = drProduct["ProductName"].ToString();
            //  3 副标题
            strContentArr[4] = drProduct["SubName"].ToString();
            //  4 讲师名称
            strContentArr[5] = drProduct["LectorName"].ToString();
            //  5 讲师头像
            strContentArr[6] = uh.GetImagePath(drProduct["LectorPhoto"].ToString());
            //  6 核心内容
            if (!string.IsNullOrEmpty(drProduct["CoreContentID"].ToString().Trim()))
            {
                // Editor content is loaded only for IDs that are not blank after Trim. Blank IDs
                // leave slots 7 and 8 null.
                strContentArr[7] = cm.GetUEditorContentByID(drProduct["CoreContentID"].ToString());
            }
            //  7 产品价值
            if (!string.IsNullOrEmpty(drProduct["ValuePointID"].ToString().Trim()))
            {
                strContentArr[8] = cm.GetUEditorContentByID(drProduct["ValuePointID"].ToString());
            }

            // The file list supplies the video (Flag 2), its cover (Flag 4) and the banner (Flag
            // 5).
            DataTable dtFileList = cm.GetFileList(drProduct["ProductID"].ToString(), "");

            DataRow[] drTempVideo = dtFileList.Select("Flag=2");
            DataRow[] drAfter = dtFileList.Select("Flag=4");

            //  产品视频
            if (drTempVideo.Length > 0 && drAfter.Length > 0)
            {
                // The video block needs both a Flag 2 and a Flag 4 row and uses only the first of
                // each; otherwise slot 9 stays null.
                string filepath = uh.GetImagePath(drTempVideo[0]["ImageUrl"].ToString());
                string coverpic = uh.GetImagePath(drAfter[0]["ImageUrl"].ToString());
                strContentArr[9] = "<div class='shipinHeight'>" +
                                                "<div class='shipinTitle'><img src = '../Inc/Image/shuidi.png' /><span>" + drProduct["ProductName"].ToString() + " 精彩视频</span> <img src = '../Inc/Image/shuidi.png' /> " +
                                                "</div>" +
                                                "  <div class='box-img-div m-video' data-src='" + filepath + "'>" +
                                                " <div class='box-play'>" +
                                                " <img src = '../Inc/Image/play.jpg' />" +
                                                "</div>" +
                                                " <img class='box-img' src='" + coverpic + "' />" +
                                                " </div>" +
                                                " <div class='btnPadding'><a href='../caseLibrary/caseVideo.html'  > <img class='btnMore' src='../Inc/Image/btnguankan.png'/></a></div>" +
                                                "  </div>";
            }

            //  产品照片集
            DataTable dtProductPictList = product.GetProductPict(drProduct["ProductID"].ToString());
            // The gallery is built only when there are more than four pictures.
            if (dtProductPictList != null)
            {
                if (dtProductPictList.Rows.Count > 4)
                {
                    strContentArr[10] = "<div class='picListHeight'>" +
                                                    "<div class='shipinTitle'><img src = '../Inc/Image/shuidi.png' /><span> 活动图片集 </span> <img src='../Inc/Image/shuidi.png'/></div>" +
                                                    "<div id = 'picList'> ";
                    // Emits rows 0 to 4 only: the first uses imgOne and the next four use imgTwo,
                    // and the break at i == 4 always runs because the count is above four.
                    for (int i = 0; i < dtProductPictList.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            strContentArr[10] += "<img class='imgOne' src='" + uh.GetImagePath(dtProductPictList.Rows[i]["ImageUrl"].ToString()) + "' />";
                        }
                        else
                        {
                            strContentArr[10] += "<img class='imgTwo' src='" + uh.GetImagePath(dtProductPictList.Rows[i]["ImageUrl"].ToString()) + "' />";
                        }
                        if (i == 4)
                        {
                            break;
                        }
                    }

                    // Closes both gallery divs opened above.
                    strContentArr[10] += "</div>" +
                                            "<div style = 'clear:both;'></div >" +
                                            "<div  class='btnPadding'> <a href='../caseLibrary/casePhotoPict.html'  > <img class='btnMore' src='../Inc/Image/btnchakan.png'/></a></div>" +
                                        "</div>";
                }

            }

            //  12 网站头部
            string strBaseUrl = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // The Wap head and footer are re-read for every product.
            strContentArr[11] = uh.ReadTxtContent(strBaseUrl + "WapTemplate/Head.html");
            // 13 网站尾部
            strContentArr[12] = uh.ReadTxtContent(strBaseUrl + "WapTemplate/Footer.html");

            // 14 banner图
            DataRow[] drbanner = dtFileList.Select("Flag=5");
            // Falls back to the default banner image when there is no Flag 5 file.
            if (drbanner.Length > 0)
            {
                strContentArr[13] = "<img src='" + uh.GetImagePath(drbanner[0]["ImageUrl"].ToString()) + "' style='width:100%;' />";
            }
            else
            {
                strContentArr[13] = "<img src='../Inc/Image/productInfo.png' style='width:100%;' /> ";
            }

            //3  替换文件  生成文件 并保存
            objGenerationHtml.FileName = "product" + drProduct["AutoNum"].ToString() + ".html";
            // The output name product{AutoNum}.html is set just before conversion, and success is
            // judged by comparing StartConvert's return against it. No log is written here.
            string strTempFileName = objGenerationHtml.StartConvert(strParaArr, strContentArr);
            if (strTempFileName == objGenerationHtml.FileName)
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
