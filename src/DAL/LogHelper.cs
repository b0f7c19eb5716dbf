/*
 * Writes operation and error records to database tables through DbSql. When the insert fails, it
 * writes to a text file in the application base directory instead, so database errors never reach
 * the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace PelviVio.DAL
{
    /// <summary>
    /// 日志：操作日志、错误日志写入数据库，其他写入站点目录的日志文件
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// Each LogHelper builds its own DbSql, so the connection string is read per instance.
        /// </summary>
        private DbSql db = new DbSql();

        /// <summary>
        /// 保存操作日志
        /// </summary>
        public void SaveLog(string strTitle, string strAction, string strDetail, string strUserID)
        {
            // SqlParameter objects work here because DbSql.BuildCommand converts any
            // IDataParameter; null strings are stored as NULL.
            SaveRow("insert into SysLog(Title,Action,Detail,UserID,AddTime) values(@Title,@Action,@Detail,@UserID,GETDATE())",
                new SqlParameter("@Title", strTitle), new SqlParameter("@Action", strAction),
                new SqlParameter("@Detail", strDetail), new SqlParameter("@UserID", strUserID));
        }

        /// <summary>
        /// 保存错误日志
        /// </summary>
        public void SaveErr(string strTitle, string strDetail, string strError)
        {
            SaveRow("insert into SysErrLog(Title,Detail,Error,AddTime) values(@Title,@Detail,@Error,GETDATE())",
                new SqlParameter("@Title", strTitle), new SqlParameter("@Detail", strDetail),
                new SqlParameter("@Error", strError));
        }

        /// <summary>
        /// 写入日志文件
        /// </summary>
        public void SaveFile(string strText)
        {
            // Each entry is one line prefixed with local time in yyyy-MM-dd HH:mm:ss format; file
            // errors are not caught here.
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt"),
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + strText + Environment.NewLine);
        }

        /// <summary>
        /// 日志写库失败时改写日志文件，不影响业务结果
        /// </summary>
        private void SaveRow(string strSql, params IDataParameter[] parameters)
        {
            try
            {
                db.ExecuteSql(strSql, parameters);
            }
            catch (Exception ex)
            {
                SaveFile(ex.ToString());
            }
        }
    }
}
