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
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        public string GetHonorList(string strUserID, string strCondition)
        {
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
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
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
                lh.SaveLog("企业荣誉列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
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
            string strResult = "";
            try
            {
                string strSql = "select * from Honor where DelFlag=0 and ID = '" + (strID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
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
            string strResult = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter pm1 = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    pm1.Direction = ParameterDirection.Input;
                    pm1.Value = new System.Guid(strID == "" ? System.Guid.Empty.ToString() : strID);

                    SqlParameter pm2 = new SqlParameter("@Title", SqlDbType.NVarChar, 100);
                    pm2.Direction = ParameterDirection.Input;
                    pm2.Value = strTitle;

                    SqlParameter pm3 = new SqlParameter("@Summary", SqlDbType.NVarChar, 250);
                    pm3.Direction = ParameterDirection.Input;
                    pm3.Value = strSummary;


                    SqlParameter pm5 = new SqlParameter("@Date", SqlDbType.Date);
                    pm5.Direction = ParameterDirection.Input;
                    pm5.Value = strDate == "" ? "1990-01-01" : strDate;

                    SqlParameter pm6 = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    pm6.Direction = ParameterDirection.Input;
                    pm6.Value = new System.Guid(strUserID);

                    SqlParameter pm8 = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    pm8.Direction = ParameterDirection.Input;
                    pm8.Value = strContents;

                    SqlParameter pm9 = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    pm9.Direction = ParameterDirection.Input;
                    pm9.Value = strHtmlTitle;

                    SqlParameter pm10 = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    pm10.Direction = ParameterDirection.Input;
                    pm10.Value = strHtmlKey;

                    SqlParameter pm11 = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    pm11.Direction = ParameterDirection.Input;
                    pm11.Value = strHtmlDesc;

                    SqlParameter pm12 = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    pm12.Direction = ParameterDirection.Input;
                    pm12.Value = strFileList;

                    SqlParameter pm14 = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    pm14.Direction = ParameterDirection.Output;

                    IDataParameter[] ps = { pm1, pm2, pm3, pm5, pm6, pm8, pm9, pm10, pm11, pm12, pm14 };
                    db.RunProcedureNoQuery("sp_EditHonor", ps, true);

                    strResult = ps[ps.Length - 1].Value.ToString();
                    if (strResult == "1")
                    {
                        strResult = strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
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
            string strResult = "";
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    string strSql = "update Honor set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where ID ='" + (strID ?? "").Replace("'", "''") + "'";
                    int intResult = db.ExecuteSql(strSql);
                    if (intResult > 0)
                    {
                        common.DeleteData(strID);
                        strResult = strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = "系统异常，请联系管理员!";
                        strResult = strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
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
            string strSql = "";
            DataTable dt = null;

            int intPageSize = 0;
            int intPageIndex = 1;
            if (strPageSize == "" || strPageSize == null)
            {
                intPageSize = 1000;
            }
            else
            {
                intPageSize = Convert.ToInt32(strPageSize);
            }
            if (strPageIndex != "")
            {
                intPageIndex = Convert.ToInt32(strPageIndex);
            }
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }

            strSql = "select "+
                   " * from (select row_number() over(order by  hn.SortNo asc ) as rownumber, fl.ImageUrl, hn.* from Honor hn left join FileList fl on hn.ID = fl.SourceID and fl.Flag = 1 where hn.DelFlag = 0 and "
                    + strCondition + " ) a where rownumber > (" + intPageIndex + "-1)* " + intPageSize
                    + " order by rownumber limit " + intPageSize;

            try
            {
                if (uh.CheckUser(strUserID))
                {
                    dt = db.ExecuteQuery(strSql);
                }

                lh.SaveLog("企业荣誉列表,返回DataTable", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                lh.SaveErr("查询企业荣誉列表返回DataTable", "UserID" + strUserID, ex.ToString());
            }
            return dt;
        }


    }

}
