/*
 * Serves product data to callers as JSON strings or as DataTables. Each method builds SQL text,
 * runs it through the shared DbSql instance and, for string results, wraps the rows with
 * DAL.ConvertJson in an object whose msg is "Y" on success or a message otherwise. String methods
 * that take a user ID call UserHelper.CheckUser first and reach the database only when it passes;
 * GetProductDetail, GetProductPictByType and the DataTable methods make no such check. Edits go
 * through the sp_EditProduct procedure with typed parameters, while reads and the soft delete
 * splice quoted values into SQL through SqlValue. LogHelper gets a view or edit entry on the
 * normal path and an error entry in every catch.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;



namespace PelviVio.Service
{
    public class Product
    {
        /// <summary>
        /// db runs all SQL, uh validates the caller, lh writes view and error logs, and common
        /// supplies the html and file JSON fragments for the detail call and the cleanup after a
        /// delete. Each Product instance creates its own set of these helpers.
        /// </summary>
        private DbSql db = new DbSql();
        DAL.UserHelper uh = new DAL.UserHelper();
        DAL.LogHelper lh = new DAL.LogHelper();
        Commons common = new Commons();

        /// <summary>
        /// Turns null into an empty string and doubles each single quote, so O'Neil becomes O''Neil
        /// and stays inside the surrounding '...' literal of the SQL text it is spliced into.
        /// </summary>
        private static string SqlValue(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 编辑产品获取讲师列表
        /// </summary>
        public string GetLectorList(string strUserID)
        {
            string result;

           
             // Lectors not flagged deleted, in SortNo order. The left join to FileList with Flag =
             // 1 adds a photo URL, leaving LectorPhoto null when no such file row exists; a lector
             // with several Flag = 1 rows appears once per row.
             string sql = " SELECT LectorID,LectorName,fl.ImageUrl as LectorPhoto FROM Lector lt left join FileList fl on lt.LectorID = fl.SourceID and fl.Flag = 1 "
                            + " where lt.DelFlag = 0 ORDER BY lt.SortNo";

            try
            {
                // The query runs only for a user CheckUser accepts; otherwise the user-error
                // message is returned without touching the database.
                if(uh.CheckUser(strUserID)){
                
                    DataTable table = db.ExecuteQuery(sql);
                    // Zero rows gives the not-found message with data as an empty string instead
                    // of an array, so callers must check msg before reading data.
                    if (table.Rows.Count > 0)
                    {
                        result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(table) + "}";
                    }
                    else
                    {
                        result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }

                

                // The view log is written after either branch of the user check, but not when an
                // exception jumps to the catch.
                lh.SaveLog("编辑产品获取讲师列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by CheckUser itself, becomes the generic
                // system-error message; the exception text goes only to the error log.
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑产品获取讲师列表", "UserID" + strUserID, ex.ToString());
            }

            return result;
        }


        /// <summary>
        /// 编辑产品获取产品子类别列表
        /// </summary>
        public string GetSubTypeList(string strUserID,string strParentID)
        {
            string result;

            // A null or empty parent ID is replaced by the fixed GUID literal, so the WHERE clause
            // always compares against a concrete value.
            if (strParentID == null || strParentID == "")
            {
                strParentID = "00000000-0000-0000-0000-000000000000";
            }

            // Returns every ProductType column for rows whose ParentID equals the given ID, in
            // AutoNum order.
            string sql = " select * from ProductType where ParentID='" + SqlValue(strParentID) + "' order by AutoNum";

            try
            {

               
                if(uh.CheckUser(strUserID)){
                DataTable table = db.ExecuteQuery(sql);
                if (table.Rows.Count > 0)
                {
                    result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(table) + "}";
                }
                else
                {
                    result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }

                 }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }


                // ParentID in the log is the value after substitution, so an empty input is logged
                // as the fixed GUID.
                lh.SaveLog("编辑产品获取产品子类别列表", "查看", "UserID" + strUserID + ",ParentID:" + strParentID, strUserID);
            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑产品获取产品子类别列表", "UserID" + strUserID + ",ParentID:" + strParentID, ex.ToString());
            }

            return result;
        }


        /// <summary>
        /// strCondition is a raw SQL predicate supplied by the caller. A null or empty one becomes
        /// 1=1, which keeps the WHERE clause valid and matches every undeleted product.
        /// </summary>
        public string GetProductList(string strUserID, string strCondition)
        {
            string result;

            //默认查询条件
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }


            // No is a 1-based row number in SortNo order, and the final ORDER BY No returns rows
            // in that sequence. The parentheses around the condition keep an OR inside it from
            // bypassing the DelFlag = 0 filter. Type name comes from Dict, the adder's name from
            // SysUser, the image from a Flag = 1 file row; a product with several such files
            // yields several rows, each with its own No.
            string sql = " select row_number() over(order by  pd.SortNo ) as No,pd.ProductID,pd.ProductName,pd.SubName,dt.DictName as ProductType,pd.LectorID, fl.ImageUrl,pd.ProductStatus,su.Name as AddUser,pd.AddTime "
                            + " from Product pd LEFT join SysUser su  on pd.AddUser = su.UserID LEFT JOIN Dict dt ON pd.ProductType = dt.DictID  left join FileList fl on pd.ProductID = fl.SourceID and fl.Flag=1 Where pd.DelFlag = 0 and (" + strCondition + ") order by No";

            try
            {
                if(uh.CheckUser(strUserID)){
                    DataTable table = db.ExecuteQuery(sql);
                    if (table.Rows.Count > 0)
                    {
                        result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(table) + "}";
                    }
                    else
                    {
                        result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                    }
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
                
                lh.SaveLog("产品列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (System.Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询产品列表", "UserID" + strUserID, ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// No user check is made here, and the view log records the fixed GUID literal as the user.
        /// </summary>
        public string GetProductDetail(string strProductID)
        {
            string result;
            try
            {
                // Walks up to two levels above the product's SubTypeID: SubTypeID2 is the parent
                // of its type and SubTypeID3 the grandparent, each null where that level is
                // missing. For example, a product in type C whose parent is B and whose
                // grandparent is A returns SubTypeID2 = B and SubTypeID3 = A.
                string sql = "select pt2.ID as SubTypeID2,pt3.ID as SubTypeID3, p.* from Product p left join ProductType pt on p.SubTypeID = pt.ID left join ProductType pt2 on pt.ParentID = pt2.ID left join ProductType pt3 on pt2.ParentID = pt3.ID where p.DelFlag = 0 and ProductID = '" + SqlValue(strProductID) + "' ";

                DataTable table = db.ExecuteQuery(sql);
                if (table.Rows.Count > 0)
                {
                    // The html and file fragments are spliced in without quotes, so GetHtmlKey and
                    // GetFileList must each return a valid JSON value for the response to parse;
                    // both are looked up by the product ID.
                    result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(table) + ",\"html\":" + common.GetHtmlKey(strProductID) + ",\"file\":" + common.GetFileList(strProductID) + "}";

                }
                else
                {
                    result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }

                lh.SaveLog("产品详细信息", "查看", "ID" + strProductID, "00000000-0000-0000-0000-000000000000");
            }
            catch (System.Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询产品详细信息", "ID" + strProductID, ex.ToString());
            }

            return result;
        }

        public string EditProduct(string strProductID, string strProductName,string strProductType,string strLectorID,string strCoreContent,string strValuePoint,string strProductStatus, string strUserID, string strContent, string strHtmlTitle, string strHtmlKey, string strHtmlDesc,string strSubName, string strIsHomeShow, string strMediaTitle, string strSubTypeID, string strFileList)
        {
            string result = "";

            try
            {

                if(uh.CheckUser(strUserID)){
                    SqlParameter parProductID = new SqlParameter("@ProductID", SqlDbType.UniqueIdentifier);
                    parProductID.Direction = ParameterDirection.Input;
                    // An empty ID becomes the fixed GUID literal; any other value must parse as a
                    // GUID, or the constructor throws and the catch returns the system-error
                    // message. A null ID also throws, because only the empty string is
                    // substituted.
                    parProductID.Value = new Guid(strProductID == "" ? "00000000-0000-0000-0000-000000000000" : strProductID);

                    SqlParameter parProductName = new SqlParameter("@ProductName", SqlDbType.NVarChar, 200);
                    parProductName.Direction = ParameterDirection.Input;
                    parProductName.Value = strProductName;

                    SqlParameter parProductType = new SqlParameter("@ProductType", SqlDbType.NVarChar, 50);
                    parProductType.Direction = ParameterDirection.Input;
                    parProductType.Value = strProductType;

                    SqlParameter parLectorID = new SqlParameter("@LectorID", SqlDbType.NVarChar, 50);
                    parLectorID.Direction = ParameterDirection.Input;
                    parLectorID.Value = strLectorID;

                    // Size -1 declares VarChar(max), used here and for ValuePoint and Contents so
                    // long text is not cut to a fixed length.
                    SqlParameter parCoreContent = new SqlParameter("@CoreContent", SqlDbType.VarChar, -1);
                    parCoreContent.Direction = ParameterDirection.Input;
                    parCoreContent.Value = strCoreContent;

                    SqlParameter parValuePoint = new SqlParameter("@ValuePoint", SqlDbType.VarChar, -1);
                    parValuePoint.Direction = ParameterDirection.Input;
                    parValuePoint.Value = strValuePoint;

                    SqlParameter parProductStatus = new SqlParameter("@ProductStatus", SqlDbType.NVarChar, 10);
                    parProductStatus.Direction = ParameterDirection.Input;
                    parProductStatus.Value = strProductStatus;

                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // strUserID has already passed CheckUser, but it must also parse as a GUID or
                    // this line throws into the catch.
                    parUserID.Value = new Guid(strUserID);

                    SqlParameter parContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    parContents.Direction = ParameterDirection.Input;
                    parContents.Value = strContent;

                    SqlParameter parSubName = new SqlParameter("@SubName", SqlDbType.NVarChar, 100);
                    parSubName.Direction = ParameterDirection.Input;
                    parSubName.Value = strSubName;

                    SqlParameter parIsHomeShow = new SqlParameter("@IsHomeShow", SqlDbType.NVarChar, 10);
                    parIsHomeShow.Direction = ParameterDirection.Input;
                    parIsHomeShow.Value = strIsHomeShow;

                    SqlParameter parMediaTitle = new SqlParameter("@MediaTitle", SqlDbType.NVarChar, 100);
                    parMediaTitle.Direction = ParameterDirection.Input;
                    parMediaTitle.Value = strMediaTitle;

                    SqlParameter parSubTypeID = new SqlParameter("@SubTypeID", SqlDbType.UniqueIdentifier);
                    parSubTypeID.Direction = ParameterDirection.Input;
                    // Same rule as the product ID: empty becomes the fixed GUID literal, null or a
                    // malformed value throws.
                    parSubTypeID.Value = new Guid(strSubTypeID == "" ? "00000000-0000-0000-0000-000000000000" : strSubTypeID);

                    SqlParameter parFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parFileList.Direction = ParameterDirection.Input;
                    parFileList.Value = strFileList;

                    SqlParameter parHtmlTitle = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    parHtmlTitle.Direction = ParameterDirection.Input;
                    parHtmlTitle.Value = strHtmlTitle;

                    SqlParameter parHtmlKey = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    parHtmlKey.Direction = ParameterDirection.Input;
                    parHtmlKey.Value = strHtmlKey;

                    SqlParameter parHtmlDesc = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    parHtmlDesc.Direction = ParameterDirection.Input;
                    parHtmlDesc.Value = strHtmlDesc;


                    SqlParameter outputPara = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    outputPara.Direction = ParameterDirection.Output;

                    // outputPara must stay the last element, because the result is read back from
                    // the final slot of this array after the call.
                    IDataParameter[] prams ={  
                parProductID,
                parProductName,
                parProductType,
                parLectorID,
                parCoreContent,
                parValuePoint,
                parProductStatus,
                parUserID,
                parContents,
                parSubName,
                parIsHomeShow,
                parMediaTitle,
                parSubTypeID,
                parFileList,
                parHtmlTitle,
                parHtmlKey,
                 parHtmlDesc,
                 outputPara
            };


                    db.RunProcedureNoQuery("sp_EditProduct", prams, true);
                    // After the procedure runs, the last parameter holds @ReturnValue, converted
                    // to a string for the checks below.
                    result = prams[prams.Length - 1].Value.ToString();
                    // "1" means success. Any other string is passed through as the msg, so the
                    // procedure's own message reaches the caller: a return of X yields
                    // {"msg":"X","data":""}.
                    if (result == "1")
                    {
                        result = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        result = "{\"msg\":\"" + result + "\",\"data\":\"\"}";
                    }
                    // The edit log records ID, name, type, lector, file list, status, the three
                    // HTML fields and the user, but not the long text fields, sub name, home-show
                    // flag, media title or sub-type.
                    lh.SaveLog("编辑分公司数据", "编辑", "ProductID：" + strProductID + ";产品名称：" + strProductName + ";产品类别：" + strProductType + ";主讲：" + strLectorID + ";媒体文件" + strFileList + ";有效状态：" + strProductStatus
                        + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, strUserID);
                }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑分公司数据", "ProductID：" + strProductID + ";产品名称：" + strProductName + ";产品类别：" + strProductType + ";主讲：" + strLectorID + ";媒体文件" + strFileList + ";有效状态：" + strProductStatus
                    + ";HTML静态标题：" + strHtmlTitle + ";HTML静态关键字：" + strHtmlKey + ";HTML静态描述：" + strHtmlDesc + ";用户ID" + strUserID, ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 删除方法
        /// </summary>
        /// <param name="strProductID">产品编号</param>
        /// <param name="strAddUser">登录用户ID</param>
        public string DeleteProduct(string strProductID,string strAddUser)
        {
            string result;

            try
            {
                 if(uh.CheckUser(strAddUser)){
                     // Soft delete: sets DelFlag = 1 and stamps UpdateUser and UpdateTime instead
                     // of removing the row, so queries that filter on DelFlag = 0 stop returning
                     // the product.
                     string sql = "update Product set DelFlag=1,UpdateUser='" + SqlValue(strAddUser) + "',UpdateTime=GetDate()  where ProductID ='" + SqlValue(strProductID) + "'";

                    int effectedNum = db.ExecuteSql(sql);
                    // Zero affected rows, such as an ID that matches no product, returns the
                    // system-error message. common.DeleteData runs only after at least one row was
                    // marked.
                    if (effectedNum > 0)
                    {
                        common.DeleteData(strProductID);

                        result = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        result = "系统异常，请联系管理员!";
                        result = "{\"msg\":\"" + result + "\",\"data\":\"\"}";
                    }
                    // The delete log is written whether or not a row was marked.
                    lh.SaveLog("删除产品", "删除", "ProductID:" + strProductID, strAddUser);
                 }else{
                    result = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                 }               
            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("删除产品", "ProductID:" + strProductID, ex.ToString());
            }

            return result;
        }


        /// <summary>
        /// 获取产品类型
        /// </summary>
        /// <param name="strCondition">查询条件</param>
        public DataTable GetProductType(string strCondition)
        {
            DataTable dt = null;

            //默认查询条件
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }



            // Distinct Dict entries used as the type of at least one undeleted product.
            string sql = " select distinct DictID,DictName from Product pt left join Dict dt on pt.ProductType = dt.DictID where pt.DelFlag = 0 and " + strCondition ?? "";

            try
            {
                dt = db.ExecuteQuery(sql);
            }
            catch (System.Exception ex)
            {
                // Single quotes in the condition are doubled before it goes into the error log.
                lh.SaveErr("获取产品类型", "查询条件：" + strCondition.Replace("'", "''"), ex.ToString());
            }

            return dt;
        }

        /// <summary>
        /// 查询产品列表
        /// </summary>
        /// <param name="strCondition">查询条件</param>
        public DataTable GetProductList(string strCondition)
        {
            DataTable dt = null;

            //默认查询条件
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }



            string sql = "select row_number() over(order by  pd.SortNo ) as No,pd.ProductID,pd.ProductName,pd.SubName,dt.DictName as ProductTypeName,pd.LectorID, fl.ImageUrl,pd.ProductStatus,su.Name as AddUser,pd.AddTime"
				+",lector.LectorName||'（'||lector.LectorPosition||'）' as LectorName, lector.LectorPhoto "					
				+",pd.CoreContentID,pd.ValuePointID,pd.AutoNum "
                            + " from Product pd LEFT join SysUser su on pd.AddUser = su.UserID LEFT JOIN Dict dt ON pd.ProductType = dt.DictID left join FileList fl on pd.ProductID = fl.SourceID and fl.Flag = 1 "
				+"left join (select ft.ImageUrl as LectorPhoto, lt.* from Lector lt left join FileList ft on lt.LectorID = ft.SourceID) lector "
				+"on pd.LectorID = lector.LectorID "
				+"Where pd.DelFlag = 0 and " + strCondition + " order by No";

            try
            {
                dt = db.ExecuteQuery(sql);
            }
            catch (System.Exception ex)
            {
                lh.SaveErr("查询产品列表", "查询条件：" + strCondition.Replace("'", "''"), ex.ToString());
            }

            return dt;
        }

        public DataTable GetProductPict(string strProductID)
        {
            DataTable resultCode = null;

            // Left joins keep the product row even with no witness or image, in which case
            // ImageUrl and SortNo come back null. Each undeleted Witness with a Flag = 1 file adds
            // a row, newest file first.
            string sql = "select fl.ImageUrl,fl.SortNo,pt.* from Product pt left join Witness wn on pt.ProductID = wn.ProductID and wn.DelFlag = 0 left join FileList fl on wn.ID = fl.SourceID and Flag = 1 where pt.ProductID = '" + SqlValue(strProductID) + "' order by fl.AddTime desc";

            try
            {
                resultCode = db.ExecuteQuery(sql);
            }
            catch (System.Exception ex)
            {
                lh.SaveErr("查询产品活动图片集", "查询条件：ProductID=" + strProductID, ex.ToString());
            }

            return resultCode;
        }


        public string GetProductPictByType(string strProductTypeID)
        {
            DataTable resultCode = null;
            string sql;
            string result = "";
           

            // ProductTypeList collects the given type, its direct children and the types whose
            // grandparent is the given type. With types A, B and C, where C's parent is B and B's
            // parent is A, input A gives A, B and C, while input B gives only B and C.
            sql = "with ProductTypeList as "
			                        + "(select * from ProductType pt where ID =  '" + SqlValue(strProductTypeID) + "' "
                                    + " union all select * from ProductType pt where ParentID = '" + SqlValue(strProductTypeID) + "' " 
                                    + " union all select pt.*"
                                    + " from ProductType pt "
                                    + " left join ProductType pt2 on pt.ParentID = pt2.ID "
                                    + " left join ProductType pt3 on pt2.ParentID = pt3.ID "
                                    + " where pt3.ID = '" + SqlValue(strProductTypeID) + "')" 
                                    + " select pt.ProductID, pt.ProductName, fl.* from Product pt inner join Witness wn on pt.ProductID = wn.ProductID "
	                                    + " inner join FileList fl on wn.ID = fl.SourceID and fl.Flag = 1 where SubTypeID in (select ID from ProductTypeList) order by wn.AddTime desc limit 5";


            
        
            try
            {
                resultCode = db.ExecuteQuery(sql);

                // Only a non-empty result is logged; an empty one returns the not-found message
                // with no log entry.
                if(resultCode.Rows.Count>0){
                    result = "{\"msg\":\"Y\",\"data\":" + DAL.ConvertJson.ToJson(resultCode) + "}";
                     lh.SaveLog("根据产品类型查询活动图片集", "查看", "SubTypeID" + strProductTypeID, "00000000-0000-0000-0000-000000000000");
                }else{
                    result = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
               
            }
            catch (System.Exception ex)
            {
                result = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("根据产品类型查询活动图片集", "查询条件：SubTypeID=" + strProductTypeID, ex.ToString());
            }

            return result;
        }
    }
}
