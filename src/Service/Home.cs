/*
 * Works on Home rows, each linked to a product and shown with an image. The list queries join Home
 * to FileList for the Flag=1 image and to Product for the product name. The DataTable form also
 * joins Dict for the product type name and RichText for the description text. The JSON methods
 * share the {"msg","data"} replies, the CheckUser gate and the LogHelper logging of the other
 * services. sp_EditHome handles edits, and a delete sets DelFlag and then calls
 * Commons.DeleteData.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PelviVio.DAL;


namespace PelviVio.Service
{
    public class Home
    {
        /// <summary>
        /// Helper instances shared by every method of this object.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();

        #region 首页
        //首页列表
        public string GetHomeList(string strUserID, string strCondition)
        {
            // A missing condition becomes 1=1. Otherwise the text goes inside parentheses and may
            // refer to the at, su, fl and pt aliases.
            if (strCondition == "" || strCondition == null) { strCondition = " 1=1 "; }
            string strRet;
            //无分页

            string sql = "select row_number() over(order by  at.SortNo ) as No,"
                + "su.Name as AddName,fl.ImageUrl as HomePhoto,pt.ProductName,at.* from Home at left join "
                + "SysUser su on at.addUser = su.UserID "
                + " left join FileList fl on at.ID = fl.SourceID and fl.Flag=1"
                + " left join Product pt on at.ProductID= pt.ProductID"
                + " where at.DelFlag=0 and (" + strCondition + ") order by No";

            // No follows at.SortNo. HomePhoto comes from a FileList row with Flag=1 and
            // ProductName from Product. A row with several such file rows appears once per file,
            // and each copy gets its own No.
            try
            {
                // The query runs only for a user accepted by CheckUser, but the view is logged
                // either way.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(sql);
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
                lh.SaveLog("首页列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including in SaveLog, replaces the reply with this
                // message.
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
                // ProductTypeID is reached through two left joins, Home to Product and then
                // Product.ProductType to Dict. It is null when the product or its type row is
                // missing, and he.* supplies the remaining columns.
                string sql = "select dt.DictID as ProductTypeID, he.* from Home he "
                + "left join Product pt on he.ProductID = pt.ProductID "
                + "left join Dict dt on pt.ProductType = dt.DictID "
                + " where he.DelFlag = 0 and he.ID = '" + (strID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(sql);
                if (dt.Rows.Count > 0)
                {
                    // The html and file members are looked up in Commons with the same ID and
                    // appended beside the row data.
                    strRet = "{\"msg\":\"Y\",\"data\":"
                        + DAL.ConvertJson.DataTableToJson(dt) + ",\"html\":"
                        + common.GetHtmlKey(strID) + ",\"file\":" + common.GetFileList(strID) + "}";
                }
                else
                {
                    strRet = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                // As in the other detail methods, no user check is made and the view is logged
                // under the fixed all-zero ID.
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
                    SqlParameter parID = new SqlParameter("@ID", SqlDbType.UniqueIdentifier);
                    parID.Direction = ParameterDirection.Input;
                    // An empty ID or ProductID becomes the all-zero Guid so the Guid constructor
                    // does not throw on "". Null or malformed values still throw and take the
                    // catch path.
                    parID.Value = new Guid(strID == "" ? "00000000-0000-0000-0000-000000000000" : strID);
                    SqlParameter parProductID = new SqlParameter("@ProductID", SqlDbType.UniqueIdentifier);
                    parProductID.Direction = ParameterDirection.Input;
                    parProductID.Value = new Guid(strProductID == "" ? "00000000-0000-0000-0000-000000000000" : strProductID);
                    // Desc is sent as varchar(max) (size -1), while the colour and Exp fields are
                    // capped at 50 characters when sent.
                    SqlParameter parDesc = new SqlParameter("@Desc", SqlDbType.VarChar, -1);
                    parDesc.Direction = ParameterDirection.Input;
                    parDesc.Value = strDesc;
                    SqlParameter parBgColor = new SqlParameter("@BgColor", SqlDbType.NVarChar, 50);
                    parBgColor.Direction = ParameterDirection.Input;
                    parBgColor.Value = strBgColor;
                    SqlParameter parFontColor = new SqlParameter("@FontColor", SqlDbType.NVarChar, 50);
                    parFontColor.Direction = ParameterDirection.Input;
                    parFontColor.Value = strFontColor;
                    SqlParameter parMoreColor = new SqlParameter("@MoreColor", SqlDbType.NVarChar, 50);
                    parMoreColor.Direction = ParameterDirection.Input;
                    parMoreColor.Value = strMoreColor;
                    SqlParameter parExp1 = new SqlParameter("@Exp1", SqlDbType.NVarChar, 50);
                    parExp1.Direction = ParameterDirection.Input;
                    parExp1.Value = strExp1;
                    SqlParameter parExp2 = new SqlParameter("@Exp2", SqlDbType.NVarChar, 50);
                    parExp2.Direction = ParameterDirection.Input;
                    parExp2.Value = strExp2;
                    SqlParameter parExp3 = new SqlParameter("@Exp3", SqlDbType.NVarChar, 50);
                    parExp3.Direction = ParameterDirection.Input;
                    parExp3.Value = strExp3;
                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // The user ID must also parse as a Guid, or the catch path is taken.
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
                    SqlParameter parFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parFileList.Direction = ParameterDirection.Input;
                    parFileList.Value = strFileList;
                    SqlParameter parReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parReturnValue.Direction = ParameterDirection.Output;
                    // parReturnValue must stay last in this fifteen-entry array, because the
                    // result is read from the final slot.
                    IDataParameter[] parameters = new IDataParameter[]{
                    parID,
                    parProductID,
                    parDesc,
                    parBgColor,
                    parFontColor,
                    parMoreColor,
                    parExp1,
                    parExp2,
                    parExp3,
                    parUserID,
                    parHtmlTitle,
                    parHtmlKey,
                    parHtmlDesc,
                    parFileList,
                    parReturnValue

                };
                    db.RunProcedureNoQuery("sp_EditHome", parameters, true);
                    // The output "1" means success. Any other text becomes msg unchanged, and a
                    // DBNull output gives an empty msg.
                    strRet = parameters[parameters.Length - 1].Value.ToString();
                    if (strRet == "1")
                    {

                        strRet = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
                    }

                    // This log line carries every argument, including the full Desc text, so a
                    // long description makes a long log entry.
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

                    // The delete is soft: it sets DelFlag=1 and records the user and time. The
                    // WHERE clause does not test DelFlag, so a repeat delete also succeeds.
                    string sql = "update Home set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where ID ='" + (strID ?? "").Replace("'", "''") + "'";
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
                        // Zero affected rows, such as for an unknown ID, is reported with the
                        // system-error text.
                        strRet = "系统异常，请联系管理员!";
                        strRet = "{\"msg\":\"" + strRet + "\",\"data\":\"\"}";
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
            // The method returns null when CheckUser rejects the user or the query throws.
            // Otherwise it returns the table, which may be empty.
            DataTable dt = null;
            if (strCondition == "" || strCondition == null) { strCondition = " 1=1 "; }

            // Unlike GetHomeList, the condition follows AND without surrounding parentheses, and
            // rows come out in at.SortNo order with no No column. LinkUrl is the product's
            // AutoNum, TypeName is the product type's DictName, and Contents is the RichText row
            // that at.DescID points to.
            string sql = "select fl.ImageUrl as HomePhoto,dt.DictName as TypeName,pt.AutoNum as LinkUrl,rt.Contents,pt.ProductName,at.* from Home at "
                      + " left join FileList fl on at.ID = fl.SourceID and fl.Flag = 1"
                      + " left join Product pt on at.ProductID = pt.ProductID"
                      + " left join Dict dt on pt.ProductType = dt.DictID "
                      + " left join RichText rt on at.DescID = rt.ID"
                      + " where at.DelFlag = 0  and " + strCondition + " order by at.SortNo asc";
            try
            {
                // The view is logged even when the user check fails and no query runs.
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
