/*
 * Manages customer witness records and their type list, returning JSON reply strings for list,
 * detail, edit and delete and DataTables for the paged reads. The list, edit, delete and type-page
 * methods check the caller with UserHelper; the detail, paged witness list and JSON list run
 * without a check. Writes go through the sp_EditWitness stored procedure with typed parameters,
 * deletes set DelFlag on the witness and its FileList rows, and reads filter on DelFlag=0. Witness
 * types are Dict rows under one fixed DictTypeID that three queries repeat, so changing it means
 * changing all three.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;

using PelviVio.Models;
using PelviVio.DAL;

namespace PelviVio.Service
{
    /// <summary>
    /// 客户见证
    /// </summary>
    public class Witness
    {
        /// <summary>
        /// Each Witness instance creates its own data, user-check, logging and common helpers.
        /// </summary>
        private DbSql db = new DbSql();
        private UserHelper uh = new UserHelper();
        private LogHelper lh = new LogHelper();
        private Commons common = new Commons();
        /// <summary>
        /// 获取客户见证列表
        /// </summary>
        public string GetWitnessList(string strUserID, string strCondition) 
        {
            // An empty or null filter becomes 1=1 so the outer where clause stays valid SQL.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            string strReturn;
            // Joins the adding user, type name, product name and the Flag 1 file as WitnessPhoto
            // inside a derived table, then applies the caller's condition to the outer query, so
            // the condition may name aliases such as TypeName or No. Numbering happens before the
            // filter, so No can skip values in the result, for example 1, 4, 7.
            string sql = "select * from (select row_number() over(order by  at.SortNo ) as No,su.Name as AddName,dt.DictName as TypeName,pt.ProductName, fl.ImageUrl as WitnessPhoto,at.* from Witness at left join SysUser su on at.addUser = su.UserID   left join Dict dt on at.TypeID=dt.DictID left join FileList fl on at.ID = fl.SourceID and fl.Flag=1  left join Product pt on at.ProductID= pt.ProductID where at.DelFlag=0 ) A where " + strCondition + " order by No";
            try
            {
                // Only the query is gated; the log call below runs whether or not the user check
                // passed.
                if (uh.CheckUser(strUserID))
                {
                    DataTable _dt = db.ExecuteQuery(sql);
                    if (_dt.Rows.Count > 0)
                        strReturn = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(_dt) + "}";
                    else
                        strReturn = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                else
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                lh.SaveLog("客户见证列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询客户见证列表", "UserID" + strUserID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 获取客户见证详细信息
        /// </summary>
        public string GetWitnessDetail(string strID) 
        {
            string strReturn;
            try
            {
                // No user check; Guid.Parse throws on a null or malformed ID, which the catch
                // turns into the system-error reply.
                string sql = "select * from Witness where DelFlag=0 and ID = '" + Guid.Parse(strID) + "' ";
                DataTable _dt = db.ExecuteQuery(sql);

                // The reply adds html and file keys from Commons looked up by the same ID string.
                if (_dt.Rows.Count > 0)
                    strReturn = "{\"msg\":\"Y\",\"data\":" + ConvertJson.DataTableToJson(_dt) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                else
                    strReturn = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                lh.SaveLog("客户见证详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询客户见证详细信息", "ID" + strID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 编辑客户见证
        /// </summary>
        public string EditWitness(string strID, string strCustomerName, string strName, string strTitle, string strSummary, string strArea, string strTrade, string strCource, string strRemark, string strUserID, string strContents, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList,string strTypeID,string strProductID)
        {
            string strReturn = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter paraID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    paraID.Direction = ParameterDirection.Input;
                    // An empty ID is sent as the all-zero GUID; a null or malformed ID throws into
                    // the catch.
                    paraID.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);

                    SqlParameter paraCustomerName = new SqlParameter("@CustomerName", SqlDbType.NVarChar, 100);
                    paraCustomerName.Direction = ParameterDirection.Input;
                    paraCustomerName.Value = strCustomerName;

                    SqlParameter paraName = new SqlParameter("@Name", SqlDbType.NVarChar, 100);
                    paraName.Direction = ParameterDirection.Input;
                    paraName.Value = strName;

                    SqlParameter paraTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    paraTitle.Direction = ParameterDirection.Input;
                    paraTitle.Value = strTitle;

                    SqlParameter paraSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    paraSummary.Direction = ParameterDirection.Input;
                    paraSummary.Value = strSummary;

                    SqlParameter paraArea = new SqlParameter("@Area", SqlDbType.NVarChar, 250);
                    paraArea.Direction = ParameterDirection.Input;
                    paraArea.Value = strArea;

                    SqlParameter paraTrade = new SqlParameter("@Trade", SqlDbType.NVarChar, 250);
                    paraTrade.Direction = ParameterDirection.Input;
                    paraTrade.Value = strTrade;

                    SqlParameter paraCource = new SqlParameter("@Cource", SqlDbType.NVarChar, 250);
                    paraCource.Direction = ParameterDirection.Input;
                    paraCource.Value = strCource;

                    SqlParameter paraRemark = new SqlParameter("@Remark", SqlDbType.NVarChar, 250);
                    paraRemark.Direction = ParameterDirection.Input;
                    paraRemark.Value = strRemark;

                    SqlParameter paraUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    paraUserID.Direction = ParameterDirection.Input;
                    // An empty user ID also maps to the all-zero GUID, though CheckUser has
                    // already run on the original value.
                    paraUserID.Value = new Guid(strUserID==""?"00000000-0000-0000-0000-000000000000":strUserID);

                    // Size -1 declares varchar(max), so Contents has no length cap here.
                    SqlParameter paraContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    paraContents.Direction = ParameterDirection.Input;
                    paraContents.Value = strContents;

                    SqlParameter paraHtmlTitle = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    paraHtmlTitle.Direction = ParameterDirection.Input;
                    paraHtmlTitle.Value = strHtmlTitle;

                    SqlParameter paraHtmlKey = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    paraHtmlKey.Direction = ParameterDirection.Input;
                    paraHtmlKey.Value = strHtmlKey;

                    SqlParameter paraHtmlDesc = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    paraHtmlDesc.Direction = ParameterDirection.Input;
                    paraHtmlDesc.Value = strHtmlDesc;

                    SqlParameter paraFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    paraFileList.Direction = ParameterDirection.Input;
                    paraFileList.Value = strFileList;

                    SqlParameter paraTypeID = new SqlParameter("@TypeID", SqlDbType.UniqueIdentifier);
                    paraTypeID.Direction = ParameterDirection.Input;
                    // The type ID maps null as well as empty to the all-zero GUID, while ID, user
                    // ID and product ID map only the empty string, so a null in those throws.
                    paraTypeID.Value =new Guid(strTypeID==""||strTypeID==null?"00000000-0000-0000-0000-000000000000":strTypeID);

                    SqlParameter paraProductID = new SqlParameter("@ProductID", SqlDbType.UniqueIdentifier);
                    paraProductID.Direction = ParameterDirection.Input;
                    paraProductID.Value = new Guid(strProductID==""?"00000000-0000-0000-0000-000000000000":strProductID);

                    SqlParameter paraReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    paraReturnValue.Direction = ParameterDirection.Output;

                    // Eighteen parameters with the output last; it is read back below by position,
                    // so it must stay at the end.
                    IDataParameter[] paras = { paraID, paraCustomerName, paraName, paraTitle, paraSummary, paraArea, paraTrade, paraCource, paraRemark, paraUserID, paraContents, paraHtmlTitle, paraHtmlKey, paraHtmlDesc, paraFileList,paraTypeID,paraProductID, paraReturnValue };
                    db.RunProcedureNoQuery("sp_EditWitness", paras, true);
                    strReturn = paras[paras.Length - 1].Value.ToString();

                    // A result of "1" means success; any other procedure text becomes the msg
                    // value.
                    if (strReturn == "1")
                        strReturn = "{\"msg\":\"Y\",\"data\":\"\"}";
                    else
                        strReturn = "{\"msg\":\"" + strReturn + "\",\"data\":\"\"}";

                    // The log text records every field except Remark, Contents, type and product.
                    lh.SaveLog("编辑客户见证", "编辑客户见证", "ID：" + strID + ";企业名称：" + strCustomerName + ";姓名：" + strName + ";标题：" + strTitle + ";简介：" + strSummary + ";区域：" + strArea + ";行业：" + strTrade + ";课程：" + strCource + ";视频图片URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, strUserID);
                }
                else
                {
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑客户见证", "ID：" + strID + ";企业名称：" + strCustomerName + ";姓名：" + strName + ";标题：" + strTitle + ";简介：" + strSummary + ";区域：" + strArea + ";行业：" + strTrade + ";课程：" + strCource + ";视频图片URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 删除客户见证
        /// </summary>
        public string DeleteWitness(string strID, string strAddUser) 
        {
            string strReturn;
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // Soft delete in one batch: the witness and every FileList row whose SourceID
                    // is this witness get DelFlag=1 plus the deleting user and time; both IDs are
                    // parsed as GUIDs first, so bad input throws before SQL runs.
                    string sql = "update Witness set DelFlag=1,UpdateUser='" + Guid.Parse(strAddUser) + "',UpdateTime=GetDate()  where ID ='" + Guid.Parse(strID) + "'; update FileList set DelFlag = 1, UpdateUser = '" + Guid.Parse(strAddUser) + "', UpdateTime = GetDate() where SourceID = '" + Guid.Parse(strID) + "' ";
                    int count = db.ExecuteSql(sql);
                    // Commons.DeleteData runs only when the batch reports affected rows; zero
                    // gives the system-error reply.
                    if (count > 0)
                    {
                        common.DeleteData(strID);
                        strReturn = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strReturn = "系统异常，请联系管理员!";
                        strReturn = "{\"msg\":\"" + strReturn + "\",\"data\":\"\"}";
                    }
                    lh.SaveLog("客户见证", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("客户见证", "ID:" + strID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 分页获取客户见证类别,返回DataTable
        /// </summary>
        public DataTable GetWitnessTypeByDataTable(string strUserID, string strCondition, string strPageIndex, string strPageSize)
        {
            string sql;
            DataTable _dt = null;
            int intPageSize = 0;
            // Parsing happens outside the try, so bad page values or a missing PageSize setting
            // throw to the caller; a null page index converts to 0.
            if (strPageSize == "" || strPageSize == null)
                intPageSize = Convert.ToInt32(ConfigurationManager.AppSettings["PageSize"].ToString());
            else
                intPageSize = Convert.ToInt32(strPageSize);
            int intPageIndex = Convert.ToInt32(strPageIndex);
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // Reads witness types, not witnesses: Dict rows under the fixed DictTypeID with
            // DelFlag=0 and IsExpire=1, ordered by SortNo ascending, each with its Flag 1 image.
            // Page 2 of size 5 gives rownumber > (2-1)*5 = 5 with limit 5, rows 6 to 10.
            sql = "select * from (select row_number() over(order by  dt.SortNo asc ) as rownumber,fl.ImageUrl, dt.* from Dict dt left join FileList fl on dt.DictID = fl.SourceID  and fl.Flag = 1 where dt.DelFlag=0 and IsExpire=1 and dt.DictTypeID = 'A46B6731-B1D4-4347-86D7-84F0B7321964' and " +strCondition+ ") A where rownumber > ("+intPageIndex+ "-1)* " + intPageSize + " order by rownumber limit " + intPageSize;

            try
            {
                // The table stays null when the user check fails or the query throws.
                if (uh.CheckUser(strUserID))
                {
                    _dt = db.ExecuteQuery(sql);
                }
                lh.SaveLog("图片区类别列表,返回DataTable", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("查询图片区类别列表返回DataTable", "UserID" + strUserID, ex.ToString());
            }
            return _dt;
        }//end

        /// <summary>
        /// 分页获取客户见证列表,返回DataTable
        /// </summary>
        public DataTable GetWitnessListByDataTable(string strUserID, string strCondition, string strPageIndex, string strPageSize)
        {
            string sql;
            DataTable _dt = null;
            // Blank user ID and page index get defaults so the log has a user ID and paging starts
            // at page 1; this method has no user check.
            if (strUserID == null || strUserID == "")
            {
                strUserID = "00000000-0000-0000-0000-000000000000";
            }
            int intPageSize = 0;
            if (strPageSize == "" || strPageSize == null)
                intPageSize = Convert.ToInt32(ConfigurationManager.AppSettings["PageSize"].ToString());
            else
                intPageSize = Convert.ToInt32(strPageSize);
            if (strPageIndex == null || strPageIndex == "")
            {
                strPageIndex = "1";
            }
            int intPageIndex = Convert.ToInt32(strPageIndex);
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // Page 1 of size 20 gives rownumber > (1-1)*20 = 0 with limit 20, the 20 newest
            // witnesses by addTime; the type filter uses the same fixed DictTypeID as the type
            // query above.
            sql = "select * from (select row_number() over(order by  ws.addTime DESC ) as rownumber, fl.ImageUrl,dt.DictName as TypeName,ws.*  from Witness ws left join FileList fl on ws.ID = fl.SourceID and fl.Flag = 1 left join Dict dt on ws.TypeID = dt.DictID  where ws.DelFlag = 0 and DictTypeID='A46B6731-B1D4-4347-86D7-84F0B7321964' and " + strCondition + " )A where rownumber > (" + intPageIndex + "-1)* " + intPageSize + " order by rownumber limit " + intPageSize;

            try
            {
                // Runs for any caller; the table is null only if the query throws.
                _dt = db.ExecuteQuery(sql);
                lh.SaveLog("图片区列表,返回DataTable", "查看", "", strUserID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("查询图片区列表返回DataTable", "", ex.ToString());
            }
            return _dt;
        }//end

        /// <summary>
        /// 获取客户见证列表,返回JSON
        /// </summary>
        public string GetWitnessListByJson(string strCondition)
        {
            string sql;
            string strReturn = "";

            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // No paging or user check: every matching witness with its type name and Flag 1 image,
            // newest AddTime first.
            sql = "select fl.ImageUrl,dt.DictName as TypeName,ws.* from Witness ws left join FileList fl on ws.ID = fl.SourceID and fl.Flag = 1 left join Dict dt on ws.TypeID = dt.DictID  where ws.DelFlag = 0 and DictTypeID='A46B6731-B1D4-4347-86D7-84F0B7321964'  and " + strCondition + " order by ws.AddTime desc ";

            // The SQL text is written out through SaveFile before the try, so an exception there
            // is not caught by this method.
            lh.SaveFile(sql);

            try
            {
                DataTable _dt = db.ExecuteQuery(sql);
                // Zero rows gives the not-found message with an empty data string.
                if (_dt.Rows.Count > 0)
                    strReturn = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(_dt) + "}";
                else
                    strReturn = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("获取静态页面活动图片集返回JOSN", "", ex.ToString());
            }
            return strReturn;
        }//end

    }//end class
}
