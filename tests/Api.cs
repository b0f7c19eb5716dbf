/*
 * Shared helpers for all test classes: one static HttpClient sends JSON posts and gets under the
 * api/ prefix, Read checks the status and parses the reply, and Sql runs one statement directly
 * against the site's MySQL database. Tests call them synchronously through .Result.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using MySqlConnector;
using Xunit;

// 测试逐个调用已启动的站点（scripts/test.sh 启动），不并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelviVio.Tests
{
    /// <summary>
    /// 经 HTTP 调用站点 http://127.0.0.1:8087 的接口
    /// </summary>
    public static class Api
    {
        public static readonly HttpClient Http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8087/") };
        public const string AdminID = "6F9619FF-8B86-D011-B42D-00C04FC964FF";
        public const string EmptyID = "00000000-0000-0000-0000-000000000000";
        /// <summary>
        /// Climbs four folders from the test binaries to src, where tests read generated pages,
        /// uploads and templates directly.
        /// </summary>
        public static readonly string SiteRoot = System.IO.Path.GetFullPath(System.IO.Path.Combine(AppContext.BaseDirectory, "../../../../src"));

        /// <summary>
        /// POST JSON；动作返回的字符串若是JSON则再解析一次
        /// </summary>
        public static JsonNode Post(string path, object body)
        {
            var content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            return Read(Http.PostAsync("api/" + path, content).Result);
        }

        public static JsonNode Get(string pathAndQuery) => Read(Http.GetAsync("api/" + pathAndQuery).Result);

        static JsonNode Read(HttpResponseMessage response)
        {
            string text = response.Content.ReadAsStringAsync().Result;
            // A non-success status fails the calling test, with the body as the message.
            Assert.True(response.IsSuccessStatusCode, text);
            JsonNode node = JsonNode.Parse(text);
            // An action returning a string gives a quoted JSON string; if it holds JSON, such as
            // {"msg":"Y"}, it is parsed again, while text like <p>x</p> fails to parse and the
            // string node is returned.
            if (node is JsonValue v && v.TryGetValue(out string s))
            {
                try { return JsonNode.Parse(s); } catch (JsonException) { return node; }
            }
            return node;
        }

        /// <summary>
        /// 直接执行SQL（准备接口不提供的数据，如过期用户）
        /// </summary>
        public static object Sql(string sql)
        {
            using var conn = new MySqlConnection("Server=127.0.0.1;Port=3407;Database=PelviVio;User ID=root;GuidFormat=None");
            conn.Open();
            return new MySqlCommand(sql, conn).ExecuteScalar();
        }

        /// <summary>
        /// Appends 8 hex digits of a new GUID, e.g. "A" plus 8 characters, so Row can find a record
        /// by its name.
        /// </summary>
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
