/*
 * Saves multipart uploads under the site's Upload folder, each under a fresh GUID-based name that
 * keeps the original extension. The framework first streams each part to a temporary file, and the
 * loop then renames it. The caller gets back the stored name and the original name,
 * comma-separated, for later lookups. Any failure is written to the log before the exception is
 * rethrown.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.Hosting;
using PelviVio.DAL;

namespace PelviVio.Controllers
{
    public class UploadFileController : ApiController
    {
        /// <summary>
        /// Writes exception text to the log file from the catch block.
        /// </summary>
        LogHelper lh = new LogHelper();
        /// <summary>
        /// 文件上传
        /// 返回 上传后的文件名称与原文件名称，不含路径
        /// </summary>
        [HttpPost]
        public async Task<string> UploadFile() {
            try
            {
                // One GUID per request, so every file in the same request gets the same base name.
                string strID = System.Guid.NewGuid().ToString();
                string newFilename = "";
                //指定上传文件目录
                string root = HostingEnvironment.MapPath("/Upload");
                var provider = new MultipartFormDataStreamProvider(root);
                // This must finish before FileData is read, because the parts are written to disk
                // here under temporary names.
                await Request.Content.ReadAsMultipartAsync(provider);
                string filename = "";
                foreach (var file in provider.FileData)
                {
                    // The client's file name usually arrives in quotes, which are trimmed off
                    // here.
                    filename = file.Headers.ContentDisposition.FileName.Trim('\"');
                    int dotIndex = filename.LastIndexOf('.');
                    // Only the last dot counts, so "scan.v2.png" gives ".png", and a name with no
                    // dot gives an empty extension.
                    string fileExt = dotIndex >= 0 ? filename.Substring(dotIndex) : "";
                    var fileinfo = new FileInfo(file.LocalFileName);

                    //新的文件名
                    newFilename = strID + fileExt;
                    //存放文件夹目录
                    var saveUrl = Path.Combine(root, newFilename);
                    fileinfo.MoveTo(saveUrl);
                }
                // With several files this reports only the last one, and with none it returns just
                // ",".
                return newFilename + "," + filename;
            }
            catch(Exception ex)
            {
                lh.SaveFile(ex.ToString());
                // The error is rethrown after logging, so the client still sees the request fail.
                throw ex;
            }
        }
    }
}
