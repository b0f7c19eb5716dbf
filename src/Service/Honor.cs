/*
 * Serves company-honor records to callers as JSON strings or a DataTable, covering a full list, a
 * single detail, create-or-update through the sp_EditHonor stored procedure, soft delete and a
 * paged list. The JSON methods build their answer as {msg, data}, with msg set to Y on success and
 * to a readable message otherwise, so callers check msg rather than catch exceptions. Where a user
 * ID is passed, UserHelper.CheckUser gates the database work, DbSql runs the SQL, and LogHelper
 * records the call with SaveLog or, inside each catch, with SaveErr. Commons ties extra data to
 * the same record ID: it adds the HTML keyword and file list to a detail and clears related data
 * after a delete.
 */
using System;
using System.Linq;
using PelviVio.DAL;
using System.Data.SqlClient;
using System.Data;

namespace PelviVio.Service
{
    /// <summary>
    /// 表示企业荣誉业务逻辑类。
    /// </summary>
    public class Honor
    {
        /// <summary>
        /// These four helpers are created for each Honor instance and shared by all of its methods.
        /// db runs the SQL, uh validates user IDs, lh writes operation and error logs, and common
        /// reads and clears data kept under a record ID.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// Returns every non-deleted honor that matches strCondition, numbered 1 to n by SortNo in
        /// column No, with the adding user's name joined in as AddName. strCondition is raw SQL
        /// placed inside parentheses after DelFlag=0, so it must be a valid predicate over the
        /// aliases dh and su.
        /// </summary>
        public string GetHonorList(string strUserID, string strCondition)
        {
            // An empty or null condition becomes the always-true 1=1, so the parenthesised clause
            // stays valid SQL.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }
            string strResult = "";
            string strSql = "select row_number() over(order by  SortNo ) as No,su.Name as AddName,dh.* from Honor dh left join SysUser su on dh.addUser = su.UserID  where dh.DelFlag=0 and ("
                            + strCondition
                            + ") order by No";
            try
            {
                // The query runs only when CheckUser accepts the ID. Otherwise the re-login
                // message is returned and the table is not read.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
                    // With no rows, data is an empty string rather than an empty array, so callers
                    // must check msg before treating data as a list.
                    if (dt.Rows.Count > 0)
                    {
                        strResult = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(dt) + "}";
                    }
                    else
                    {
                        strResult = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }
                else
                {
                    strResult = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
                // The view is logged after both branches, including when the user check failed.
                lh.SaveLog("企业荣誉列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // Any exception from the user check, the query or the JSON conversion ends here
                // with the same generic message. The details go only to the error log.
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询企业荣誉列表", "UserID" + strUserID, ex.ToString());
            }

            return strResult;
        }


        /// <summary>
        /// 获取企业荣誉详细信息
        /// </summary>
        /// <param name="strID">企业荣誉ID。</param>
        /// <returns>JSON格式结果。</returns>
        public string GetHonorDetail(string strID)
        {
            // Reads one honor by ID without a user ID or CheckUser call, and logs the view under
            // Guid.Empty instead of a user.
            string strResult = "";
            try
            {
                // Single quotes are doubled and null becomes an empty string, so the ID is
                // embedded as one SQL literal. Rows with DelFlag=1 are not found.
                string strSql = "select * from Honor where DelFlag=0 and ID = '" + (strID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // Joins three pieces for the same ID: the row from DataTableToJson, html from
                    // GetHtmlKey and file from GetFileList. They are spliced in as raw text, so
                    // each helper must return valid JSON for the whole reply to parse.
                    strResult = "{\"msg\":\"Y\",\"data\":" + ConvertJson.DataTableToJson(dt) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    strResult = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                lh.SaveLog("企业荣誉详细信息", "查看", "ID" + strID, System.Guid.Empty.ToString());
            }
            catch (Exception ex)
            {
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询企业荣誉详细信息", "ID" + strID, ex.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// 编辑企业荣誉
        /// </summary>
        /// <param name="strID">企业荣誉ID。</param>
        /// <param name="strTitle">荣誉标题。</param> 
        /// <param name="strSummary">荣誉简介。</param> 
        /// <param name="strDate">荣誉日期。</param> 
        /// <param name="strUserID">当前用户ID。</param> 
        /// <param name="strContents">图文内容。</param> 
        /// <param name="strHtmlTitle">HTML静态标题。</param> 
        /// <param name="strHtmlKey">HTML静态关键字。</param> 
        /// <param name="strHtmlDesc">HTML静态描述。</param> 
        /// <param name="strFileList">荣誉图片URL。</param> 
        /// <returns>JSON格式结果。</returns>
        public string EditHonor(string strID, string strTitle,
                                                string strSummary,
                                                string strDate,
                                                string strUserID,
                                                string strContents,
                                                string strHtmlTitle,
                                                string strHtmlKey,
                                                string strHtmlDesc,
                                                string strFileList)
        {
            // Creates or updates one honor by handing every field to sp_EditHonor. The procedure's
            // text output, not an exception, decides whether the caller sees success or the
            // procedure's own message.
            string strResult = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parID.Direction = ParameterDirection.Input;
                    // An empty ID is sent as Guid.Empty. A null or malformed ID makes the Guid
                    // constructor throw, which lands in the catch, so the procedure never runs and
                    // the generic error is returned.
                    parID.Value = new System.Guid(strID == "" ? System.Guid.Empty.ToString() : strID);

                    SqlParameter parTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    parTitle.Direction = ParameterDirection.Input;
                    parTitle.Value = strTitle;

                    SqlParameter parSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    parSummary.Direction = ParameterDirection.Input;
                    parSummary.Value = strSummary;


                    SqlParameter parDate = new SqlParameter("@Date", SqlDbType.Date);
                    parDate.Direction = ParameterDirection.Input;
                    // An empty date is replaced by 1990-01-01. Any other text is passed as given
                    // and must convert to a SQL date when the command executes.
                    parDate.Value = strDate == "" ? "1990-01-01" : strDate;

                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // Passing CheckUser is not enough: the ID must also parse as a GUID, or the
                    // constructor throws into the catch.
                    parUserID.Value = new System.Guid(strUserID);

                    // Size -1 declares varchar(max), so the rich content is not bound to a fixed
                    // length.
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

                    // The output parameter brings back the procedure's result text, up to 500
                    // characters.
                    SqlParameter parReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parReturnValue.Direction = ParameterDirection.Output;

                    // parReturnValue must stay last here, because the result is read back as
                    // ps[ps.Length - 1]. Adding a parameter after it would make that line read an
                    // input value instead.
                    IDataParameter[] ps = { parID, parTitle, parSummary, parDate, parUserID, parContents, parHtmlTitle, parHtmlKey, parHtmlDesc, parFileList, parReturnValue };
                    db.RunProcedureNoQuery("sp_EditHonor", ps, true);

                    strResult = ps[ps.Length - 1].Value.ToString();
                    // The procedure signals success with the string 1. Any other text becomes the
                    // msg value as it is, so callers see the procedure's own message.
                    if (strResult == "1")
                    {
                        strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
                    // Logs every submitted field except the rich-text contents. It is written
                    // whichever result the procedure returned.
                    lh.SaveLog("编辑企业荣誉", "编辑企业荣誉", "ID：" + strID +
                                                                        ";标题：" + strTitle +
                                                                        ";简介：" + strSummary +
                                                                        ";日期：" + strDate +
                                                                        ";URL：" + strFileList +
                                                                        ";HTML静态标题：" + strHtmlTitle +
                                                                        ";HTML静态关键字：" + strHtmlKey +
                                                                        ";HTML静态描述：" + strHtmlDesc +
                                                                        ";用户ID" + strUserID, strUserID);
                }
                else
                {
                    strResult = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                // Errors from GUID parsing, parameter conversion or the procedure call all end
                // here. The error log gets the same field summary as the success log.
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑企业荣誉", "ID：" + strID +
                                                    ";标题：" + strTitle +
                                                    ";简介：" + strSummary +
                                                    ";日期：" + strDate +
                                                    ";URL：" + strFileList +
                                                    ";HTML静态标题：" + strHtmlTitle +
                                                    ";HTML静态关键字：" + strHtmlKey +
                                                    ";HTML静态描述：" + strHtmlDesc +
                                                    ";用户ID" + strUserID, ex.ToString());
            }

            return strResult;

        }

        /// <summary>
        /// 删除企业荣誉
        /// </summary>
        /// <param name="strID">企业荣誉ID。</param>
        /// <param name="strAddUser">操作用户。</param>
        /// <returns>JSON格式结果。</returns>
        public string DeleteHonor(string strID, string strAddUser)
        {
            // Soft delete: sets DelFlag=1 together with the operator and time instead of removing
            // the row. The list and detail queries filter on DelFlag=0, so they stop returning the
            // record.
            string strResult = "";
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // The WHERE clause does not test DelFlag, so deleting an ID that is already
                    // deleted still updates one row and reports success.
                    string strSql = "update Honor set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where ID ='" + (strID ?? "").Replace("'", "''") + "'";
                    int intResult = db.ExecuteSql(strSql);
                    // common.DeleteData runs only after at least one row was updated. An unknown
                    // ID updates zero rows and returns the generic error without calling it.
                    if (intResult > 0)
                    {
                        common.DeleteData(strID);
                        strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = "系统异常，请联系管理员!";
                        strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
                    // The delete attempt is logged whether or not a row was updated.
                    lh.SaveLog("企业荣誉", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strResult = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("企业荣誉", "ID:" + strID, ex.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// 获取企业荣誉[返回DataTable]。
        /// </summary>
        /// <param name="strUserID">当前用户ID。</param>
        /// <param name="strPageIndex">要返回的页码，0表示不分页。</param>
        /// <param name="strPageSize">每页大小。</param>
        /// <returns>DataTable 数据集。</returns>
        public DataTable GetHonorListByDataTable(string strUserID, string strCondition, string strPageIndex, string strPageSize)
        {
            // Returns one page of non-deleted honors as a DataTable, each carrying ImageUrl from a
            // joined FileList row whose Flag is 1. Returns null when the user check fails or the
            // query throws.
            string strSql = "";
            DataTable dt = null;

            int intPageSize = 0;
            int intPageIndex = 1;
            // A missing page size defaults to 1000. A non-numeric value makes Convert.ToInt32
            // throw here, before the try, so the exception reaches the caller without being
            // logged.
            if (strPageSize == "" || strPageSize == null)
            {
                intPageSize = 1000;
            }
            else
            {
                intPageSize = Convert.ToInt32(strPageSize);
            }
            // Only an empty string keeps the default page 1. A null index passes this test, and
            // Convert.ToInt32 turns null into 0.
            if (strPageIndex != "")
            {
                intPageIndex = Convert.ToInt32(strPageIndex);
            }
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // Rows are windowed by row number. For example, page 3 with size 10 keeps rownumber >
            // (3-1)*10 = 20 with limit 10, which gives rows 21 to 30, while page 0 gives rownumber
            // > -10 and still returns the first page. strCondition follows 'and' without
            // parentheses, so a predicate containing OR must be wrapped by the caller. An honor
            // with several matching FileList rows appears once per match, which shifts the page
            // boundaries.
            strSql = "select "+
                   " * from (select row_number() over(order by  hn.SortNo asc ) as rownumber, fl.ImageUrl, hn.* from Honor hn left join FileList fl on hn.ID = fl.SourceID and fl.Flag = 1 where hn.DelFlag = 0 and "
                    + strCondition + " ) a where rownumber > (" + intPageIndex + "-1)* " + intPageSize
                    + " order by rownumber limit " + intPageSize;

            try
            {
                // If CheckUser fails, dt stays null and no query runs, but the view is still
                // logged.
                if (uh.CheckUser(strUserID))
                {
                    dt = db.ExecuteQuery(strSql);
                }

                lh.SaveLog("企业荣誉列表,返回DataTable", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // The error is only logged. The caller gets null, just as for a failed user check,
                // and must test for it.
                lh.SaveErr("查询企业荣誉列表返回DataTable", "UserID" + strUserID, ex.ToString());
            }
            return dt;
        }


    }

}
