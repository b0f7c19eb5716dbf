/*
 * Tests for static page generation. Each test saves records through Crud, calls GenerateHtml for
 * one page type, and then reads the output for both the Web and Wap sides from disk. The checks
 * look for saved names, upload paths and links. Store saves a record and returns its key; Dict
 * saves a dictionary entry of one type and returns its detail row, whose AutoNum names per-record
 * pages such as product<AutoNum>.html. Other tests remove a template or block an output path to
 * get false, or check how long lists split into numbered files.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// 静态页面生成：每个 Type 写出PC端（Web）与手机端（Wap）页面，含已保存的数据
    /// </summary>
    public class GenerateTests
    {
        static void Generate(string type) =>
            Assert.Equal("true", Api.Post("Generate/GenerateHtml", new { UserID = Api.AdminID, Type = type }).ToJsonString());

        /// <summary>两端的同名页面都含有 texts</summary>
        static void PagesContain(string file, params string[] texts)
        {
            foreach (string side in new[] { "Web", "Wap" })
            {
                // 案例库页面的文字经 HtmlEncode（Mono 把非ASCII字符写成 &#NNNN;）
                string html = System.Net.WebUtility.HtmlDecode(File.ReadAllText(Path.Combine(Api.SiteRoot, "Html", side, file)));
                foreach (string text in texts) Assert.Contains(text, html);
                // No $footer$ placeholder may remain in any generated page.
                Assert.DoesNotContain("$footer$", html);
            }
        }

        static string Store(Crud c, string name, params string[] files)
        {
            Assert.Equal("Y", (string)c.Edit("", name, files)["msg"]);
            return (string)c.Row(name)[c.Key];
        }

        static JsonNode Dict(string typeID, string name, string photo)
        {
            var c = CatalogTests.Dicts();
            c.Fields["DictTypeID"] = typeID;
            // The detail row supplies DictID and AutoNum, which name the category's generated
            // pages.
            return Crud.Data(c.Detail(Store(c, name, photo)));
        }

        [Fact]
        public void Index()
        {
            var products = CatalogTests.Products();
            string productName = Api.Unique("P");
            JsonNode product = Crud.Data(products.Detail(Store(products, productName)));
            var homes = CatalogTests.Homes();
            homes.Fields["ProductID"] = (string)product["ProductID"];
            homes.Fields["Desc"] = "首页描述" + productName;
            Store(homes, "#123456", "home.jpg");
            Generate("Index");
            // The index must link the product by its AutoNum page and show the home item's
            // description and picture and the 活动图片集 name.
            PagesContain("index/index.html", "product" + product["AutoNum"] + ".html", productName, "首页描述" + productName, "/Upload/home.jpg", "活动图片集");
        }

        [Fact]
        public void ProductListAndDetail()
        {
            var lectors = CatalogTests.Lectors();
            string lectorName = Api.Unique("L");
            string lectorID = Store(lectors, lectorName, "lector.jpg");
            var products = CatalogTests.Products();
            products.Fields["LectorID"] = lectorID;
            string name = Api.Unique("P");
            JsonNode product = Crud.Data(products.Detail(Store(products, name, "cover.jpg")));
            Generate("Product");
            PagesContain("product/product.html", name, "product" + product["AutoNum"] + ".html", "/Upload/cover.jpg", "活动图片集");
            Generate("ProductInfo");
            // The lecturer appears as name plus position in full-width brackets, here 教授 from the
            // Lectors defaults, beside both rich texts.
            PagesContain("product/product" + product["AutoNum"] + ".html", name, lectorName + "（教授）", "核心", "价值");
        }

        [Fact]
        public void CaseLibraryVideoAndPhotos()
        {
            var videos = new Crud("Video") { Fields = { ["Summary"] = "v" } };
            string title = Api.Unique("V");
            var body = new System.Collections.Generic.Dictionary<string, object>(videos.Fields)
            {
                ["ID"] = "", ["Title"] = title, ["UserID"] = Api.AdminID, ["Contents"] = "", ["HtmlTitle"] = "", ["HtmlKey"] = "", ["HtmlDesc"] = "",
                ["FileList"] = new object[] { new[] { "4", "封面", "c.jpg", "vcover.jpg", "" }, new[] { "2", "视频", "v.mp4", "movie.mp4", "" } }
            };
            Assert.Equal("Y", (string)Api.Post("Video/EditVideo", body)["msg"]);
            // 列表按 AddTime 倒序（精确到秒）：让其他视频更早，这一条确定在第一页
            Api.Sql("update Video set AddTime = AddTime - interval 1 day where Title <> '" + title + "'");
            Generate("CaseLibraryList");
            PagesContain("caseLibrary/caseLibrary.html", title, "/Upload/vcover.jpg", "/Upload/movie.mp4", "活动图片集");
            Generate("Video");
            PagesContain("caseLibrary/caseVideo.html", title, "/Upload/movie.mp4");
        }

        [Fact]
        public void PhotoCategoriesAndTheirPictures()
        {
            string category = Api.Unique("类");
            JsonNode dict = Dict(CatalogTests.PhotoTypeID, category, "cat.jpg");
            var witnesses = CatalogTests.Witnesses();
            witnesses.Fields["TypeID"] = (string)dict["DictID"];
            witnesses.Fields["Summary"] = "摘要" + category;
            Store(witnesses, Api.Unique("W"), "wit.jpg");
            var activity = CatalogTests.Witnesses();
            activity.Fields["Summary"] = "活动" + category;
            // This testimonial keeps TypeID ActivityPhotosID, so it shows on casePhotoPict.html,
            // while the first shows on the new category's page.
            Store(activity, Api.Unique("W"), "act.jpg");

            Generate("Photo");
            PagesContain("caseLibrary/casePhoto.html", category, "casePhotoInfo" + dict["AutoNum"] + ".html", "/Upload/cat.jpg");
            Generate("PhotoInfo");
            PagesContain("caseLibrary/casePhotoInfo" + dict["AutoNum"] + ".html", category, "摘要" + category, "/Upload/wit.jpg");
            PagesContain("caseLibrary/casePhotoPict.html", "活动图片集", "活动" + category, "/Upload/act.jpg");
        }

        [Fact]
        public void LectorTypesDeptsAndLectors()
        {
            string typeName = Api.Unique("讲师类");
            JsonNode type = Dict(CatalogTests.LectorTypeID, typeName, "type.jpg");
            var lectors = CatalogTests.Lectors();
            lectors.Fields["LectorType"] = (string)type["DictID"];
            string lectorName = Api.Unique("L");
            Store(lectors, lectorName, "face.jpg");
            var depts = CatalogTests.Depts();
            depts.Fields["DeptTel"] = "010-1234";
            string deptName = Api.Unique("D");
            Store(depts, deptName, "leader.jpg");

            Generate("LectorDept");
            PagesContain("lectorDept/lectorDept.html", typeName, "lector" + type["AutoNum"] + ".html", "/Upload/type.jpg");
            Generate("Dept");
            // The branch page lists the new branch with phone and leader picture, and still the
            // head office.
            PagesContain("lectorDept/dept.html", deptName, "010-1234", "/Upload/leader.jpg", "总公司");
            Generate("Lector");
            PagesContain("lectorDept/lector" + type["AutoNum"] + ".html", "<p>" + lectorName + "</p>", "/Upload/face.jpg");
        }

        [Fact]
        public void Honor()
        {
            var honors = new Crud("Honor") { Fields = { ["Summary"] = "s", ["Date"] = "2020-01-01" } };
            string picture = Api.Unique("h") + ".jpg";
            Store(honors, Api.Unique("H"), picture);
            Generate("Honor");
            PagesContain("about/qyry.html", "/Upload/" + picture, "<title>PelviVio</title>");
        }

        [Fact]
        public void AllWritesEveryPage()
        {
            foreach (string side in new[] { "Web", "Wap" })
                if (Directory.Exists(Path.Combine(Api.SiteRoot, "Html", side))) Directory.Delete(Path.Combine(Api.SiteRoot, "Html", side), true);
            Generate("All");
            foreach (string page in new[] { "index/index.html", "product/product.html", "caseLibrary/caseLibrary.html", "caseLibrary/caseVideo.html",
                "caseLibrary/casePhoto.html", "caseLibrary/casePhotoPict.html", "lectorDept/lectorDept.html", "lectorDept/dept.html", "about/qyry.html" })
                PagesContain(page, "PelviVio");
        }

        [Fact]
        public void AllAnswersFalseWhenAnEarlyPageFails()
        {
            string template = Path.Combine(Api.SiteRoot, "WebTemplate", "index.html");
            File.Move(template, template + ".off");
            // With the index template renamed away All must answer false; finally restores it even
            // if the assertion fails.
            try { Assert.Equal("false", Api.Post("Generate/GenerateHtml", new { UserID = Api.AdminID, Type = "All" }).ToJsonString()); }
            finally { File.Move(template + ".off", template); }
        }

        [Fact]
        public void PagedListAnswersFalseWhenAnEarlierPageFails()
        {
            var videos = new Crud("Video") { Fields = { ["Summary"] = "v" } };
            // Brings live videos and photo categories up to 13, then adds 13 testimonials and 11
            // lecturers under new types, so each list spans several files.
            for (int i = System.Convert.ToInt32(Api.Sql("select count(*) from Video where DelFlag=0")); i < 13; i++) Store(videos, Api.Unique("V"));
            var dicts = CatalogTests.Dicts();
            for (int i = System.Convert.ToInt32(Api.Sql("select count(*) from Dict where DelFlag=0 and IsExpire=1 and DictTypeID='" + CatalogTests.PhotoTypeID + "'")); i < 13; i++)
                Store(dicts, Api.Unique("类"));
            JsonNode photoType = Dict(CatalogTests.PhotoTypeID, Api.Unique("类"), "p.jpg");
            var witnesses = CatalogTests.Witnesses();
            witnesses.Fields["TypeID"] = (string)photoType["DictID"];
            for (int i = 0; i < 13; i++) Store(witnesses, Api.Unique("W"));
            JsonNode lectorType = Dict(CatalogTests.LectorTypeID, Api.Unique("分页"), "t.jpg");
            var lectors = CatalogTests.Lectors();
            lectors.Fields["LectorType"] = (string)lectorType["DictID"];
            for (int i = 0; i < 11; i++) Store(lectors, Api.Unique("L"));

            // 第一页的文件位置被同名目录占住，写不进去；最后一页照常写出
            foreach (var (type, file) in new[] { ("Video", "caseLibrary/caseVideo.html"), ("Photo", "caseLibrary/casePhoto.html"),
                ("PhotoInfo", "caseLibrary/casePhotoInfo" + photoType["AutoNum"] + ".html"), ("Lector", "lectorDept/lector" + lectorType["AutoNum"] + ".html") })
            {
                string blocked = Path.Combine(Api.SiteRoot, "Html", "Web", file);
                if (File.Exists(blocked)) File.Delete(blocked);
                Directory.CreateDirectory(blocked);
                // finally removes the blocking directory even if the assertion fails.
                try { Assert.Equal("false", Api.Post("Generate/GenerateHtml", new { UserID = Api.AdminID, Type = type }).ToJsonString()); }
                finally { Directory.Delete(blocked); }
            }
        }

        [Fact]
        public void ListsSplitAcrossSeveralFiles()
        {
            JsonNode type = Dict(CatalogTests.LectorTypeID, Api.Unique("分页"), "t.jpg");
            var lectors = CatalogTests.Lectors();
            lectors.Fields["LectorType"] = (string)type["DictID"];
            for (int i = 0; i < 11; i++) Store(lectors, Api.Unique("L"));
            Generate("Lector");
            string page = "lector" + type["AutoNum"];
            // With AutoNum 7, lector7.html marks 1 active and links 2 and » to lector7_1.html,
            // which links « back and marks 2 active.
            PagesContain("lectorDept/" + page + ".html", "<a class='active' href='" + page + ".html'>1</a>", "href='" + page + "_1.html'>2</a>", "href='" + page + "_1.html'>»</a>");
            PagesContain("lectorDept/" + page + "_1.html", "href='" + page + ".html'>«</a>", "<a class='active' href='" + page + "_1.html'>2</a>");

            var videos = new Crud("Video") { Fields = { ["Summary"] = "v" } };
            int total = System.Convert.ToInt32(Api.Sql("select count(*) from Video where DelFlag=0"));
            for (int i = total; i < 13; i++) Store(videos, Api.Unique("V"));
            // 已删除的视频排在最前，其余 AddTime 各差一分钟：删除的不占位，每个视频只在一页上
            string gone = Store(videos, Api.Unique("V"));
            Assert.Equal("Y", (string)videos.Delete(gone)["msg"]);
            // row_number over AddTime desc, ID numbers every row, ties included; subtracting n
            // minutes keeps the order but makes times distinct, e.g. two rows in one second move
            // back 2 and 3 minutes.
            Api.Sql("update Video set AddTime = now() + interval 1 day where ID = '" + gone + "'; update Video v join (select ID, row_number() over(order by AddTime desc, ID) n from Video) r on v.ID = r.ID set v.AddTime = v.AddTime - interval r.n minute where v.ID <> '" + gone + "'");
            Generate("Video");
            PagesContain("caseLibrary/caseVideo.html", "<a class='active' href='caseVideo.html'>1</a>", "href='caseVideo1.html'>2</a>");
            // Video pages are numbered without an underscore: caseVideo.html, then
            // caseVideo1.html.
            PagesContain("caseLibrary/caseVideo1.html", "href='caseVideo.html'>«</a>", "<a class='active' href='caseVideo1.html'>2</a>");
            var titles = Directory.GetFiles(Path.Combine(Api.SiteRoot, "Html", "Web", "caseLibrary"), "caseVideo*.html")
                .SelectMany(f => Regex.Matches(File.ReadAllText(f), "<div class='item-title'>(.*?)</div>").Select(m => m.Groups[1].Value)).ToList();
            // Collects titles from every caseVideo*.html and asserts none repeats.
            Assert.Equal(titles.Distinct().Count(), titles.Count);
        }
    }
}
