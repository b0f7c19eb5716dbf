/*
 * Tests for the catalog endpoints: products, lecturers, branches, dictionary entries, home items
 * and testimonials. Each factory builds a Crud with the key names and extra fields that its
 * controller's edit expects. Most tests run Crud.Cycle, then check what the saved row produced,
 * such as rich text read back through the Commons endpoints. Other tests link a lecturer and
 * seeded product types to a product and a testimonial, then check listing, paging and the messages
 * for a bad user, ID or condition.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// 产品、讲师、分公司、字典、首页、客户见证
    /// </summary>
    public class CatalogTests
    {
        /// <summary>
        /// Dictionary IDs the database must already hold; the tests expect ActivityPhotosID to be
        /// listed under PhotoTypeID and to be named 活动图片集.
        /// </summary>
        public const string PhotoTypeID = "A46B6731-B1D4-4347-86D7-84F0B7321964", LectorTypeID = "9B9F816B-2294-4370-8E39-D815D237B67C",
            ActivityPhotosID = "3A4FED55-81BA-459D-B7FD-4C49DF63F033";

        public static Crud Lectors() => new Crud("Lector") { Key = "LectorID", Name = "LectorName", DetailKey = "LectorID", DeleteKey = "LectorID",
            Fields = { ["LectorType"] = ActivityPhotosID, ["LectorPosition"] = "教授", ["Overview"] = "o" } };
        public static Crud Products() => new Crud("Product") { Key = "ProductID", Name = "ProductName", DetailKey = "ProductID", DeleteKey = "ProductID",
            Fields = { ["ProductType"] = ActivityPhotosID, ["SubTypeID"] = "", ["LectorID"] = "", ["CoreContent"] = "核心", ["ValuePoint"] = "价值" } };
        public static Crud Depts() => new Crud("Dept") { Key = "DeptID", Name = "DeptName", DetailKey = "DeptID", DeleteKey = "DeptID", Fields = { ["LeaderName"] = "L" } };
        public static Crud Dicts() => new Crud("Dict") { Key = "DictID", Name = "DictName", DetailKey = "DictID", Fields = { ["DictTypeID"] = PhotoTypeID, ["IsExpire"] = "true" } };
        /// <summary>
        /// Home rows use the default key ID and are named by BgColor, so Row looks them up by the
        /// colour string passed as the name.
        /// </summary>
        public static Crud Homes() => new Crud("Home") { Name = "BgColor", Fields = { ["Desc"] = "描述", ["ProductID"] = "" } };
        public static Crud Witnesses() => new Crud("Witness") { Fields = { ["TypeID"] = ActivityPhotosID, ["ProductID"] = "", ["Summary"] = "见证" } };

        [Fact]
        public void Product()
        {
            var c = Products();
            string id = c.Cycle();
            // Product detail data is a one-row array, hence Crud.Data; CoreContent and ValuePoint
            // are stored as separate rich texts whose IDs the detail returns.
            JsonNode p = Crud.Data(c.Detail(id));
            Assert.Equal("核心", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = (string)p["CoreContentID"] }));
            Assert.Equal("价值", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = (string)p["ValuePointID"] }));
        }

        [Fact]
        public void Lector()
        {
            var c = Lectors();
            string id = c.Cycle();
            JsonNode d = c.Detail(id)["data"];
            // Edit sends Contents as <p>name</p>, so the text read back by ContentID is the name
            // wrapped in a paragraph.
            Assert.Equal("<p>" + (string)d["LectorName"] + "</p>", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = (string)d["ContentID"] }));
        }

        [Fact]
        public void Dept()
        {
            var c = Depts();
            string id = c.Cycle();
            JsonNode d = Crud.Data(c.Detail(id));
            Assert.Equal("<p>" + (string)d["DeptName"] + "</p>", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = (string)d["ContentID"] }));
            JsonNode head = Api.Get("Dept/GetDept");
            // The first GetDept row is expected to be the head office 总公司.
            Assert.Equal("总公司", (string)head["data"][0]["DeptName"]);
        }

        [Fact]
        public void Dict()
        {
            var c = Dicts();
            string id = c.Cycle();
            Assert.Equal(1, (int)c.Detail(id)["data"]["IsExpire"]);
            JsonNode types = Api.Post("Dict/GetDictType", new { UserID = Api.AdminID });
            Assert.Contains(types["data"].AsArray(), t => (string)t["TypeID"] == LectorTypeID);
            JsonNode byTable = Api.Post("Dict/GetDictListByTable", new { Condition = "DictTypeID='" + PhotoTypeID + "'" });
            Assert.Contains(byTable.AsArray(), r => (string)r["DictID"] == ActivityPhotosID);
            // After Cycle the kept entry holds c.jpg and d.jpg; Files gives the first of them the
            // original name f0.jpg, which the list reports as FileName.
            Assert.Contains(byTable.AsArray(), r => (string)r["DictID"] == id && (string)r["FileName"] == "f0.jpg");
            Assert.Equal("Y", (string)c.Edit(id, "无效", "x.jpg") ["msg"]);
            // Saving the entry again with IsExpire false makes the following Detail answer no
            // data.
            c.Fields["IsExpire"] = "false";
            c.Edit(id, "无效");
            Assert.Equal("没有找到数据!", (string)c.Detail(id)["msg"]);
        }

        [Fact]
        public void Home()
        {
            var c = Homes();
            string id = c.Cycle();
            JsonNode h = c.Detail(id)["data"];
            Assert.Equal("描述", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = (string)h["DescID"] }));
        }

        [Fact]
        public void Witness() => Witnesses().Cycle();

        [Fact]
        public void ProductLectorsTypesAndPictures()
        {
            var lector = Lectors();
            string lectorName = Api.Unique("L");
            lector.Edit("", lectorName, "l.jpg");
            string lectorID = (string)lector.Row(lectorName)["LectorID"];
            JsonNode lectors = Api.Post("Product/GetLectorList", new { UserID = Api.AdminID });
            Assert.Contains(lectors["data"].AsArray(), l => (string)l["LectorID"] == lectorID && (string)l["LectorPhoto"] == "l.jpg");

            string root = System.Guid.NewGuid().ToString().ToUpper(), sub = System.Guid.NewGuid().ToString().ToUpper();
            // No endpoint creates product types, so a root with EmptyID as parent and one child
            // under it are inserted directly.
            Api.Sql("insert into ProductType(ID,ParentID,TypeName) values ('" + root + "','" + Api.EmptyID + "','根'),('" + sub + "','" + root + "','子')");
            JsonNode subs = Api.Post("Product/GetSubTypeList", new { UserID = Api.AdminID, ParentID = root });
            Assert.Equal(sub, (string)subs["data"].AsArray().Single()["ID"]);

            var product = Products();
            product.Fields["SubTypeID"] = sub;
            product.Fields["LectorID"] = lectorID;
            string productName = Api.Unique("P");
            product.Edit("", productName);
            JsonNode row = product.Row(productName);
            var witness = Witnesses();
            witness.Fields["ProductID"] = (string)row["ProductID"];
            witness.Edit("", Api.Unique("W"), "w.jpg");

            // A lookup by the root type finds the testimonial of a product filed under its child
            // type; a lookup by the child type finds it too.
            JsonNode byPost = Api.Post("Product/GetProductPictByType", new { TypeID = root });
            Assert.Equal("w.jpg", (string)byPost["data"][0]["ImageUrl"]);
            Assert.Equal(productName, (string)byPost["data"][0]["ProductName"]);
            JsonNode byGet = Api.Get("Product/GetProductPictByType?typeID=" + sub);
            Assert.Equal("w.jpg", (string)byGet["data"][0]["ImageUrl"]);

            JsonNode byDict = Api.Get("Witness/GetWitnessListByJosn?dictID=" + ActivityPhotosID);
            Assert.Contains(byDict["data"].AsArray(), w => (string)w["ImageUrl"] == "w.jpg" && (string)w["TypeName"] == "活动图片集");
            // A dictID of a backslash-ending string matches nothing and gets the no-data message
            // rather than an error.
            Assert.Equal("没有找到数据!", (string)Api.Get("Witness/GetWitnessListByJosn?dictID=" + System.Uri.EscapeDataString("a\\"))["msg"]);
        }

        [Fact]
        public void LectorListIsPagedByTypeCondition()
        {
            var c = Lectors();
            string name = Api.Unique("L");
            c.Edit("", name);
            JsonArray rows = c.List("LectorName='" + name + "'");
            // Rows carry a 1-based No column; an unmatched condition yields an empty array because
            // List turns a non-Y msg into one.
            Assert.Equal(1, (int)rows.Single()["No"]);
            Assert.Empty(c.List("LectorName='nobody'"));

            // 每页 PageSize（10）条，第2页只有第11条
            string type = System.Guid.NewGuid().ToString().ToUpper();
            c.Fields["LectorType"] = type;
            for (int i = 0; i < 11; i++) c.Edit("", Api.Unique("L"));
            Assert.Equal(10, c.List("LectorType='" + type + "'").Count);
            JsonNode page2 = Api.Post("Lector/GetLectorList", new { UserID = Api.AdminID, Condition = "LectorType='" + type + "'", PageIndex = "2" });
            // No runs on across pages: the single row on page 2 is numbered 11.
            Assert.Equal(11, (int)page2["data"].AsArray().Single()["No"]);
        }

        [Fact]
        public void ErrorPaths()
        {
            // Each controller must answer a list call from EmptyID with the re-login message, an
            // edit keyed by a non-GUID with the system-error message, and a detail for EmptyID
            // with no data.
            foreach (var c in new[] { Products(), Lectors(), Depts(), Homes(), Witnesses() })
            {
                JsonNode r = Api.Post(c.Controller + "/Get" + c.Entity + "List", new { UserID = Api.EmptyID, Condition = "", PageIndex = "1" });
                Assert.Equal("用户异常，请重新登录!", (string)r["msg"]);
                Assert.Equal("系统异常，请联系管理员!", (string)c.Edit("not-a-guid", "x")["msg"]);
                Assert.Equal("没有找到数据!", (string)c.Detail(Api.EmptyID)["msg"]);
            }
            Assert.Equal("用户异常，请重新登录!", (string)Api.Post("Dict/GetDictList", new { UserID = Api.EmptyID, Condition = "" })["msg"]);
            // A condition on an unknown column fails the query, reported as the system-error
            // message.
            Assert.Equal("系统异常，请联系管理员!", (string)Api.Post("Dict/GetDictList", new { UserID = Api.AdminID, Condition = "NoSuchColumn=1" })["msg"]);
        }
    }
}
