/*
 * Tests for login, upload and a sample endpoint. Login is checked for the seeded administrator and
 * refused accounts. Uploads are sent as multipart forms and checked on disk and over HTTP.
 */
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace PelviVio.Tests
{
    /// <summary>
    /// 站点启动、登录、上传
    /// </summary>
    public class StartTests
    {
        static JsonNode Login(string name, string password) =>
            Api.Post("UserLogin/UserLogin", new { LoginName = name, Password = password });

        [Fact]
        public void SeededAdminLogsIn()
        {
            JsonNode r = Login("admin", "admin123");
            Assert.Equal("Y", (string)r["msg"]);
            // UserID must equal AdminID ignoring case, tying the AdminID used by other tests to
            // this account.
            Assert.Equal(Api.AdminID, (string)r["data"]["UserID"], ignoreCase: true);
            Assert.Equal("管理员", (string)r["data"]["Name"]);
        }

        [Fact]
        public void WrongPasswordAndExpiredAccountsAreRefused()
        {
            Assert.Equal("用户名或密码不正确!", (string)Login("admin", "wrong")["msg"]);
            Assert.Equal("用户名或密码不正确!", (string)Login("admin\\", "admin123")["msg"]);
            // Old rows are deleted first so reruns work. The inserts store upper-case MD5 hashes:
            // one account has a past date and flag 0, the other a future date and flag 1. Each
            // gets the wrong-password message.
            Api.Sql("delete from SysUser where LoginName in ('expired1','expired2');" +
                    "insert into SysUser values ('" + System.Guid.NewGuid() + "','过期','expired1',upper(md5('pw')),0,'2000-01-01')," +
                    "('" + System.Guid.NewGuid() + "','停用','expired2',upper(md5('pw')),1,'2099-01-01')");
            Assert.Equal("用户名或密码不正确!", (string)Login("expired1", "pw")["msg"]);
            Assert.Equal("用户名或密码不正确!", (string)Login("expired2", "pw")["msg"]);
        }

        [Fact]
        public void UploadSavesFileUnderNewName()
        {
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "photo.jpg");
            // The reply is a quoted "saved,original" string; quotes are trimmed before splitting,
            // and the saved name keeps the .jpg extension.
            string answer = Api.Http.PostAsync("api/UploadFile/UploadFile", form).Result.Content.ReadAsStringAsync().Result.Trim('"');
            string[] names = answer.Split(',');
            Assert.Equal("photo.jpg", names[1]);
            Assert.EndsWith(".jpg", names[0]);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Api.SiteRoot, "Upload", names[0])));

            // 上传目录只返回文件本身，.aspx 不被执行
            form = new MultipartFormDataContent();
            form.Add(new StringContent("<%-- 注释 --%>note"), "file", "note.aspx");
            string saved = Api.Http.PostAsync("api/UploadFile/UploadFile", form).Result.Content.ReadAsStringAsync().Result.Trim('"').Split(',')[0];
            // Fetching the saved .aspx from Upload returns its text unchanged, comment block
            // included.
            Assert.Equal("<%-- 注释 --%>note", Api.Http.GetStringAsync("Upload/" + saved).Result);
        }

        [Fact]
        public void TestsGetAnswersTwoValues()
        {
            JsonNode r = Api.Get("Tests/Get");
            Assert.Equal("value1", (string)r[0]);
            Assert.Equal("value2", (string)r[1]);
        }
    }
}
