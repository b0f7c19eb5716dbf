/*
 * Lists, reads, edits and soft-deletes Summary records, returning each outcome as a JSON string
 * whose msg is "Y" or a message text. CheckUser gates the list, edit and delete calls; the detail
 * read makes no check and logs against the fixed GUID literal. Edits send all fields to
 * sp_EditSummary and read its answer from a trailing output parameter, while deletes mark DelFlag
 * and then call Commons.DeleteData on the same ID. Every catch turns the exception into the
 * system-error message and writes it to the error log.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;



namespace PelviVio.Service
{
    public class Summary
    {
        /// <summary>
        /// db runs the SQL, uh validates callers, lh logs, and common supplies the html and file
        /// fragments and the cleanup after a delete.
        /// </summary>
        private DbSql db = new DbSql();
        DAL.UserHelper uh = new DAL.UserHelper();
        DAL.LogHelper lh = new DAL.LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so the value stays inside
        /// the '...' literal it is spliced into.
        /// </summary>
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// strCondition is a raw SQL predicate placed in parentheses after at.DelFlag = 0; null or
        /// empty becomes 1=1, matching every undeleted record.
        /// </summary>
        public string GetSummaryList(string strUserID, string strCondition)
        {
            string result;

            //默认查询条件
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // No numbers rows from 1 in SortNo order, and the final ORDER BY No returns them in
            // that sequence, with the adder's name from SysUser ahead of all Summary columns.
            string sql = "select row_number() over(order by  SortNo ) as No,su.Name as AddName,at.* "
            + " from Summary at left join SysUser su on at.addUser = su.UserID  where at.DelFlag=0 and ("
            + strCondition + ") order by No";

            try
            {
                if(uh.CheckUser(strUserID)){
                    DataTable table = db.ExecuteQuery(sql);
                    if (table.Rows.Count > 0)
                    {
                        result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(table) + "}";
                    }
                    else
                    {
                        result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
                
                // The view log is written after either branch of the user check, but not when an
                // exception is caught.
                lh.SaveLog("恒远简介列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (System.Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询恒远简介列表", "UserID" + strUserID, ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 根据编号查询简介信息
        /// </summary>
        /// <param name="strID">简介编号</param>
        public string GetSummaryDetail(string strID)
        {
            string result;
            try
            {
                string sql = "select * from Summary where DelFlag=0 and ID = '" + SqlValue(strID) + "' ";

                DataTable table = db.ExecuteQuery(sql);
                if (table.Rows.Count > 0)
                {
                    // Serialises with ConvertJson.DataTableToJson instead of the ToJson used by
                    // the list call. The html and file fragments are spliced in without quotes, so
                    // they must already be valid JSON.
                    result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.DataTableToJson(table) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }

                lh.SaveLog("恒远简介详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (System.Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询恒远简介详细信息", "ID" + strID, ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 编辑方法
        /// </summary>
        /// <param name="strID">简介编号</param>
        /// <param name="strTitle">标题</param>
        /// <param name="strSummary">简介</param>
        /// <param name="strUserID">登录用户ID</param>
        public string EditSummary(string strID, string strTitle, string strSummary, string strDate, string strUserID, string strContents, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string result = "";

            try
            {

                 if(uh.CheckUser(strUserID)){
                    SqlParameter parID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parID.Direction = ParameterDirection.Input;
                    // An empty ID becomes the fixed GUID literal; null or a malformed value makes
                    // the constructor throw into the catch.
                    parID.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);

                    SqlParameter parTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    parTitle.Direction = ParameterDirection.Input;
                    parTitle.Value = strTitle;

                    SqlParameter parSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    parSummary.Direction = ParameterDirection.Input;
                    parSummary.Value = strSummary;

                    SqlParameter parDate = new SqlParameter("@Date", SqlDbType.Date);
                    parDate.Direction = ParameterDirection.Input;
                    // An empty date is sent as 1990-01-01; any other string goes to the Date
                    // parameter as text, so a value that cannot convert fails when the command
                    // runs and lands in the catch.
                    parDate.Value = strDate == "" ? "1990-01-01" : strDate;

                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // Must parse as a GUID even after CheckUser accepts it, or this throws.
                    parUserID.Value = new Guid(strUserID);

                    SqlParameter parContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    parContents.Direction = ParameterDirection.Input;
                    parContents.Value = strContents;

                    SqlParameter parHtmlTitle = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    parHtmlTitle.Direction = ParameterDirection.Input;
                    parHtmlTitle.Value = strHtmlTitle;

                    SqlParameter parHtmlKey = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    parHtmlKey.Direction = ParameterDirection.Input;
                    parHtmlKey.Value = strHtmlKey;

                    SqlParameter parHtmlDesc = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    parHtmlDesc.Direction = ParameterDirection.Input;
                    parHtmlDesc.Value = strHtmlDesc;

                    SqlParameter parFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parFileList.Direction = ParameterDirection.Input;
                    parFileList.Value = strFileList;


                    SqlParameter outputPara = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    outputPara.Direction = ParameterDirection.Output;

                    // outputPara must stay last, because the result is read from the final slot of
                    // this array after the call.
                    IDataParameter[] prams ={  
                parID,
                parTitle,
                parSummary,
                parDate,
                parUserID,
                parContents,
                parHtmlTitle,
                parHtmlKey,
                parHtmlDesc,
                 parFileList,
                 outputPara
            };


                    db.RunProcedureNoQuery("sp_EditSummary", prams, true);
                    result = prams[prams.Length - 1].Value.ToString();
                    // "1" means success; any other text from the procedure becomes the msg as it
                    // stands.
                    if (result == "1")
                    {
                        result = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        result = "{\"msg\":\"" + result + "\",\"data\":\"\"}";
                    }
                    // The log records every field except Contents.
                    lh.SaveLog("编辑恒远简介", "编辑恒远简介", "ID：" + strID + ";标题：" + strTitle + ";简介："+ strSummary + ";日期：" + strDate + ";图片视频URL：" + strFileList 
                        + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, strUserID);
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
                
            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑恒远简介", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary + ";日期：" + strDate + ";图片视频URL：" + strFileList
                    + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }

            return result;
        }

        public string DeleteSummary(string strID, string strAddUser)
        {
            string result;

            try
            {
                if(uh.CheckUser(strAddUser)){
                    // Soft delete: marks DelFlag = 1 and stamps the updater and time instead of
                    // removing the row.
                    string sql = "update Summary set DelFlag=1,UpdateUser='" + SqlValue(strAddUser) + "',UpdateTime=GetDate()  where ID ='" + SqlValue(strID) + "'";

                    int effectedNum = db.ExecuteSql(sql);
                    // Zero affected rows returns the system-error message; DeleteData runs only
                    // after a row was marked.
                    if (effectedNum > 0)
                    {
                        common.DeleteData(strID);
                        result = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        result = "系统异常，请联系管理员!";
                        result = "{\"msg\":\"" + result + "\",\"data\":\"\"}";
                    }
                    lh.SaveLog("恒远简介", "删除", "ID:" + strID, strAddUser);
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
               
            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("恒远简介", "ID:" + strID, ex.ToString());
            }

            return result;
        }
    }
}
