/*
 * Serves rows of the CeoMessage table as JSON text, covering listing, detail, editing through the
 * sp_EditCeoMessage procedure, and soft deletion. Every public method returns an envelope with a
 * msg field and a data field: msg is "Y" on success and a user-facing message otherwise. The list,
 * edit and delete methods check the caller with UserHelper.CheckUser first; detail does not.
 * Exceptions are caught, logged through LogHelper.SaveErr, and replaced with the generic
 * system-error envelope. Detail and delete also use Commons for the WebHtmlKey, FileList and
 * RichText rows that share the record's ID as SourceID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;

namespace PelviVio.Service
{
    public class CeoMessage
    {
        /// <summary>
        /// Each instance creates its own helpers. The common field is used only by detail and
        /// delete.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// 获取总裁寄语列表
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strCondition"></param>
        /// <returns></returns>
        public string GetCeoMessageList(string strUserID, string strCondition)
        {
            // An empty or null condition becomes an always-true predicate so the WHERE clause
            // stays well-formed. Otherwise the condition is inserted as given, wrapped in
            // parentheses so that an OR inside it stays ANDed with the DelFlag filter.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }
            string strString;
            // No is a 1-based rank by SortNo. For SortNo values 5, 2 and 9, the rows come back as
            // No 1 (SortNo 2), No 2 (5) and No 3 (9). The left join keeps rows whose addUser has
            // no SysUser match, and AddName is then null.
            string strSql = "select row_number() over(order by  SortNo ) as No," +
                            "su.Name as AddName,at.* " +
                            "from CeoMessage at " +
                            "left join SysUser su on at.addUser = su.UserID " +
                            " where at.DelFlag=0 and (" + strCondition + ") order by No";
            try
            {
                // The query runs only when CheckUser accepts the ID; otherwise the re-login
                // message is returned without touching CeoMessage.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
                    // When there are no rows, data is an empty string rather than an empty array,
                    // so callers must test msg before treating data as a list.
                    if (dt.Rows.Count > 0)
                    {
                        strString = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(dt) + "}";
                    }
                    else
                    {
                        strString = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }
                else
                {
                    strString = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }

                // The view is logged whether or not the user check passed. If the query throws,
                // this line is skipped and the catch logs an error instead.
                lh.SaveLog("总裁寄语列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strString = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询总裁寄语列表", "UserID" + strUserID, ex.ToString());
            }
            return strString;
        }

        /// <summary>
        /// 获取总裁寄语详细信息
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public string GetCeoMessageDetail(string strID)
        {

            string strString;
            try
            {
                // There is no user check here. The ID is placed in a quoted literal after
                // SqlEscape doubles its single quotes.
                string strSql = "select * from CeoMessage where DelFlag=0 and ID = '" + Commons.SqlEscape(strID) + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // The html and file values are spliced in as raw JSON from Commons. GetHtmlKey
                    // yields the serialized rows or an object with empty fields; GetFileList
                    // yields serialized rows or a quoted error string.
                    strString = "{\"msg\":\"Y\",\"data\":" + ConvertJson.DataTableToJson(dt) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    strString = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                // This method takes no user ID, so the log entry is written under a fixed all-zero
                // ID.
                lh.SaveLog("总裁寄语详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strString = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询总裁寄语详细信息", "ID" + strID, ex.ToString());
            }

            return strString;
        }

        /// <summary>
        /// 编辑总裁寄语
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="strTitle"></param>
        /// <param name="strSummary"></param>
        /// <param name="strDate"></param>
        /// <param name="strUserID"></param>
        /// <param name="strContents"></param>
        /// <param name="strHtmlTitle"></param>
        /// <param name="strHtmlKey"></param>
        /// <param name="strHtmlDesc"></param>
        /// <param name="strFileList"></param>
        /// <returns></returns>
        public string EditCeoMessage(string strID, string strTitle, string strSummary, string strDate,
                                string strUserID, string strContents, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string retstr = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    // Values are assigned by array index below, and the status is read from the
                    // last slot. Inserting a parameter therefore means shifting every index after
                    // it.
                    SqlParameter[] parameters ={
					            new SqlParameter("@ID", SqlDbType.UniqueIdentifier),
					            new SqlParameter("@Title", SqlDbType.NVarChar,100),
					            new SqlParameter("@Summary", SqlDbType.NVarChar,250),
					            new SqlParameter("@Date", SqlDbType.Date),
					            new SqlParameter("@UserID", SqlDbType.UniqueIdentifier),
					            new SqlParameter("@Contents", SqlDbType.VarChar,-1),
					            new SqlParameter("@HtmlTitle", SqlDbType.NVarChar,100),
					            new SqlParameter("@HtmlKey", SqlDbType.NVarChar,100),
					            new SqlParameter("@HtmlDesc", SqlDbType.NVarChar,200),
					            new SqlParameter("@FileList", SqlDbType.NVarChar,2000),
					            new SqlParameter("@ReturnValue", SqlDbType.NVarChar,500)};
                    parameters[0].Direction = ParameterDirection.Input;
                    // An empty ID is replaced with the all-zero GUID. Null or any other text that
                    // is not a GUID makes the Guid constructor throw, which ends in the catch with
                    // the generic error.
                    parameters[0].Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);
                    parameters[1].Direction = ParameterDirection.Input;
                    parameters[1].Value = strTitle;
                    parameters[2].Direction = ParameterDirection.Input;
                    parameters[2].Value = strSummary;
                    parameters[3].Direction = ParameterDirection.Input;
                    // An empty date is sent as 1990-01-01; any other text is handed to the Date
                    // parameter unchanged.
                    parameters[3].Value = strDate == "" ? "1990-01-01" : strDate;
                    parameters[4].Direction = ParameterDirection.Input;
                    // A user ID that passed CheckUser but is not in GUID form still throws here.
                    parameters[4].Value = new Guid(strUserID);
                    parameters[5].Direction = ParameterDirection.Input;
                    parameters[5].Value = strContents;
                    parameters[6].Direction = ParameterDirection.Input;
                    parameters[6].Value = strHtmlTitle;
                    parameters[7].Direction = ParameterDirection.Input;
                    parameters[7].Value = strHtmlKey;
                    parameters[8].Direction = ParameterDirection.Input;
                    parameters[8].Value = strHtmlDesc;
                    parameters[9].Direction = ParameterDirection.Input;
                    parameters[9].Value = strFileList;
                    // This is the only output parameter; sp_EditCeoMessage writes its status text
                    // into @ReturnValue.
                    parameters[10].Direction = ParameterDirection.Output;
                    db.RunProcedureNoQuery("sp_EditCeoMessage", parameters, true);
                    // A status of "1" becomes the success envelope. Any other status text is
                    // passed to the client verbatim as msg.
                    retstr = parameters[parameters.Length - 1].Value.ToString();
                    if (retstr == "1")
                    {
                        retstr = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        retstr = "{\"msg\":\"" + retstr + "\",\"data\":\"\"}";
                    }
                    // The log records every input except Contents, and is written for both success
                    // and procedure-reported failure.
                    lh.SaveLog("编辑总裁寄语", "编辑总裁寄语", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary +
                                ";日期：" + strDate + ";图片视频URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle +
                                ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, strUserID);

                }
                else
                {
                    retstr = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                retstr = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑总裁寄语", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary +
                                ";日期：" + strDate + ";图片视频URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle +
                                ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }
            return retstr;
        }

        /// <summary>
        /// 删除总裁寄语
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public string DeleteCeoMessage(string strID, string strAddUser)
        {
            string retstr;
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // This is a soft delete: DelFlag is set and UpdateUser/UpdateTime are stamped.
                    // Both interpolated values are quote-escaped.
                    string strSql = "update CeoMessage set DelFlag=1,UpdateUser='" + Commons.SqlEscape(strAddUser) + "',UpdateTime=GetDate()  where ID ='" + Commons.SqlEscape(strID) + "'";
                    int rInt = db.ExecuteSql(strSql);
                    // Related rows are flagged through DeleteData only after the main row was
                    // updated. Its boolean result is ignored, so success is reported even when no
                    // related rows existed.
                    if (rInt > 0)
                    {
                        common.DeleteData(strID);
                        retstr = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        // Zero affected rows, as with an unknown ID, is reported with the generic
                        // system-error text rather than a not-found message.
                        retstr = "系统异常，请联系管理员!";
                        retstr = "{\"msg\":\"" + retstr + "\",\"data\":\"\"}";
                    }
                    // The deletion attempt is logged for both outcomes of the update.
                    lh.SaveLog("总裁寄语", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    retstr = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                retstr = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("总裁寄语", "ID:" + strID, ex.ToString());
            }
            return retstr;
        }
    }
}
