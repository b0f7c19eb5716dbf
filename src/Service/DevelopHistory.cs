/*
 * Serves the development-history rows in the DevelopHistory table to callers as JSON strings, for
 * listing, detail, editing and deleting. Each method runs the same path: where it takes a user ID
 * it first checks it with UserHelper.CheckUser, then runs SQL through DbSql, wraps the outcome in
 * a {"msg","data"} string with msg "Y" on success or a Chinese message otherwise, and records the
 * action through LogHelper. Exceptions raised inside each try block are logged with SaveErr and
 * answered with the system-error message ("system error, contact the administrator"). Edits go
 * through the stored procedure sp_EditDevelopHistory. Deletes only set DelFlag and then ask
 * Commons to remove the row's file data.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;


namespace PelviVio.Service
{
    public class DevelopHistory
    {
        /// <summary>
        /// Helper instances shared by every method of this object.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        #region 发展历程
        //发展历程列表
        public string GetDevelopHistoryList(string strUserID, string strCondition)
        {
            // A null or empty condition becomes 1=1 so the WHERE clause still parses. Any other
            // text is placed inside the parentheses as SQL and may refer to the dh and su aliases.
            if (strCondition == "" || strCondition == null) { strCondition = " 1=1 "; }
            // No numbers the filtered rows from 1 in SortNo order, and the result is returned in
            // that order. AddName is the adding user's Name from SysUser, or null when no user
            // matches.
            string strRet;
            //无分页
            string sql = "select row_number() over(order by  SortNo ) as No,"
                + "su.Name as AddName,dh.* from DevelopHistory dh left join "
                + "SysUser su on dh.addUser = su.UserID "
                + " where dh.DelFlag=0 and (" + strCondition + ") order by No";
            try
            {
                // The query runs only when CheckUser accepts the ID. A rejected user gets the
                // "please log in again" message, but the view is still logged below.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(sql);
                    // An empty result gives the not-found message with data as an empty string
                    // rather than an array, so clients must test msg before reading data.
                    if (dt.Rows.Count > 0)
                    {
                        strRet = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(dt) + "}";
                    }
                    else
                    {
                        strRet = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }
                else
                {
                    strRet = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
                //记录日志
                lh.SaveLog("发展历程列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // SaveLog runs inside the try, so a failure while logging also replaces an already
                // built reply with this message.
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("查询发展历程列表", "UserID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //发展历程详细信息
        public string GetDevelopHistoryDetail(string strID)
        {
            string strRet;
            try
            {
                // There is no CheckUser call here, so no user ID is needed and the view is logged
                // under the fixed all-zero ID. A null ID becomes an empty string, and single
                // quotes are doubled so the value stays inside the quoted literal.
                string sql = "select * from DevelopHistory where DelFlag=0 and ID = '" + (strID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(sql);
                if (dt.Rows.Count > 0)
                {
                    // Uses DataTableToJson rather than the list's ToJson. It appends html and file
                    // members from Commons, both looked up with the same ID.
                    strRet = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.DataTableToJson(dt) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    strRet = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                lh.SaveLog("发展历程详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("查询发展历程详细信息", "ID" + strID, ex.ToString());
            }
            return strRet;
        }

        //编辑发展历程信息
        public string EditDevelopHistory(string strID, string strTitle, string strSummary, string strDate, string strUserID,
            string strContents, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string strRet = "";
            try
            {
                //获取USerID
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parID.Direction = ParameterDirection.Input;
                    // An empty ID is swapped for the all-zero Guid because new Guid("") throws
                    // FormatException. A null or malformed ID still throws and ends in the
                    // system-error reply.
                    parID.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);
                    // For these NVarChar parameters the Size caps what is sent, so a title longer
                    // than 100 characters reaches the procedure cut to 100.
                    SqlParameter parTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    parTitle.Direction = ParameterDirection.Input;
                    parTitle.Value = strTitle;
                    SqlParameter parSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    parSummary.Direction = ParameterDirection.Input;
                    parSummary.Value = strSummary;
                    SqlParameter parDate = new SqlParameter("@Date", SqlDbType.Date);
                    parDate.Direction = ParameterDirection.Input;
                    // An empty date is sent as a fixed default string. Any other text must convert
                    // to a SQL date, or the call fails into the catch.
                    parDate.Value = strDate == "" ? "1990-01-01" : strDate;
                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // strUserID has already passed CheckUser, but it must also parse as a Guid
                    // here or the catch path is taken.
                    parUserID.Value = new Guid(strUserID);
                    // Size -1 makes this a varchar(max) parameter, so the body text is not capped
                    // like the NVarChar fields.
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
                    SqlParameter parReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parReturnValue.Direction = ParameterDirection.Output;
                    // parReturnValue must stay the last element, because the result is read back
                    // from parameters[Length - 1] after the call.
                    IDataParameter[] parameters = new IDataParameter[]{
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
                    parReturnValue
                };
                    db.RunProcedureNoQuery("sp_EditDevelopHistory", parameters, true);
                    // The procedure reports success as "1". Any other text becomes msg itself. If
                    // the output comes back as DBNull, its ToString() is an empty string and msg
                    // is empty.
                    strRet = parameters[parameters.Length - 1].Value.ToString();
                    if (strRet == "1")
                    {

                        strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    // Every argument except the body text is written to this log line.
                    lh.SaveLog("编辑发展历程", "编辑发展历程", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary + ";日期：" + strDate
                        + ";URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc
                        + ";用户ID" + strUserID, strUserID);
                }
                else
                {
                    strRet = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑发展历程", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary + ";日期：" + strDate
                        + ";URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc
                        + ";用户ID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //删除
        public string DeleteDevelopHistory(string strID, string strAddUser)
        {
            string strRet;
            try
            {
                if (uh.CheckUser(strAddUser))
                {

                    // The delete is soft: it sets DelFlag=1 and records the user and time, so the
                    // row drops out of the DelFlag=0 queries above. The WHERE clause does not test
                    // DelFlag, so deleting an already deleted row updates it again and reports
                    // success.
                    string sql = "update DevelopHistory set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where ID ='" + (strID ?? "").Replace("'", "''") + "'";
                    int intRet = db.ExecuteSql(sql);
                    if (intRet > 0)
                    {
                        #region 删除文件表
                        // File data is removed only after the update changed at least one row.
                        common.DeleteData(strID);
                        #endregion

                        strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        // When zero rows are affected, for example for an unknown ID, the reply
                        // uses the system-error text rather than a not-found message.
                        strRet = "系统异常，请联系管理员!";
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    lh.SaveLog("发展历程", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strRet = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("发展历程", "ID:" + strID, ex.ToString());
            }
            return strRet;
        }
        #endregion

    }
}
