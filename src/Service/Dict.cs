/*
 * Handles dictionary entries in the Dict table, grouped by DictType, for code callers and JSON
 * clients. GetDictListByTable returns a DataTable of entries with IsExpire=1, joined to their
 * Flag=1 file, without a user check. The string methods wrap their results in the {"msg","data"}
 * JSON used by the other services. The type, list, edit and delete calls are gated by
 * UserHelper.CheckUser, while the detail call uses the user ID only for logging. Edits go through
 * sp_EditDict. A delete sets the row's DelFlag before Commons.DeleteData removes its file data.
 * Exceptions inside each try are logged with SaveErr and answered with the system-error message,
 * or with a null table.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;

namespace PelviVio.Service
{
    public class Dict
    {
        /// <summary>
        /// Helper instances shared by every method of this object.
        /// </summary>
        DbSql db = new DbSql();
        LogHelper lh = new LogHelper();
        UserHelper uh = new UserHelper();
        Commons common = new Commons();

        #region DataTable
        //列表DataTable
        public DataTable GetDictListByTable(string strWhere)
        {
            // dt stays null when the query throws, so callers must handle a null table as well as
            // an empty one.
            DataTable dt = null;
            //如果没有条件，则传递条件为真
            if (strWhere == "" || strWhere == null) { strWhere = " 1=1 "; }

            // The 1=1 default is applied before the try, so the Replace calls in both logging
            // paths never see a null condition.
            try
            {
                //注意：首先把字典的ID和文件表的查找出来，然后再连接
                string strSql = "select "
                 + "fl.ImageUrl,fl.FileName,dt.* from Dict dt "
                 + "left join FileList fl on dt.DictID = fl.SourceID and fl.Flag = 1 "
                 + "where dt.DelFlag=0 and IsExpire=1 and (" + strWhere + ") order by "
                 + "[sortno] asc";

                // The left join keeps entries that have no file. An entry with several FileList
                // rows where Flag = 1 appears once per such row. Only rows with IsExpire=1 are
                // returned. The caller's condition may use the dt and fl aliases.
                dt = db.ExecuteQuery(strSql);
                //记录日志
                lh.SaveLog("字典列表DataTable", "查看", "Where" + strWhere.Replace("'", "''"), "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                //记录异常日志
                lh.SaveErr("字典列表DataTable", "Where" + strWhere.Replace("'", "''"), ex.ToString());
            }
            return dt;
        }
        #endregion

        #region 字典
        //字典类别
        public string GetDictType(string strUserID)
        {
            string strRet;
            // There is no ORDER BY, so types come back in whatever order the database returns.
            string sql = "select * from DictType where DelFlag=0 ";
            try
            {
                // Only a user accepted by CheckUser gets the type list. The log call below runs
                // either way.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(sql);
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
                lh.SaveLog("获取字典类别", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("获取字典类别", "UserID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //字典列表
        public string GetDictList(string strWhere, string strUserID)
        {
            string strRet = "";
            //如果没有条件，则传递条件为真
            if (strWhere == "" || strWhere == null) { strWhere = " 1=1 "; }
            try
            {
                if (uh.CheckUser(strUserID))
                {

                    // No numbers the rows by DictTypeID, then sortNo, and the result follows that
                    // order. TypeName comes from DictType. IsExpires is a display column that
                    // holds 是 when IsExpire=1 and 否 otherwise. Unlike GetDictListByTable, entries
                    // with any IsExpire value are listed here.
                    string strSql = "select "
                    + " row_number() over(order by  DictTypeID asc,sortNo asc) as No,dt.TypeName, dict.*, (case when IsExpire=1 then '是' else '否' end) as IsExpires from Dict dict left join "
                    + "DictType dt on dict.DictTypeID = dt.TypeID where dict.DelFlag = 0 and  (" + strWhere + ") order by"
                    + "[No] asc";

                    DataTable dt = db.ExecuteQuery(strSql);
                    // An empty result gives the not-found message with an empty-string data field.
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
                lh.SaveLog("字典列表DataTable", "查看", "Where" + strWhere.Replace("'", "''"), strUserID);
            }
            catch (Exception ex)
            {
                // Errors here are logged under the same label as GetDictListByTable, with quotes
                // in the condition doubled.
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("字典列表DataTable", "Where" + strWhere.Replace("'", "''"), ex.ToString());
            }
            return strRet;
        }

        //字典详细信息
        public string GetDictDetail(string strDictID, string strUserID)
        {
            string strRet;
            try
            {
                // There is no CheckUser call, and strUserID only tags the log. Because of the
                // IsExpire=1 filter, an entry that GetDictList lists with IsExpire other than 1 is
                // reported here as not found.
                string sql = "select * from Dict where DelFlag=0 and IsExpire=1 and DictID = '" + (strDictID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(sql);
                if (dt.Rows.Count > 0)
                {
                    // The html and file members are fetched from Commons by DictID and placed
                    // beside the row data.
                    strRet = "{\"msg\":\"Y\",\"data\":"
                        + DAL.ConvertJson.DataTableToJson(dt) + ",\"html\":"
                        + common.GetHtmlKey(strDictID) + ",\"file\":" + common.GetFileList(strDictID) + "}";
                }
                else
                {
                    strRet = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                lh.SaveLog("字典详细信息", "查看", "ID" + strDictID, strUserID);
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("查询字典的详细信息", "ID" + strDictID, ex.ToString());
            }
            return strRet;
        }

        //编辑字典信息
        public string EditDict(string strDictID, string strDictName, string strDictTypeID, string strDictDesc,
            string strIsExpire, string strFileList, string strUserID, string strHtmlTitle, string strHtmlKey, string strHtmlDesc)
        {
            string strRet = "";
            try
            {
                //获取USerID
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parDictID = new SqlParameter("@DictID", SqlDbType.UniqueIdentifier);
                    parDictID.Direction = ParameterDirection.Input;
                    // Both Guid fields map an empty string to the all-zero Guid to avoid the
                    // FormatException that new Guid("") throws. Null or malformed values still
                    // throw and land in the catch.
                    parDictID.Value = new Guid(strDictID == "" ? "00000000-0000-0000-0000-000000000000" : strDictID);
                    SqlParameter parDictName = new SqlParameter("@DictName", SqlDbType.NVarChar, 50);
                    parDictName.Direction = ParameterDirection.Input;
                    parDictName.Value = strDictName;
                    SqlParameter parDictTypeID = new SqlParameter("@DictTypeID", SqlDbType.UniqueIdentifier);
                    parDictTypeID.Direction = ParameterDirection.Input;
                    parDictTypeID.Value = new Guid(strDictTypeID == "" ? "00000000-0000-0000-0000-000000000000" : strDictTypeID);
                    SqlParameter parDictDesc = new SqlParameter("@DictDesc", SqlDbType.NVarChar, 250);
                    parDictDesc.Direction = ParameterDirection.Input;
                    parDictDesc.Value = strDictDesc;
                    SqlParameter parIsExpire = new SqlParameter("@IsExpire", SqlDbType.Bit);
                    parIsExpire.Direction = ParameterDirection.Input;
                    // The string is passed as the value of a Bit parameter and converted only when
                    // the procedure is called. A value that conversion rejects ends in the
                    // system-error reply.
                    parIsExpire.Value = strIsExpire;
                    SqlParameter parFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parFileList.Direction = ParameterDirection.Input;
                    parFileList.Value = strFileList;
                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // The user ID must parse as a Guid even though CheckUser has already accepted
                    // it.
                    parUserID.Value = new Guid(strUserID);
                    SqlParameter parHtmlTitle = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    parHtmlTitle.Direction = ParameterDirection.Input;
                    parHtmlTitle.Value = strHtmlTitle;
                    SqlParameter parHtmlKey = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    parHtmlKey.Direction = ParameterDirection.Input;
                    parHtmlKey.Value = strHtmlKey;
                    SqlParameter parHtmlDesc = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    parHtmlDesc.Direction = ParameterDirection.Input;
                    parHtmlDesc.Value = strHtmlDesc;
                    SqlParameter parReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parReturnValue.Direction = ParameterDirection.Output;
                    // parReturnValue must stay last, because the result is read from the final
                    // slot of this array.
                    IDataParameter[] parameters = new IDataParameter[]{
                    parDictID,
                    parDictName,
                    parDictTypeID,
                    parDictDesc,
                    parIsExpire,
                    parFileList,
                    parUserID,
                    parHtmlTitle,
                    parHtmlKey,
                    parHtmlDesc,
                    parReturnValue
                };
                    db.RunProcedureNoQuery("sp_EditDict", parameters, true);
                    // The output "1" means success. Any other value is shown to the client as msg,
                    // and a DBNull output gives an empty msg.
                    strRet = parameters[parameters.Length - 1].Value.ToString();
                    if (strRet == "1")
                    {

                        strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    // The HTML title, key and description go to the procedure but are left out of
                    // this log line.
                    lh.SaveLog("字典", "编辑字典信息", "ID：" + strDictID + ";字典名称：" + strDictName + ";字典类型：" + strDictTypeID
                        + ";字典描述：" + strDictDesc + ";是否有效：" + strIsExpire + ";URL：" + strFileList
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
                lh.SaveErr("编辑字典信息", "ID：" + strDictID + ";字典名称：" + strDictName + ";字典类型：" + strDictTypeID
                        + ";字典描述：" + strDictDesc + ";是否有效：" + strIsExpire + ";URL：" + strFileList
                        + ";用户ID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //删除
        public string DeleteDict(string strID, string strAddUser)
        {
            string strRet;
            try
            {
                if (uh.CheckUser(strAddUser))
                {

                    // The delete is soft and matches on DictID. The WHERE clause ignores DelFlag,
                    // so repeating the delete still affects one row and succeeds.
                    string sql = "update Dict set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where DictID ='" + (strID ?? "").Replace("'", "''") + "'";
                    int intRet = db.ExecuteSql(sql);
                    if (intRet > 0)
                    {
                        #region 删除文件表
                        // File data is removed only after a row was flagged, so an unknown ID
                        // leaves file data untouched.
                        common.DeleteData(strID);
                        #endregion

                        strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        // When no row is updated, the reply is the same system-error text an
                        // exception would produce.
                        strRet = "系统异常，请联系管理员!";
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    lh.SaveLog("字典", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strRet = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("字典", "ID:" + strID, ex.ToString());
            }
            return strRet;
        }
        #endregion
    }
}
