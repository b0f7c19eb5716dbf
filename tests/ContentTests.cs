/*
 * Tests for the content controllers, which mostly keep the default ID and Title names and run
 * through Crud.Cycle. They also check detail fields, list conditions against deleted rows and
 * error messages. The Commons endpoints are checked for returning rich text and HTML description
 * text and for swapping sort numbers.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// 内容类接口：书籍、活动、总裁风采、总裁寄语、企业简介、新闻、荣誉、发展历程、视频，及通用接口
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Builds a Crud for controllers that need only a summary and a date beyond the defaults.
        /// </summary>
        static Crud Dated(string controller) => new Crud(controller) { Fields = { ["Summary"] = "摘要", ["Date"] = "2020-05-06" } };

        [Fact]
        public void Book()
        {
            var c = new Crud("Book") { Name = "BookName", Fields = { ["Summary"] = "s", ["Date"] = "2021-01-01", ["Price"] = "12.5", ["SalePrice"] = "9.9", ["Remark"] = "r" } };
            string id = c.Cycle();
            // Price posted as the string "12.5" comes back as a number.
            Assert.Equal(12.5m, (decimal)c.Detail(id)["data"]["Price"]);
        }

        [Fact]
        public void Activity()
        {
            var c = Dated("Activity");
            c.Cycle();
            // 条件里的 or 不越过删除标记
            string kept = Api.Unique("A"), gone = Api.Unique("B");
            c.Edit("", kept);
            c.Edit("", gone);
            c.Delete((string)c.Row(gone)["ID"]);
            // Single fails if the deleted row comes back or the kept one is missing.
            Assert.Equal(kept, (string)c.List("Title='" + kept + "' or Title='" + gone + "'").Single()["Title"]);
        }

        [Fact] public void CeoMessage() => Dated("CeoMessage").Cycle();
        [Fact] public void Summary() => Dated("Summary").Cycle();
        [Fact] public void Honor() => Dated("Honor").Cycle();
        [Fact] public void DevelopHistory() => Dated("DevelopHistory").Cycle();
        [Fact] public void Video() => new Crud("Video") { Fields = { ["Summary"] = "v" } }.Cycle();

        [Fact]
        public void CeoFeature()
        {
            var c = Dated("CeoFeature");
            c.Fields["SubTitle"] = "副标题";
            string id = c.Cycle();
            Assert.Equal("副标题", (string)c.Detail(id)["data"]["SubTitle"]);
        }

        [Fact]
        public void News()
        {
            var c = new Crud("News") { Fields = { ["Summary"] = "n", ["Author"] = "作者", ["PublishDate"] = "2022-02-02" } };
            string id = c.Cycle();
            Assert.Equal("作者", (string)c.Detail(id)["data"]["Author"]);
        }

        [Fact]
        public void ErrorPaths()
        {
            var c = Dated("News");
            JsonNode r = Api.Post("News/GetNewsList", new { UserID = Api.EmptyID, Condition = "" });
            Assert.Equal("用户异常，请重新登录!", (string)r["msg"]);
            Assert.Equal("用户异常，请重新登录!", (string)Api.Post("News/DeleteNews", new { ID = Api.EmptyID, UserID = Api.EmptyID })["msg"]);
            Assert.Equal("系统异常，请联系管理员!", (string)c.Edit("not-a-guid", "x")["msg"]);
            // A non-GUID key gives the system-error message, whereas a well-formed unknown ID
            // gives no data.
            Assert.Equal("系统异常，请联系管理员!", (string)new Crud("Video").Detail("not-a-guid")["msg"]);
        }

        [Fact]
        public void CommonsGiveBackWhatAnEditStored()
        {
            var c = Dated("Activity");
            string name = Api.Unique("C");
            c.Edit("", name);
            string id = (string)c.Row(name)["ID"];
            // Edit stores <p>name</p> as rich text whose SourceID is the row ID. It is read back
            // by source and by the RichText row's own ID. GetHtmlKey returns an array whose first
            // HtmlDesc is D plus the name.
            Assert.Equal("<p>" + name + "</p>", (string)Api.Post("Commons/GetUEditorContent", new { SourceID = id }));
            string richID = (string)Api.Sql("select ID from RichText where SourceID='" + id + "'");
            Assert.Equal("<p>" + name + "</p>", (string)Api.Post("Commons/GetUEditorContentByID", new { ID = richID }));
            Assert.Equal("D" + name, (string)Api.Post("Commons/GetHtmlKey", new { SourceID = id })[0]["HtmlDesc"]);
        }

        [Fact]
        public void SetOrderExchangesTwoRows()
        {
            var c = Dated("Honor");
            string a = Api.Unique("O"), b = Api.Unique("O");
            c.Edit("", a);
            c.Edit("", b);
            JsonNode ra = c.Row(a), rb = c.Row(b);
            int sa = (int)ra["SortNo"], sb = (int)rb["SortNo"];
            // Given a's SortNo and direction asc, SetOrder swaps sort numbers with b, the
            // neighbouring row under the Where filter; e.g. sa 5 and sb 6 become 6 and 5.
            JsonNode r = Api.Post("Commons/SetOrder", new { TableName = "Honor", ColName = "SortNo", KeyID = "ID", KeyIDValue = (string)ra["ID"], Order = sa.ToString(), Direction = "asc", Where = "DelFlag=0" });
            Assert.Equal("Y", (string)r["msg"]);
            Assert.Equal(sb, (int)c.Row(a)["SortNo"]);
            Assert.Equal(sa, (int)c.Row(b)["SortNo"]);
            r = Api.Post("Commons/SetOrder", new { TableName = "NoSuchTable", ColName = "SortNo", KeyID = "ID", KeyIDValue = (string)ra["ID"], Order = sa.ToString(), Direction = "asc", Where = "DelFlag=0" });
            // For an unknown table the message ends with a full-width exclamation mark, unlike the
            // half-width one elsewhere.
            Assert.Equal("系统异常，请联系管理员！", (string)r["msg"]);
        }
    }
}
