/*
 * Provides shared data helpers for records that own side rows keyed by SourceID. These cover
 * rich-text contents in RichText, page title/key/description rows in WebHtmlKey, uploaded-file
 * rows in FileList, soft deletion of those side rows, and row reordering through a stored
 * procedure. Values placed inside SQL string literals go through SqlEscape; condition arguments
 * are appended as given. Each method catches its own exceptions, logs them through LogHelper, and
 * returns a fallback (empty text, a placeholder, false or null). Callers therefore see failures
 * only in the returned value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;

namespace PelviVio.Service
{
    public class Commons
    {
        private DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static string SqlEscape(string strValue)
        {
            // Doubles every single quote so the value can sit inside a '...' literal; for example,
            // it's becomes it''s. Null is returned unchanged.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// UEditor中的Contents数据
        /// </summary>
        /// <param name="strID">源表ID</param>
        /// <returns></returns>
        public string GetUEditorContent(string strID)
        {
            // Returns an empty string when no RichText row matches the SourceID.
            string strString = "";
            string strSql = " select Contents from RichText where DelFlag=0 and SourceID='" + SqlEscape(strID) + "'";
            try
            {
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // If several non-deleted rows share the SourceID, only the first returned row
                    // is used.
                    strString = dt.Rows[0]["Contents"].ToString();
                    // The read is logged only when a row was found.
                    lh.SaveLog("获取UEditor数据", "查看", "ID" + strID, strID);
                }
            }
            catch (Exception ex)
            {
                // On failure, the caller receives the error message text in place of contents,
                // with the same string type.
                strString = "系统异常，请联系管理员!";
                lh.SaveErr("获取UEditor数据", "ID" + strID, ex.ToString());
            }
            return strString;
        }

        /// <summary>
        /// Works like GetUEditorContent but matches RichText by its own ID instead of SourceID. It
        /// returns an empty string without querying when the ID is empty or all-zero.
        /// </summary>
        public string GetUEditorContentByID(string strID)
        {
            string strString = "";
            if (strID == "" || strID == "00000000-0000-0000-0000-000000000000")
            {
                return strString;
            }
            string strSql = " select Contents from RichText where DelFlag=0 and ID='" + SqlEscape(strID) + "'";
            try
            {
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    strString = dt.Rows[0]["Contents"].ToString();
                    lh.SaveLog("获取UEditor数据", "查看", "ID" + strID, strID);
                }
            }
            catch (Exception ex)
            {
                strString = "系统异常，请联系管理员!";
                lh.SaveErr("获取UEditor数据", "ID" + strID, ex.ToString());
            }

            return strString;
        }

        /// <summary>
        /// 删除对应数据
        /// </summary>
        /// <param name="strID">源表ID</param>
        /// <returns></returns>
        public Boolean DeleteData(string strID)
        {
            Boolean bl = false;
            // Both soft deletes are sent as one batch.
            string strSql = " update WebHtmlKey set DelFlag=1 where SourceID='" + SqlEscape(strID) + "'; " +
                            " update RichText set DelFlag=1 where SourceID='" + SqlEscape(strID) + "'; ";
            try
            {
                // bl becomes true only when ExecuteSql reports a positive count; it stays false if
                // the call throws.
                int intRet = db.ExecuteSql(strSql);
                if (intRet > 0)
                {
                    bl = true;
                }
                else
                {
                    bl = false;
                }
                // The log entry uses the source ID in the user position.
                lh.SaveLog("删除数据", "删除", "ID" + strID, strID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("删除数据", "ID" + strID, ex.ToString());
            }
            return bl;
        }

        /// <summary>
        /// Returns JSON text for a source's WebHtmlKey rows. When none are found, or the query
        /// fails, it returns a single object with empty HtmlTitle, HtmlKey and HtmlDesc, so detail
        /// methods can always splice the result in.
        /// </summary>
        public string GetHtmlKey(string strID)
        {
            string strString;
            string strSql = " select HtmlTitle,HtmlKey,HtmlDesc from WebHtmlKey where DelFlag=0 and SourceID='" + SqlEscape(strID) + "'";
            try
            {
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    strString = ConvertJson.ToJson(dt);
                }
                else
                {
                    strString = "{\"HtmlTitle\":\"\",\"HtmlKey\":\"\",\"HtmlDesc\":\"\"}";
                }
                lh.SaveLog("获取静态页面模版数据", "查看", "ID" + strID, strID);
            }
            catch (Exception ex)
            {
                strString = "{\"HtmlTitle\":\"\",\"HtmlKey\":\"\",\"HtmlDesc\":\"\"}";
                lh.SaveErr("获取静态页面模版数据", "ID" + strID, ex.ToString());
            }

            return strString;
        }

        /// <summary>
        /// 获取文件上传的数据
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public string GetFileList(string strID)
        {
            // Returns an empty string without querying for an empty or all-zero ID. Otherwise it
            // returns the ToJson text of the source's non-deleted FileList rows, even when there
            // are none.
            string strString = "";
            if (strID == "" || strID == "00000000-0000-0000-0000-000000000000")
            {
                return strString;
            }
            string strSql = " select * from FileList where DelFlag=0 and SourceID='" + SqlEscape(strID) + "' ";
            try
            {
                DataTable dt = db.ExecuteQuery(strSql);
                strString = ConvertJson.ToJson(dt);
                lh.SaveLog("获取图片视频数据", "查看", "ID" + strID, strID);
            }
            catch (Exception ex)
            {
                // The error text is wrapped in double quotes so that it remains a JSON string when
                // spliced in as a value.
                strString = "\"系统异常，请联系管理员!\"";
                lh.SaveErr("获取图片视频数据", "ID" + strID, ex.ToString());
            }

            return strString;
        }

        /// <summary>
        /// 获取文件上传的数据
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public DataTable GetFileList(string strID, string strCondition)
        {
            // Returns null for an empty or all-zero ID, or when the query fails, so callers must
            // null-check the table.
            DataTable dt = null;
            if (strID == "" || strID == "00000000-0000-0000-0000-000000000000")
            {
                return null;
            }
            // The extra condition defaults to 1=1 and is ANDed in without parentheses. An OR
            // inside it therefore binds looser than the DelFlag and SourceID tests.
            if (strCondition == null || strCondition == "")
            {
                strCondition = "1=1";
            }

            string strSql = " select * from FileList where DelFlag=0 and SourceID='" + SqlEscape(strID) + "' and " + strCondition + " ";
            try
            {
                dt = db.ExecuteQuery(strSql);
                lh.SaveLog("获取图片视频数据", "查看", "ID" + strID, strID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("获取图片视频数据", "ID" + strID, ex.ToString());
            }

            return dt;
        }

        /// <summary>
        /// 数据排序(向上、向下)
        /// </summary>
        /// <param name="strTableName">表名</param>
        /// <param name="strColName">列名</param>
        /// <param name="strKeyID">主键ID</param>
        /// <param name="strKeyIDValue">当前ID</param>
        /// <param name="strOrder">当前排序号</param>
        /// <param name="strDirection">方向asc or desc</param>
        /// <param name="strWhere">其他条件</param>
        /// <returns></returns>
        public string SetOrder(string strTableName, string strColName, string strKeyID, string strKeyIDValue, string strOrder, string strDirection, string strWhere)
        {
            // Passes all seven arguments to sp_BannerOrder as parameters. It reports success
            // whenever the call does not throw; no output is read, so the response does not show
            // whether any row moved.
            string strString;
            try
            {
                SqlParameter[] parameters ={
					            new SqlParameter("@tablename", SqlDbType.NVarChar,50),
					            new SqlParameter("@colname", SqlDbType.NVarChar,50),
					            new SqlParameter("@keyid", SqlDbType.NVarChar,50),
					            new SqlParameter("@keyidvalue", SqlDbType.NVarChar,50),
					            new SqlParameter("@order", SqlDbType.NVarChar,20),
					            new SqlParameter("@orderDirection", SqlDbType.NVarChar,20),
					            new SqlParameter("@where", SqlDbType.NVarChar,2000)};
                parameters[0].Direction = ParameterDirection.Input;
                parameters[0].Value = strTableName;
                parameters[1].Direction = ParameterDirection.Input;
                parameters[1].Value = strColName;
                parameters[2].Direction = ParameterDirection.Input;
                parameters[2].Value = strKeyID;
                parameters[3].Direction = ParameterDirection.Input;
                parameters[3].Value = strKeyIDValue;
                parameters[4].Direction = ParameterDirection.Input;
                parameters[4].Value = strOrder;
                parameters[5].Direction = ParameterDirection.Input;
                parameters[5].Value = strDirection;
                parameters[6].Direction = ParameterDirection.Input;
                parameters[6].Value = strWhere;
                db.RunProcedureNoQuery("sp_BannerOrder", parameters, true);
                lh.SaveLog("数据排序", "数据排序", "TableName:" + strTableName + ",ColName:" + strColName + ",KeyID:" + strKeyID + ",KeyIDValue:" + strKeyIDValue + ",Order:" + strOrder + ",Direction:" + strDirection + ",Where:" + strWhere, strKeyIDValue);
                strString = "{\"msg\":\"Y\",\"data\":\"\"}";
            }
            catch (Exception ex)
            {
                strString = "{\"msg\":\"系统异常，请联系管理员！\",\"data\":\"\"}";
                lh.SaveErr("数据排序", "TableName:" + strTableName + ",ColName:" + strColName + ",KeyID:" + strKeyID + ",KeyIDValue:" + strKeyIDValue + ",Order:" + strOrder + ",Direction:" + strDirection + ",Where:" + strWhere, ex.ToString());
            }
            return strString;
        }
    }
}
