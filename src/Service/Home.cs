using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;


namespace PelviVio.Service
{
    public class Home
    {
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        #region 首页
        //首页列表
        public string GetHomeList(string strUserID, string strCondition)
        {
            if (strCondition == "" || strCondition == null) { strCondition = " 1=1 "; }
            string strRet;
            //无分页

            string sql = "select row_number() over(order by  at.SortNo ) as No,"
                + "su.Name as AddName,fl.ImageUrl as HomePhoto,pt.ProductName,at.* from Home at left join "
                + "SysUser su on at.addUser = su.UserID "
                + " left join FileList fl on at.ID = fl.SourceID and fl.Flag=1"
                + " left join Product pt on at.ProductID= pt.ProductID"
                + " where at.DelFlag=0 and (" + strCondition + ") order by No";

            try
            {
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
                lh.SaveLog("首页列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("查询首页列表", "UserID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //首页详细信息
        public string GetHomeDetail(string strID)
        {
            string strRet;
            try
            {
                string sql = "select dt.DictID as ProductTypeID, he.* from Home he "
                + "left join Product pt on he.ProductID = pt.ProductID "
                + "left join Dict dt on pt.ProductType = dt.DictID "
                + " where he.DelFlag = 0 and he.ID = '" + (strID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(sql);
                if (dt.Rows.Count > 0)
                {
                    strRet = "{\"msg\":\"Y\",\"data\":"
                        + DAL.ConvertJson.DataTableToJson(dt) + ",\"html\":"
                        + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    strRet = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                lh.SaveLog("首页详细信息", "查看", "ID" + strID, "00000000-0000-0000-0000-000000000000");
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                //记录异常日志
                lh.SaveErr("查询首页详细信息", "ID" + strID, ex.ToString());
            }
            return strRet;
        }

        //编辑首页信息
        public string EditHome(string strID, string strProductID, string strDesc,
            string strBgColor, string strFontColor, string strMoreColor,
            string strExp1, string strExp2, string strExp3, string strUserID,
            string strHtmlTitle, string strHtmlKey, string strHtmlDesc, string strFileList)
        {
            string strRet = "";
            try
            {
                //获取USerID
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parameter0 = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parameter0.Direction = ParameterDirection.Input;
                    parameter0.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);
                    SqlParameter parameter1 = new SqlParameter("@ProductID", SqlDbType.UniqueIdentifier);
                    parameter1.Direction = ParameterDirection.Input;
                    parameter1.Value = new Guid(strProductID == "" ? "00000000-0000-0000-0000-000000000000" : strProductID);
                    SqlParameter parameter2 = new SqlParameter("@Desc", SqlDbType.VarChar, -1);
                    parameter2.Direction = ParameterDirection.Input;
                    parameter2.Value = strDesc;
                    SqlParameter parameter3 = new SqlParameter("@BgColor", SqlDbType.NVarChar, 50);
                    parameter3.Direction = ParameterDirection.Input;
                    parameter3.Value = strBgColor;
                    SqlParameter parameter4 = new SqlParameter("@FontColor", SqlDbType.NVarChar, 50);
                    parameter4.Direction = ParameterDirection.Input;
                    parameter4.Value = strFontColor;
                    SqlParameter parameter5 = new SqlParameter("@MoreColor", SqlDbType.NVarChar, 50);
                    parameter5.Direction = ParameterDirection.Input;
                    parameter5.Value = strMoreColor;
                    SqlParameter parameter6 = new SqlParameter("@Exp1", SqlDbType.NVarChar, 50);
                    parameter6.Direction = ParameterDirection.Input;
                    parameter6.Value = strExp1;
                    SqlParameter parameter7 = new SqlParameter("@Exp2", SqlDbType.NVarChar, 50);
                    parameter7.Direction = ParameterDirection.Input;
                    parameter7.Value = strExp2;
                    SqlParameter parameter8 = new SqlParameter("@Exp3", SqlDbType.NVarChar, 50);
                    parameter8.Direction = ParameterDirection.Input;
                    parameter8.Value = strExp3;
                    SqlParameter parameter9 = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parameter9.Direction = ParameterDirection.Input;
                    parameter9.Value = new Guid(strUserID);
                    SqlParameter parameter10 = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    parameter10.Direction = ParameterDirection.Input;
                    parameter10.Value = strHtmlTitle;
                    SqlParameter parameter11 = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    parameter11.Direction = ParameterDirection.Input;
                    parameter11.Value = strHtmlKey;
                    SqlParameter parameter12 = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    parameter12.Direction = ParameterDirection.Input;
                    parameter12.Value = strHtmlDesc;
                    SqlParameter parameter13 = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parameter13.Direction = ParameterDirection.Input;
                    parameter13.Value = strFileList;
                    SqlParameter parameter14 = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parameter14.Direction = ParameterDirection.Output;
                    IDataParameter[] parameters = new IDataParameter[]{
                    parameter0,
                    parameter1,
                    parameter2,
                    parameter3,
                    parameter4,
                    parameter5,
                    parameter6,
                    parameter7,
                    parameter8,
                    parameter9,
                    parameter10,
                    parameter11,
                    parameter12,
                    parameter13,
                    parameter14

                };
                    db.RunProcedureNoQuery("sp_EditHome", parameters, true);
                    strRet = parameters[parameters.Length - 1].Value.ToString();
                    if (strRet == "1")
                    {

                        strRet = strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strRet = strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    lh.SaveLog("编辑首页", "编辑首页", "ID：" + strID + ";产品ID：" + strProductID + ";简介：" + strDesc
                        + ";背景图颜色：" + strBgColor + ";字体颜色：" + strFontColor + ";更多颜色：" + strMoreColor
                        + ";Exp1：" + strExp1 + ";Exp2：" + strExp2 + ";Exp3：" + strExp3
                        + ";图片URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle
                        + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc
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
                lh.SaveErr("编辑首页", "ID：" + strID + ";产品ID：" + strProductID + ";简介：" + strDesc
                        + ";背景图颜色：" + strBgColor + ";字体颜色：" + strFontColor + ";更多颜色：" + strMoreColor
                        + ";Exp1：" + strExp1 + ";Exp2：" + strExp2 + ";Exp3：" + strExp3
                        + ";图片URL：" + strFileList + ";HTML静态标题：" + strHtmlTitle
                        + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc
                        + ";用户ID" + strUserID, ex.ToString());
            }
            return strRet;
        }

        //删除
        public string DeleteHome(string strID, string strAddUser)
        {
            string strRet;
            try
            {
                if (uh.CheckUser(strAddUser))
                {

                    string sql = "update Home set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where ID ='" + (strID ?? "").Replace("'", "''") + "'";
                    int intRet = db.ExecuteSql(sql);
                    if (intRet > 0)
                    {
                        #region 删除文件表

                        common.DeleteData(strID);


                        #endregion

                        strRet = strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strRet = "系统异常，请联系管理员!";
                        strRet = strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    lh.SaveLog("首页", "删除", "ID:" + strID, strAddUser);
                }
                else
                {
                    strRet = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strRet = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("首页", "ID:" + strID, ex.ToString());
            }
            return strRet;
        }
        #endregion

        #region DataTable
        //首页列表
        public DataTable GetHomeListByDataTable(string strUserID, string strCondition)
        {
            DataTable dt = null;
            if (strCondition == "" || strCondition == null) { strCondition = " 1=1 "; }

            string sql = "select fl.ImageUrl as HomePhoto,dt.DictName as TypeName,pt.AutoNum as LinkUrl,rt.Contents,pt.ProductName,at.* from Home at "
                      + " left join FileList fl on at.ID = fl.SourceID and fl.Flag = 1"
                      + " left join Product pt on at.ProductID = pt.ProductID"
                      + " left join Dict dt on pt.ProductType = dt.DictID "
                      + " left join RichText rt on at.DescID = rt.ID"
                      + " where at.DelFlag = 0  and " + strCondition + " order by at.SortNo asc";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    dt = db.ExecuteQuery(sql);
                }

                //记录日志
                lh.SaveLog("首页列表,返回DataTable", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                //记录异常日志
                lh.SaveErr("查询首页列表返回DataTable", "UserID" + strUserID, ex.ToString());
            }
            return dt;
        }
        #endregion
    }
}
