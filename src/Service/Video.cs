/*
 * Serves company video records as JSON reply strings or DataTables, each public method building
 * SQL text or stored-procedure parameters, running it through its DbSql instance and logging the
 * call through LogHelper. Methods that take a user ID check it with UserHelper before touching
 * data, while the detail lookup runs for anyone. JSON replies carry a msg, "Y" on success or a
 * Chinese message otherwise, plus data; exceptions raised inside each try are logged with SaveErr
 * and turned into the generic system-error reply. Deletes are soft, setting DelFlag on the video
 * and its FileList rows, and reads filter on DelFlag=0.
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
    /// 公司视频
    /// </summary>
    public class Video
    {
        /// <summary>
        /// Each Video instance creates its own data, user-check, logging and common helpers; the
        /// fields are per instance, not static.
        /// </summary>
        private DbSql db = new DbSql();
        private UserHelper uh = new UserHelper();
        private LogHelper lh = new LogHelper();
        private Commons common = new Commons();

        /// <summary>
        /// 获取视频区列表
        /// </summary>
        public string GetVideoList(string strUserID, string strCondition) 
        {
            // An empty or null filter becomes the always-true 1=1 so the where clause built below
            // stays valid SQL.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            string strReturn;
            // Numbers rows by SortNo into the No column and wraps the caller's condition in
            // parentheses, so an OR inside it still sits under vi.DelFlag=0; the left join keeps
            // videos whose adding user has no SysUser row, with AddName null.
            string sql = "select row_number() over(order by  vi.SortNo ) as No,su.Name as AddName,vi.* from Video vi left join SysUser su on vi.addUser = su.UserID where vi.DelFlag=0 and (" + strCondition + ") order by No";
            try
            {
                // The user check gates only the query; the log call after the if runs whether or
                // not the check passed.
                if (uh.CheckUser(strUserID))
                {
                    DataTable _dt = db.ExecuteQuery(sql);
                    // Zero rows is reported as a not-found message with an empty data string
                    // rather than an empty array.
                    if (_dt.Rows.Count > 0)
                        strReturn = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(_dt) + "}";
                    else
                        strReturn = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                else
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                lh.SaveLog("视频区列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询视频区列表列表", "UserID" + strUserID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 获取视频区详细信息
        /// </summary>
        public string GetVideoDetail(string strID) 
        {
            string strReturn;
            try
            {
                // No user check here; Guid.Parse throws on a malformed or null ID, which the catch
                // turns into the system-error reply before any query runs.
                string sql = "select * from Video where DelFlag=0 and ID = '" + Guid.Parse(strID) + "' ";
                DataTable _dt = db.ExecuteQuery(sql);

                // Besides the row data, the reply adds html and file keys taken from Commons by
                // the same ID string.
                if (_dt.Rows.Count > 0)
                    strReturn = "{\"msg\":\"Y\",\"data\":" + ConvertJson.DataTableToJson(_dt) + ",\"html\":" + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                else
                    strReturn = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                // Logged under a fixed user ID because this method takes none from the caller.
                lh.SaveLog("视频区列表详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询视频区详细信息", "ID" + strID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 编辑视频区
        /// </summary>
        public string EditVideo(string strID, string strTitle, string strSummary, string strContents, string strUserID, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string strReturn = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter paraID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    paraID.Direction = ParameterDirection.Input;
                    // An empty ID is sent as the all-zero GUID instead of failing in the Guid
                    // constructor; a null or malformed ID throws and reaches the catch.
                    paraID.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);

                    SqlParameter paraTitle = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    paraTitle.Direction = ParameterDirection.Input;
                    paraTitle.Value = strTitle;

                    SqlParameter paraSummary = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    paraSummary.Direction = ParameterDirection.Input;
                    paraSummary.Value = strSummary;

                    // Size -1 declares varchar(max), so Contents has no length cap here, unlike
                    // the other text parameters.
                    SqlParameter paraContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    paraContents.Direction = ParameterDirection.Input;
                    paraContents.Value = strContents;

                    SqlParameter paraUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    paraUserID.Direction = ParameterDirection.Input;
                    // Unlike the ID, the user ID gets no empty-string mapping; CheckUser has
                    // already run on it above.
                    paraUserID.Value = new Guid(strUserID);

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

                    // Output parameter that sp_EditVideo fills with its result text.
                    SqlParameter paraReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    paraReturnValue.Direction = ParameterDirection.Output;

                    // The output parameter must stay last in this array, because its value is read
                    // back below by position.
                    IDataParameter[] paras = { paraID, paraTitle, paraSummary, paraContents, paraUserID, paraHtmlTitle, paraHtmlKey, paraHtmlDesc, paraFileList, paraReturnValue };
                    db.RunProcedureNoQuery("sp_EditVideo", paras, true);
                    strReturn = paras[paras.Length - 1].Value.ToString();

                    // A result of "1" means success; any other text from the procedure is passed
                    // to the caller as the msg value.
                    if (strReturn == "1")
                        strReturn = "{\"msg\":\"Y\",\"data\":\"\"}";
                    else
                        strReturn = "{\"msg\":\"" + strReturn + "\",\"data\":\"\"}";

                    // The log entry records every edited field except Contents, together with the
                    // user ID.
                    lh.SaveLog("编辑视频区", "编辑企业荣誉", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary + ";URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, strUserID);
                }
                else
                {
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑视频区", "ID：" + strID + ";标题：" + strTitle + ";简介：" + strSummary + ";URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 删除视频区
        /// </summary>
        public string DeleteVideo(string strID, string strAddUser)
        {
            string strReturn;
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // Soft delete as one batch of two updates: the video row and every FileList
                    // row whose SourceID is this video get DelFlag=1 plus the deleting user and
                    // time. Both IDs go through Guid.Parse first, so non-GUID input throws before
                    // any SQL is sent.
                    string sql = "update Video set DelFlag=1,UpdateUser='" + Guid.Parse(strAddUser) + "',UpdateTime=GetDate()  where ID ='" + Guid.Parse(strID) + "';  update FileList set DelFlag = 1, UpdateUser = '" + Guid.Parse(strAddUser) + "', UpdateTime = GetDate() where SourceID = '" + Guid.Parse(strID) + "' ";
                    int count = db.ExecuteSql(sql);
                    // Commons.DeleteData runs only when the batch reports at least one affected
                    // row; a zero count, such as for an unknown ID, gives the system-error reply.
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
                    lh.SaveLog("视频区", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strReturn = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strReturn = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("视频区", "ID:" + strID, ex.ToString());
            }
            return strReturn;
        }//end

        /// <summary>
        /// 分页获取视频区列表,返回DataTable
        /// </summary>
        public DataTable GetVideoListByDataTable(string strUserID, string strCondition, string strPageIndex, string strPageSize)
        {
            string sql;
            DataTable _dt = null;
            int intPageSize = 0;
            // These conversions sit outside the try, so an empty or non-numeric page value or a
            // missing PageSize setting throws to the caller instead of returning null; a null page
            // index converts to 0.
            if (strPageSize == "" || strPageSize == null)
                intPageSize = Convert.ToInt32(ConfigurationManager.AppSettings["PageSize"].ToString());
            else
                intPageSize = Convert.ToInt32(strPageSize);
            int intPageIndex = Convert.ToInt32(strPageIndex);
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            // Paging example: page 3 of size 10 gives rownumber > (3-1)*10 = 20 with limit 10,
            // rows 21 to 30 by newest addTime; page 0 gives rownumber > -10, the first page.
            // FileList is joined twice, Flag 4 as ImageUrl and Flag 2 as VideoUrl, so a video with
            // several matching files yields one row per combination.
            sql = "select * from (select row_number() over(order by  vd.addTime DESC ) as rownumber, fl.ImageUrl,fl2.ImageUrl as VideoUrl,vd.* from Video vd left join FileList fl on vd.ID = fl.SourceID and fl.Flag = 4 left join FileList fl2 on vd.ID = fl2.SourceID and fl2.Flag = 2 where vd.DelFlag=0 and " +strCondition+ " ) a where rownumber > ("+intPageIndex+ "-1)* " + intPageSize+ " order by rownumber limit " + intPageSize;

            try
            {
                // The table stays null both when the user check fails and when the query throws,
                // so callers must handle a null result.
                if (uh.CheckUser(strUserID))
                {
                    _dt = db.ExecuteQuery(sql);
                }
                lh.SaveLog("视频区列表,返回DataTable", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("查询视频区列表返回DataTable", "UserID" + strUserID, ex.ToString());
            }
            return _dt;
        }//end

    }//end class
}
