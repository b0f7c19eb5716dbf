/*
 * Serves Department rows as JSON text or DataTables: a list, a detail view, editing through
 * sp_EditDepartment, soft deletion, and a paged DataTable listing. It uses the same msg/data
 * envelope as the other services in this namespace. CheckUser gates the list, edit and delete
 * methods, exceptions are logged and turned into the generic error envelope, and detail and delete
 * call Commons for WebHtmlKey, FileList and RichText rows keyed by the DeptID. Listings join
 * FileList rows with Flag=1 as the leader photo.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;
using System.Configuration;

namespace PelviVio.Service
{
    public class Dept
    {
        /// <summary>
        /// Each instance holds its own helpers; common is used by detail and delete.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// 获取分公司列表
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strCondition"></param>
        /// <returns></returns>
        public string GetDeptList(string strUserID, string strCondition)
        {
            // An empty or null condition becomes 1=1. A supplied condition is inserted inside
            // parentheses, so it stays ANDed with the DelFlag filter.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }
            string strString;
            // Only FileList rows with Flag=1 are joined. A department with two such rows appears
            // twice, with consecutive No values. The result holds both su.Name, aliased as
            // AddUser, and the AddUser column from dt.*.
            string strSql = " select row_number() over(order by  dt.SortNo ) as No," +
                            "fl.ImageUrl as LeaderPhoto, su.Name as AddUser,dt.*  from Department dt LEFT join SysUser su " +
                            " on dt.AddUser = su.UserID left join FileList fl on dt.DeptID = fl.SourceID and fl.Flag=1 Where dt.DelFlag=0 and (" + strCondition + ") " +
                            " order by No";
            try
            {
                // The query runs only for a user that CheckUser accepts; otherwise the re-login
                // message is returned.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
                    // No rows gives the not-found message with data as an empty string.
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

                // The view is logged even for a rejected user, but not when the query throws.
                lh.SaveLog("分公司列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strString = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询分公司列表", "UserID" + strUserID, ex.ToString());
            }
            return strString;
        }

        /// <summary>
        /// 获取分公司详细信息
        /// </summary>
        /// <param name="strDeptID"></param>
        /// <returns></returns>
        public string GetDeptDetail(string strDeptID)
        {

            string strString;
            try
            {
                // There is no user check; the ID is quote-escaped before going into the literal.
                string strSql = " select * from Department where  DelFlag=0 and DeptID = '" + Commons.SqlEscape(strDeptID) + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // This uses ConvertJson.ToJson for data, and splices the html and file JSON
                    // from Commons in unquoted.
                    strString = "{\"msg\":\"Y\",\"data\":" + ConvertJson.ToJson(dt) + ",\"html\":" + common.GetHtmlKey(strDeptID) +
                                ",\"file\":" + common.GetFileList(strDeptID) + "}";
                }
                else
                {
                    strString = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                // The log uses a fixed all-zero user ID because no user is passed in.
                lh.SaveLog("分公司详细信息", "查看", "ID" + strDeptID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strString = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询分公司详细信息", "ID" + strDeptID, ex.ToString());
            }

            return strString;
        }

        /// <summary>
        /// 编辑分公司
        /// </summary>
        /// <param name="strDeptID"></param>
        /// <param name="strDeptName"></param>
        /// <param name="strLeaderName"></param>
        /// <param name="strDeptTel"></param>
        /// <param name="strDeptFax"></param>
        /// <param name="strAddress"></param>
        /// <param name="strUserID"></param>
        /// <param name="strHtmlTitle"></param>
        /// <param name="strHtmlKey"></param>
        /// <param name="strHtmlDesc"></param>
        /// <param name="strFileList"></param>
        /// <returns></returns>
        public string EditDept(string strDeptID, string strDeptName, string strLeaderName,
                                    string strDeptTel, string strDeptFax, string strAddress,
                                    string strUserID, string strContent, string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList,
            string strSignatrue, string strExp1,string strExp2)
        {
            string retstr = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    // There are sixteen parameters, assigned by index below. Signatrue, Exp1 and
                    // Exp2 come last in the method signature but take slots 8–10 here, ahead of
                    // the HTML fields and FileList. Argument order and slot order therefore
                    // differ.
                    SqlParameter[] parameters ={
					            new SqlParameter("@DeptID", SqlDbType.UniqueIdentifier),
					            new SqlParameter("@DeptName", SqlDbType.NVarChar,50),
					            new SqlParameter("@LeaderName", SqlDbType.NVarChar,50),
					            new SqlParameter("@DeptTel", SqlDbType.NVarChar,50),
					            new SqlParameter("@DeptFax", SqlDbType.NVarChar,50),
					            new SqlParameter("@Address", SqlDbType.NVarChar,100),
					            new SqlParameter("@UserID", SqlDbType.UniqueIdentifier),
					            new SqlParameter("@Contents", SqlDbType.VarChar,-1),
					            new SqlParameter("@Signatrue", SqlDbType.NVarChar,50),
					            new SqlParameter("@Exp1", SqlDbType.NVarChar,50),
					            new SqlParameter("@Exp2", SqlDbType.NVarChar,50),
					            new SqlParameter("@HtmlTitle", SqlDbType.NVarChar,100),
					            new SqlParameter("@HtmlKey", SqlDbType.NVarChar,100),
					            new SqlParameter("@HtmlDesc", SqlDbType.NVarChar,200),
					            new SqlParameter("@FileList", SqlDbType.NVarChar,2000),
					            new SqlParameter("@ReturnValue", SqlDbType.NVarChar,500)};
                    parameters[0].Direction = ParameterDirection.Input;
                    // An empty DeptID is sent as the all-zero GUID. Null or non-GUID text throws,
                    // which produces the generic error envelope.
                    parameters[0].Value = new Guid(strDeptID==""?"00000000-0000-0000-0000-000000000000":strDeptID);
                    parameters[1].Direction = ParameterDirection.Input;
                    parameters[1].Value = strDeptName;
                    parameters[2].Direction = ParameterDirection.Input;
                    parameters[2].Value = strLeaderName;
                    parameters[3].Direction = ParameterDirection.Input;
                    parameters[3].Value = strDeptTel;
                    parameters[4].Direction = ParameterDirection.Input;
                    parameters[4].Value = strDeptFax;
                    parameters[5].Direction = ParameterDirection.Input;
                    parameters[5].Value = strAddress;
                    parameters[6].Direction = ParameterDirection.Input;
                    // A user ID that is not in GUID form throws here even after CheckUser accepted
                    // it.
                    parameters[6].Value = new Guid(strUserID);
                    parameters[7].Direction = ParameterDirection.Input;
                    parameters[7].Value = strContent;
                    parameters[8].Direction = ParameterDirection.Input;
                    parameters[8].Value = strSignatrue;
                    parameters[9].Direction = ParameterDirection.Input;
                    parameters[9].Value = strExp1;
                    parameters[10].Direction = ParameterDirection.Input;
                    parameters[10].Value = strExp2;
                    parameters[11].Direction = ParameterDirection.Input;
                    parameters[11].Value = strHtmlTitle;
                    parameters[12].Direction = ParameterDirection.Input;
                    parameters[12].Value = strHtmlKey;
                    parameters[13].Direction = ParameterDirection.Input;
                    parameters[13].Value = strHtmlDesc;
                    parameters[14].Direction = ParameterDirection.Input;
                    parameters[14].Value = strFileList;
                    // This is the only output parameter; the status text from sp_EditDepartment is
                    // read back from it.
                    parameters[15].Direction = ParameterDirection.Output;
                    db.RunProcedureNoQuery("sp_EditDepartment", parameters, true);
                    // Status "1" maps to success. Any other status text becomes msg verbatim.
                    retstr = parameters[parameters.Length - 1].Value.ToString();
                    if (retstr == "1")
                    {
                        retstr = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        retstr = "{\"msg\":\"" + retstr + "\",\"data\":\"\"}";
                    }
                    // The log lists every input except Content, Exp1 and Exp2.
                    lh.SaveLog("编辑分公司数据", "编辑", "DeptID：" + strDeptID +";个性签名：" + strSignatrue + ";分公司名称：" + strDeptName + ";分公司负责人：" + strLeaderName + ";分总照片URL：" + strFileList + ";分公司电话：" 
                        + strDeptTel + ";分公司传真" + strDeptFax + ";分公司地址" + strAddress + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" 
                        + strHtmlDesc + ";用户ID" + strUserID, strUserID);

                }
                else
                {
                    retstr = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }

            }
            catch (Exception ex)
            {
                retstr = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑分公司数据", "DeptID：" + strDeptID + ";个性签名：" + strSignatrue + ";分公司名称：" + strDeptName + ";分公司负责人：" + strLeaderName + ";分总照片URL：" + strFileList + ";分公司电话："
                        + strDeptTel + ";分公司传真" + strDeptFax + ";分公司地址" + strAddress + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述："
                        + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }
            return retstr;
        }

        /// <summary>
        /// 删除分公司
        /// </summary>
        /// <param name="strDeptID"></param>
        /// <returns></returns>
        public string DeleteDept(string strDeptID, string strAddUser)
        {
            string retstr;
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // This is a soft delete: it sets DelFlag and stamps UpdateUser/UpdateTime.
                    // Both values are quote-escaped.
                    string strSql = "update Department set DelFlag=1,UpdateUser='" + Commons.SqlEscape(strAddUser) + "',UpdateTime=GetDate() where DeptID ='" + Commons.SqlEscape(strDeptID) + "'";
                    int rInt = db.ExecuteSql(strSql);
                    if (rInt > 0)
                    {
                        // Side rows are flagged only after the Department row was updated. The
                        // boolean result of DeleteData is not checked.
                        common.DeleteData(strDeptID);
                        retstr = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        // An ID that matched no row is reported with the generic system-error
                        // text.
                        retstr = "系统异常，请联系管理员!";
                        retstr = "{\"msg\":\"" + retstr + "\",\"data\":\"\"}";
                    }
                    lh.SaveLog("分公司", "删除", "DeptID:" + strDeptID, strAddUser);
                }
                else
                {
                    retstr = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                retstr = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("分公司", "DeptID:" + strDeptID, ex.ToString());
            }
            return retstr;
        }

        /// <summary>
        /// 分公司列表-主页
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public DataTable GetDeptListByDataTable(string strAddUser, string strWhere, string strPageIndex, string strPageSize)
        {
            // The method returns null when the query throws.
            DataTable dt = null;
            if (strWhere == "" || strWhere == null)
                strWhere = "1=1";
            // Page values are parsed before the try block, so their errors reach the caller.
            // Non-numeric text throws a FormatException, and a missing PageSize app setting fails
            // on ToString. A null page index converts to 0.
            int PageSize = 0;
            if (strPageSize == "" || strPageSize == null)
            {
                PageSize = Convert.ToInt32(ConfigurationManager.AppSettings["PageSize"].ToString());
            }
            else
            {
                PageSize = Convert.ToInt32(strPageSize);
            }
            int PageIndex = Convert.ToInt32(strPageIndex);
            try
            {
                // Paging filters on the row number. With PageIndex 3 and PageSize 10, the text
                // reads rownumber > (3-1)* 10, which keeps rows 21 onward, and the limit keeps 10
                // of them. strWhere is ANDed in without parentheses.
                string strSql = " select * from (" +
                                " select row_number() over(order by  dt.SortNo asc ) as rownumber, " +
                                " fl.ImageUrl,rt.Contents,dt.* " +
                                " from Department dt " +
                                " left join FileList fl on dt.DeptID = fl.SourceID and Flag = 1 " +
                                " left join RichText rt on dt.ContentID = rt.ID" +
                                " where dt.DelFlag = 0 and " + strWhere + ") a " +
                                " where rownumber > (" + PageIndex + "-1)* " + PageSize + " order by rownumber limit " + PageSize;
                dt = db.ExecuteQuery(strSql);
                // strWhere has already been defaulted, so it cannot be null here. Its quotes are
                // doubled before logging.
                lh.SaveLog("分公司列表DataTable", "查看", "查询条件：" + strWhere.Replace("'", "''"), "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                lh.SaveErr("分公司列表DataTable", "查询条件：" + strWhere.Replace("'", "''"), ex.ToString());
            }
            return dt;
        }
    }
}
