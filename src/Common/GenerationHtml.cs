/*
 * Fills an HTML template by plain text replacement and writes it as a static page in the Web or
 * Wap output folder. Set the properties before calling StartConvert. Errors are logged and
 * returned, not thrown.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace PelviVio.Common
{
    /// <summary>
    /// 根据模板生成静态页面
    /// </summary>
    public class GenerationHtml
    {
        /// <summary>
        /// Number of pairs replaced per call; both arrays need at least this many entries.
        /// </summary>
        private int keyCount;

        /// <summary>
        /// 生成页面的目录，如 "/about/"
        /// </summary>
        public string HtmlFilePath { get; set; }

        /// <summary>
        /// 模板路径，如 "~/WebTemplate/honor.html"
        /// </summary>
        public string TemplateFilePath { get; set; }

        /// <summary>
        /// 当前路径( 0 为Wap路径 1为Web路径)
        /// </summary>
        public int CurrentPath { get; set; }

        /// <summary>
        /// 生成的文件名称
        /// </summary>
        public string FileName { get; set; }

        public GenerationHtml(int count)
        {
            keyCount = count;
        }

        /// <summary>
        /// 用值替换模板中的关键字，写入静态页面；成功返回文件名称，失败返回错误信息
        /// </summary>
        public string StartConvert(string[] strKeys, string[] strValues)
        {
            try
            {
                string strRoot = AppDomain.CurrentDomain.BaseDirectory;
                // Trimming '~' and '/' keeps Path.Combine from treating "~/WebTemplate/honor.html"
                // as a rooted path.
                StringBuilder sb = new StringBuilder(File.ReadAllText(Path.Combine(strRoot, TemplateFilePath.TrimStart('~', '/')), Encoding.UTF8));
                for (int i = 0; i < keyCount; i++)
                {
                    // Null values become empty. A value that contains a later key also gets that
                    // key replaced.
                    sb.Replace(strKeys[i], strValues[i] ?? "");
                }
                // CurrentPath 1 picks WebHtmlPath and any other value picks WapHtmlPath;
                // HtmlFilePath is concatenated, not combined, so it must supply its own
                // separators.
                string strDir = Path.Combine(strRoot, ConfigurationManager.AppSettings[CurrentPath == 1 ? "WebHtmlPath" : "WapHtmlPath"]) + HtmlFilePath;
                Directory.CreateDirectory(strDir);
                File.WriteAllText(Path.Combine(strDir, FileName), sb.ToString(), Encoding.UTF8);
                // Callers can tell success from failure only by comparing the result with
                // FileName.
                return FileName;
            }
            catch (Exception ex)
            {
                new DAL.LogHelper().SaveErr("生成静态页面", TemplateFilePath + " " + HtmlFilePath + FileName, ex.ToString());
                return ex.Message;
            }
        }
    }
}
