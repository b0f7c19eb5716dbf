/*
 * Serves the Book table with the same four operations as the other service classes: a
 * condition-filtered list, a detail lookup by ID, an edit through the sp_EditBook procedure, and a
 * soft delete. Each returns a JSON string with a msg field, "Y" on success, and a data field. The
 * list, edit and delete methods call uh.CheckUser with the caller's ID before touching the
 * database, and the detail method does not. The list also joins FileList to attach a photo URL per
 * book. Detail and delete rely on the shared Commons instance for the HTML key and file records
 * that share the book's ID.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;

namespace PelviVio.Service
{
    public class Book
    {
        /// <summary>
        /// Per-instance helpers shared by the methods below: db runs SQL, uh checks users, lh logs,
        /// and common handles the data linked to a record ID.
        /// </summary>
        DbSql db = new DbSql();
        PelviVio.DAL.UserHelper uh = new DAL.UserHelper();
        PelviVio.DAL.LogHelper lh = new PelviVio.DAL.LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// 总裁书籍列表
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strCondition"></param>
        public string GetBookList(string strUserID, string strCondition)
        {
            // Without a condition the predicate 1=1 is used, so the list covers every book with
            // DelFlag=0.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            string rslt = "";
            // The FileList join only takes rows with Flag=1. A book with no such row gets a null
            // BookPhoto, and a book with several appears once per row, each with its own No.
            // SortNo is qualified with the at alias here because the joined tables are combined in
            // one query.
            string strSql = "select row_number() over(order by  at.SortNo ) as No,su.Name as AddName,fl.ImageUrl as BookPhoto,at.* " +
                            "from Book at left join SysUser su " +
                            "on at.addUser = su.UserID " +
                            " left join FileList fl on at.ID = fl.SourceID and fl.Flag=1 " + //获取固定位置图片
                            "where at.DelFlag=0 and (" + strCondition + ") order by No";
            try
            {
                // The query runs only when the user check passes; otherwise the reply asks the
                // user to log in again.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
                    if (dt.Rows.Count > 0)
                    {
                        rslt = "{\"msg\":\"Y\",\"data\":" + PelviVio.DAL.ConvertJson.ToJson(dt) + "}";
                    }
                    else
                    {
                        // No rows gives a text msg and an empty string in data instead of an
                        // array.
                        rslt = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }
                else
                {
                    rslt = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }

                // This view log is written for passed and failed checks alike, but not when an
                // exception is thrown.
                lh.SaveLog("总裁书籍列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // Any exception in the check, the query or the conversion ends here; the caller
                // gets a generic message and the exception text is only logged.
                rslt = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询总裁书籍列表", "UserID" + strUserID, ex.ToString());
            }
            return rslt;
        }

        /// <summary>
        /// 总裁书籍详细信息
        /// </summary>
        /// <param name="strID"></param>
        public string GetBookDetail(string strID)
        {
            string rslt = "";
            try
            {
                // SqlQuote keeps the ID inside its quoted literal by doubling single quotes.
                string strSql = "select * from Book where DelFlag=0 and ID = '" + SqlQuote(strID) + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // The row JSON, HTML key data and file list for the same ID are joined as raw
                    // JSON fragments, so all three must be JSON text for the reply to parse.
                    rslt = "{\"msg\":\"Y\",\"data\":" + PelviVio.DAL.ConvertJson.DataTableToJson(dt) + 
                        ",\"html\":"+common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    rslt = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }

                // Detail requests carry no user, so the log entry uses Guid.Empty as its user ID.
                lh.SaveLog("总裁书籍详细信息", "查看", "ID" + strID, Guid.Empty.ToString());
            }
            catch (Exception ex)
            {
                rslt = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询总裁书籍详细信息", "ID" + strID, ex.ToString());
            }
            return rslt;
        }

        /// <summary>
        /// 编辑总裁书籍
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="strBookName"></param>
        /// <param name="strSummary"></param>
        /// <param name="strDate"></param>
        /// <param name="strPrice"></param>
        /// <param name="strSalePrice"></param>
        /// <param name="strUserID"></param>
        /// <param name="strContents"></param>
        /// <param name="strRemark"></param>
        /// <param name="strHtmlTitle"></param>
        /// <param name="strHtmlKey"></param>
        /// <param name="strHtmlDesc"></param>
        /// <param name="strFileList"></param>
        /// <returns></returns>
        public string EditBook(string strID, string strBookName, string strSummary, string strDate, 
                               string strPrice, string strSalePrice, string strUserID, 
                               string strContents, string strRemark, string strHtmlTitle,
                               string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string rslt = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parID.Direction = ParameterDirection.Input;
                    // Empty text maps to Guid.Empty; any other value must parse as a GUID or the
                    // constructor throws and the generic error is returned.
                    parID.Value = new Guid(strID == "" ? Guid.Empty.ToString() : strID);

                    SqlParameter parBookName = new SqlParameter("@BookName", SqlDbType.NVarChar,100);
                    parBookName.Direction = ParameterDirection.Input;
                    parBookName.Value = strBookName;

                    SqlParameter parSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    parSummary.Direction = ParameterDirection.Input;
                    parSummary.Value = strSummary;

                    SqlParameter parDate = new SqlParameter("@Date", SqlDbType.Date);
                    parDate.Direction = ParameterDirection.Input;
                    // Only the date gets a default, 1990-01-01, for empty input.
                    parDate.Value = strDate == ""?"1990-01-01": strDate;

                    // The third argument is Size, not precision or scale. Both prices are passed
                    // as the raw strings with no empty-string default.
                    SqlParameter parPrice = new SqlParameter("@Price", SqlDbType.Decimal,18);
                    parPrice.Direction = ParameterDirection.Input;
                    parPrice.Value = strPrice;

                    SqlParameter parSalePrice = new SqlParameter("@SalePrice", SqlDbType.Decimal, 18);
                    parSalePrice.Direction = ParameterDirection.Input;
                    parSalePrice.Value = strSalePrice;

                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // The user ID has no empty fallback, so it must parse as a GUID.
                    parUserID.Value = new Guid(strUserID);

                    // Size -1 makes this a varchar(max) parameter.
                    SqlParameter parContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    parContents.Direction = ParameterDirection.Input;
                    parContents.Value = strContents;

                    SqlParameter parRemark = new SqlParameter("@Remark", SqlDbType.VarChar, 500);
                    parRemark.Direction = ParameterDirection.Input;
                    parRemark.Value = strRemark;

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
                    
                    // The output parameter is last of the fourteen because the result is read back
                    // by position, as the final array element.
                    System.Data.IDataParameter[] paras = {parID,parBookName,parSummary,parDate,parPrice,parSalePrice,parUserID,parContents,
                                                            parRemark,parHtmlTitle,
                                                            parHtmlKey, parHtmlDesc,parFileList,parReturnValue};

                    db.RunProcedureNoQuery("sp_EditBook", paras, true);

                    // "1" from the procedure marks a successful save. Other text is returned as
                    // the msg, and a DBNull output ends up as an empty msg.
                    rslt = paras[paras.Length - 1].Value.ToString();

                    //返回1时，则是数据保存成功！
                    if (rslt == "1")
                    {
                        rslt = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        rslt = "{\"msg\":\"" + rslt + "\",\"data\":\"\"}";
                    }

                    // Logged after every call that passed the check, whatever the procedure
                    // returned. The log covers all inputs except strContents and strRemark.
                    lh.SaveLog("编辑总裁书籍", "编辑总裁书籍", "ID：" + strID + ";书籍名称：" + strBookName + ";简介：" + strSummary + 
                    ";日期：" + strDate + ";定价：" + strPrice + ";销售价格：" + strSalePrice +
                    ";图片URL：" + strFileList + 
                    ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc +
                    ";用户ID" + strUserID, strUserID);
                }
                else
                {
                    // A failed check returns before any parameter is built and writes no log.
                    rslt = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                rslt = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑总裁书籍", "ID：" + strID + ";书籍名称：" + strBookName + ";简介：" + strSummary + 
                    ";日期：" + strDate + ";定价：" + strPrice + ";销售价格：" + strSalePrice + ";图片URL：" + strFileList +
                    ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc +
                    ";用户ID" + strUserID, ex.ToString());
            }
            return rslt;
        }
        public string DeleteBook(string strID, string strAddUser)
        {
            string rslt = "";
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // Marks the row deleted by setting DelFlag=1 and recording the updating user
                    // and time. The row stays in the table, and because this WHERE ignores
                    // DelFlag, repeating the delete still updates one row.
                    string strSql = "update Book set DelFlag=1,UpdateUser='" + SqlQuote(strAddUser) + "',UpdateTime=GetDate()  where ID ='" + SqlQuote(strID) + "'";

                    int line = db.ExecuteSql(strSql);

                    // The related data is removed through common.DeleteData only when the UPDATE
                    // changed a row. An unknown ID changes none and returns the generic message.
                    if (line > 0)
                    {
                        common.DeleteData(strID);
                        rslt = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        rslt = "系统异常，请联系管理员!";
                        rslt = "{\"msg\":\"" + rslt + "\",\"data\":\"\"}";
                    }

                    lh.SaveLog("总裁书籍", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    rslt = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                rslt = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("总裁书籍", "ID:" + strID, ex.ToString());
            }
            return rslt;
        }

        /// <summary>
        /// Doubles single quotes so the value stays within a quoted T-SQL literal; null gives the
        /// empty string.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
