/*
 * Drives one controller's endpoints by naming convention: Edit, Get…List, Get…Detail and Delete,
 * each followed by the entity name under the controller path. Edit builds the whole body from
 * Fields plus the name, rich text, HTML title, key and description texts and the files. Row finds
 * a record by exact name through List. Cycle uses all of these in order and asserts every reply.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// 一个控制器的完整流程：新增两条、列表、详细（含html、file）、编辑、删除一条、再列表
    /// </summary>
    public class Crud
    {
        /// <summary>
        /// Key names the ID in edit bodies and list rows; DetailKey and DeleteKey name the ID
        /// parameter of those calls; Name is the name field.
        /// </summary>
        public string Controller, Entity, Key = "ID", Name = "Title", DetailKey = "ID", DeleteKey = "ID";
        public Dictionary<string, object> Fields = new Dictionary<string, object>();

        public Crud(string controller, string entity = null) { Controller = controller; Entity = entity ?? controller; }

        public static object[] Files(params string[] savedNames) =>
            savedNames.Select((n, i) => (object)new[] { i == 0 ? "1" : "2", "图" + i, "f" + i + ".jpg", n, "/Upload/" + n }).ToArray();

        public JsonNode Edit(string id, string name, params string[] files)
        {
            // Fields are copied first, so these fixed keys override any same-named field; an empty
            // id creates a record.
            var body = new Dictionary<string, object>(Fields)
            {
                [Key] = id, [Name] = name, ["UserID"] = Api.AdminID, ["Contents"] = "<p>" + name + "</p>", ["Content"] = "<p>" + name + "</p>",
                ["HtmlTitle"] = "T" + name, ["HtmlKey"] = "K" + name, ["HtmlDesc"] = "D" + name, ["FileList"] = Files(files)
            };
            return Api.Post(Controller + "/Edit" + Entity, body);
        }

        public JsonArray List(string condition = "")
        {
            JsonNode r = Api.Post(Controller + "/Get" + Entity + "List", new { UserID = Api.AdminID, Condition = condition, PageIndex = "1" });
            return (string)r["msg"] == "Y" ? r["data"].AsArray() : new JsonArray();
        }

        /// <summary>
        /// The exact-name filter picks the matching row from the list, or returns null when none
        /// matches.
        /// </summary>
        public JsonNode Row(string name) => List(Name + "='" + name + "'").FirstOrDefault(x => (string)x[Name] == name);

        public JsonNode Detail(string id) => Api.Post(Controller + "/Get" + Entity + "Detail", new Dictionary<string, object> { [DetailKey] = id, ["UserID"] = Api.AdminID });

        /// <summary>详细的 data：对象，或只有一行的数组（分公司、产品）</summary>
        public static JsonNode Data(JsonNode detail) => detail["data"] is JsonArray rows ? rows[0] : detail["data"];

        public JsonNode Delete(string id) => Api.Post(Controller + "/Delete" + Entity, new Dictionary<string, object> { [DeleteKey] = id, ["UserID"] = Api.AdminID });

        /// <summary>
        /// 走完整流程，返回留下的那条的ID
        /// </summary>
        public string Cycle()
        {
            string a = Api.Unique("A"), b = Api.Unique("B");
            Assert.Equal("Y", (string)Edit("", a, "a.jpg")["msg"]);
            Assert.Equal("Y", (string)Edit("", b)["msg"]);
            // IDs are read back from the list by the unique names.
            string idA = (string)Row(a)[Key], idB = (string)Row(b)[Key];

            JsonNode d = Detail(idA);
            Assert.Equal("Y", (string)d["msg"]);
            Assert.Equal(a, (string)Data(d)[Name]);
            Assert.Equal("T" + a, (string)d["html"][0]["HtmlTitle"]);
            Assert.Equal("a.jpg", (string)d["file"][0]["ImageUrl"]);

            Assert.Equal("Y", (string)Edit(idA, a + "2", "c.jpg", "d.jpg")["msg"]);
            d = Detail(idA);
            Assert.Equal(a + "2", (string)Data(d)[Name]);
            Assert.Equal("K" + a + "2", (string)d["html"][0]["HtmlKey"]);
            // Editing with two files leaves exactly c.jpg and d.jpg in place of a.jpg, compared
            // after sorting.
            Assert.Equal(new[] { "c.jpg", "d.jpg" }, d["file"].AsArray().Select(f => (string)f["ImageUrl"]).OrderBy(x => x));

            Assert.Equal("Y", (string)Delete(idB)["msg"]);
            Assert.NotNull(Row(a + "2"));
            Assert.Null(Row(b));
            Assert.Equal("没有找到数据!", (string)Detail(idB)["msg"]);
            return idA;
        }
    }
}
