/*
 * Reads rows from the WebHtmlKey table for a caller-built filter, falling back to a default query
 * when the filter matches nothing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;

using PelviVio.Models;
using PelviVio.DAL;

namespace PelviVio.Service
{
    /// <summary>
    /// 网页静态关键字
    /// </summary>
    public class WebHtmlKey
    {
        private DbSql db = new DbSql();
        private LogHelper lh = new LogHelper();

        /// <summary>
        /// 获取网页静态关键字,返回DataTable
        /// </summary>
        public DataTable GetWebHtmlKeyList(string strWhere)
        {
            DataTable _dt = null;
            // With no filter, the query asks for rows whose TableName is empty.
            if (strWhere == "" || strWhere == null)
                strWhere = " TableName='' ";

            try
            {
                string sql = "select * from WebHtmlKey where DelFlag=0 and " + strWhere;
                _dt = db.ExecuteQuery(sql);
                // When the filter matches nothing, a second query loads the rows with an empty
                // TableName; this query has no DelFlag condition.
                if(_dt.Rows.Count==0)
                {
                    sql = "select * from WebHtmlKey where TableName='' ";
                    _dt = db.ExecuteQuery(sql);
                }
                // Single quotes in the filter are doubled before the text is logged.
                lh.SaveLog("获取WebHtmlKey返回DataTable", "查看", "Where" + strWhere.Replace("'", "''"), "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                lh.SaveErr("获取WebHtmlKey返回DataTable", "Where" + strWhere.Replace("'", "''"), ex.ToString());
            }
            // Null is returned if either query throws.
            return _dt;
        }//end

    }//end class
}
