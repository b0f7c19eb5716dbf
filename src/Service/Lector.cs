/*
 * Serves lecturer records read from the V_Lector view and written to the Lector table, covering a
 * paged JSON list, a single detail, create-or-update through sp_EditLector, soft delete and a
 * paged DataTable list. The JSON methods answer with {msg, data}, where msg is Y on success and a
 * readable message otherwise. The list, edit and delete methods pass the user ID to
 * UserHelper.CheckUser before touching the database, while the detail and DataTable methods do
 * not. Both list methods use the same row-number window, with the page size taken from the
 * PageSize app setting unless the caller supplies one. Calls are recorded through LogHelper, and
 * an exception inside a try is logged and turned into a generic message or a null DataTable.
 */
using System;
using PelviVio.DAL;
using System.Data.SqlClient;
using System.Data;

namespace PelviVio.Service
{
    /// <summary>
    /// 表示领先级讲师业务逻辑类。
    /// </summary>
    public class Lector
    {
        /// <summary>
        /// These four helpers are created for each Lector instance and shared by its methods: data
        /// access, user check, logging, and the record-ID helpers in Commons.
        /// </summary>
        DbSql db = new DbSql();
        UserHelper uh = new UserHelper();
        LogHelper lh = new LogHelper();
        Commons common = new Commons();


        /// <summary>
        /// 获取领先级讲师列表。
        /// </summary>
        /// <returns>JSON格式结果。</returns>
        public string GetLectorList(string strPageIndex, string strUserID, string strCondition)
        {
            // Returns one page of V_Lector rows that match strCondition, numbered by SortNo in
            // column No. This method always takes the page size from configuration.
            string strResult = "";
            // A missing PageSize key makes ToString throw, and a non-numeric setting or page index
            // makes Convert.ToInt32 throw. Both happen before the try, so they reach the caller
            // unlogged. A null strPageIndex converts to 0.
            int intPageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["PageSize"].ToString());
            int intPageIndex = Convert.ToInt32(strPageIndex);
            // An empty or null condition becomes 1=1, so the WHERE clause stays valid.
            if (strCondition == "" || strCondition == null)
            {
                strCondition = " 1=1 ";
            }
            // Example: page 2 with PageSize 20 keeps No > (2-1)*20 = 20 and limit 20, which gives
            // rows 21 to 40. Pages 0 and 1 both start at the first row. The query adds no DelFlag
            // test of its own, so only the view's definition and strCondition decide which
            // lecturers appear. strCondition is not parenthesised.
            string strSql = "select * from (select row_number() over(order by  SortNo ) as No,V_Lector.* from V_Lector where "
                            + strCondition
                            + ")a where No > (" + intPageIndex + "-1)* " + intPageSize + " order by No limit " + intPageSize;
            try
            {
                // The view is queried only for a user that CheckUser accepts. Otherwise the
                // re-login message is returned.
                if (uh.CheckUser(strUserID))
                {
                    DataTable dt = db.ExecuteQuery(strSql);
                    // An empty page gives data as an empty string, not an empty array.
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
                // Logged in both branches of the user check.
                lh.SaveLog("讲师列表", "查看", "UserID" + strUserID, strUserID);
            }
            catch (Exception ex)
            {
                // Query or serialisation failures end here as the generic message. Configuration
                // and page-number parse errors are raised before the try and never reach this
                // catch.
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询讲师列表", "UserID" + strUserID, ex.ToString());
            }

            return strResult;
        }


        /// <summary>
        /// 获取领先级讲师详细信息
        /// </summary>
        /// <param name="strLectorID">讲师ID。</param>
        /// <returns>JSON格式结果。</returns>
        public string GetLectorDetail(string strLectorID)
        {
            // Reads one lecturer from V_Lector by LectorID with no user check, and logs the view
            // under Guid.Empty.
            string strResult = "";
            try
            {
                // Single quotes are doubled and null becomes an empty string, so the ID stays a
                // single SQL literal.
                string strSql = "select * from V_Lector where LectorID = '" + (strLectorID ?? "").Replace("'", "''") + "' ";
                DataTable dt = db.ExecuteQuery(strSql);
                if (dt.Rows.Count > 0)
                {
                    // Combines the row JSON with html and file values looked up in Commons under
                    // the same LectorID. The helper results are spliced in as raw text and must be
                    // valid JSON themselves.
                    strResult = "{\"msg\":\"Y\",\"data\":" + ConvertJson.DataTableToJson(dt) + ",\"html\":" + common.GetHtmlKey(strLectorID) + ",\"file\":" + common.GetFileList(strLectorID) + "}";
                }
                else
                {
                    strResult = "{\"msg\":\"没有找到数据!\",\"data\":\"\"}";
                }
                lh.SaveLog("讲师详细信息", "查看", "ID" + strLectorID, System.Guid.Empty.ToString());
            }
            catch (Exception ex)
            {
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("查询讲师详细信息", "ID" + strLectorID, ex.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// 编辑讲师团队
        /// </summary>
        /// <param name="strLectorID">讲师ID。</param>
        /// <param name="strLectorName">讲师姓名。</param> 
        /// <param name="strLectorType">讲师类别。</param> 
        /// <param name="strOverview">讲师概况。</param> 
        /// <param name="strLectorCourse">主讲课程。</param> 
        /// <param name="strServiceFirm">服务过的企业。</param> 
        /// <param name="strHouor">荣誉。</param> 
        /// <param name="strProfessback">专业背景。</param> 
        /// <param name="strExpansion">扩展信息内容。</param> 
        /// <param name="strUserID">当前用户ID。</param> 
        /// <param name="strHtmlTitle">HTML静态标题。</param> 
        /// <param name="strHtmlKey">HTML静态关键字。</param> 
        /// <param name="strHtmlDesc">HTML静态描述。</param> 
        /// <param name="strContents">图文内容。</param> 
        /// <param name="strLectorPosition">讲师职位。</param> 
        /// <param name="strFileList">讲师照片URL。</param> 
        /// <returns>JSON格式结果。</returns>
        public string EditLector(string strLectorID, string strLectorName,
                                                    string strLectorType,
                                                    string strOverview,
                                                    string strLectorCourse,
                                                    string strServiceFirm,
                                                    string strHouor,
                                                    string strProfessback,
                                                    string strExpansion,
                                                    string strUserID,
                                                    string strHtmlTitle,
                                                    string strHtmlKey,
                                                    string strHtmlDesc,
                                                    string strContents,
                                                    string strLectorPosition,
                                                    string strFileList)
        {
            // Creates or updates one lecturer by passing all sixteen fields plus an output slot to
            // sp_EditLector. The procedure's returned text decides between success and its own
            // message.
            string strResult = "";
            try
            {
                if (uh.CheckUser(strUserID))
                {
                    SqlParameter parLectorID = new SqlParameter("@LectorID", SqlDbType.UniqueIdentifier);
                    parLectorID.Direction = ParameterDirection.Input;
                    // An empty LectorID is sent as Guid.Empty. A null or malformed value throws in
                    // the Guid constructor and ends in the generic error.
                    parLectorID.Value = new System.Guid(strLectorID == "" ? System.Guid.Empty.ToString() : strLectorID);

                    SqlParameter parLectorName = new SqlParameter("@LectorName", SqlDbType.NVarChar, 20);
                    parLectorName.Direction = ParameterDirection.Input;
                    parLectorName.Value = strLectorName;

                    SqlParameter parLectorType = new SqlParameter("@LectorType", SqlDbType.UniqueIdentifier);
                    parLectorType.Direction = ParameterDirection.Input;
                    // Unlike LectorID, the type has no empty fallback. An empty, null or malformed
                    // strLectorType makes the Guid constructor throw, so the procedure never runs
                    // and the generic error is returned.
                    parLectorType.Value = new System.Guid(strLectorType);

                    SqlParameter parOverview = new SqlParameter("@Overview", SqlDbType.NVarChar, 2000);
                    parOverview.Direction = ParameterDirection.Input;
                    parOverview.Value = strOverview;

                    SqlParameter parLectorCourse = new SqlParameter("@LectorCourse", SqlDbType.NVarChar, 200);
                    parLectorCourse.Direction = ParameterDirection.Input;
                    parLectorCourse.Value = strLectorCourse;
                    
                    SqlParameter parServiceFirm = new SqlParameter("@ServiceFirm", SqlDbType.NVarChar, 2000);
                    parServiceFirm.Direction = ParameterDirection.Input;
                    parServiceFirm.Value = strServiceFirm;

                    SqlParameter parHouor = new SqlParameter("@Houor", SqlDbType.NVarChar, 500);
                    parHouor.Direction = ParameterDirection.Input;
                    parHouor.Value = strHouor;

                    SqlParameter parProfessback = new SqlParameter("@Professback", SqlDbType.NVarChar, 1000);
                    parProfessback.Direction = ParameterDirection.Input;
                    parProfessback.Value = strProfessback;

                    SqlParameter parExpansion = new SqlParameter("@Expansion", SqlDbType.NVarChar, 2000);
                    parExpansion.Direction = ParameterDirection.Input;
                    parExpansion.Value = strExpansion;

                    SqlParameter parUserID = new SqlParameter("@UserID", SqlDbType.UniqueIdentifier);
                    parUserID.Direction = ParameterDirection.Input;
                    // The user ID must parse as a GUID as well as pass CheckUser, or this line
                    // throws into the catch.
                    parUserID.Value = new System.Guid(strUserID);

                    SqlParameter parHtmlTitle = new SqlParameter("@HtmlTitle", SqlDbType.NVarChar, 100);
                    parHtmlTitle.Direction = ParameterDirection.Input;
                    parHtmlTitle.Value = strHtmlTitle;

                    SqlParameter parHtmlKey = new SqlParameter("@HtmlKey", SqlDbType.NVarChar, 100);
                    parHtmlKey.Direction = ParameterDirection.Input;
                    parHtmlKey.Value = strHtmlKey;

                    SqlParameter parHtmlDesc = new SqlParameter("@HtmlDesc", SqlDbType.NVarChar, 200);
                    parHtmlDesc.Direction = ParameterDirection.Input;
                    parHtmlDesc.Value = strHtmlDesc;

                    // Size -1 declares varchar(max) for the rich content.
                    SqlParameter parContents = new SqlParameter("@Contents", SqlDbType.VarChar, -1);
                    parContents.Direction = ParameterDirection.Input;
                    parContents.Value = strContents;

                    SqlParameter parLectorPosition = new SqlParameter("@LectorPosition", SqlDbType.NVarChar, 50);
                    parLectorPosition.Direction = ParameterDirection.Input;
                    parLectorPosition.Value = strLectorPosition;

                    SqlParameter parFileList = new SqlParameter("@FileList", SqlDbType.NVarChar, 2000);
                    parFileList.Direction = ParameterDirection.Input;
                    parFileList.Value = strFileList;


                    // Output slot through which sp_EditLector returns its result text, up to 500
                    // characters.
                    SqlParameter parReturnValue = new SqlParameter("@ReturnValue", SqlDbType.NVarChar, 500);
                    parReturnValue.Direction = ParameterDirection.Output;

                    // parReturnValue must remain the last element, because the result is read as
                    // ps[ps.Length - 1]. Adding an element after it would read back an input value
                    // instead.
                    IDataParameter[] ps = { parLectorID, parLectorName, parLectorType, parOverview, parLectorCourse, parServiceFirm, parHouor, parProfessback, parExpansion, parUserID, parHtmlTitle, parHtmlKey, parHtmlDesc, parContents, parLectorPosition, parFileList, parReturnValue };
                    db.RunProcedureNoQuery("sp_EditLector", ps, true);

                    // The returned value is converted to text before the comparison with 1.
                    strResult = ps[ps.Length - 1].Value.ToString();
                    // A result of 1 means success. Any other text becomes msg as it is.
                    if (strResult == "1")
                    {
                        strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
                    // Logs every field except the rich-text contents, whatever the procedure
                    // returned.
                    lh.SaveLog("编辑讲师团队", "编辑讲师团队", "LectorID：" + strLectorID +
                                                                        ";讲师姓名：" + strLectorName +
                                                                        ";讲师类别：" + strLectorType +
                                                                        ";讲师照片URL：" + strFileList +
                                                                        ";讲师概况：" + strOverview +
                                                                        ";主讲课程" + strLectorCourse +
                                                                        ";服务过的企业" + strServiceFirm +
                                                                        ";荣誉：" + strHouor +
                                                                        ";专业背景：" + strProfessback +
                                                                        ";讲师职位：" + strLectorPosition +
                                                                        ";扩展信息：" + strExpansion +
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
                // Parse and procedure failures all end here. The error log repeats the field
                // summary used by the success log.
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("编辑讲师团队", "LectorID：" + strLectorID +
                                                    ";讲师姓名：" + strLectorName +
                                                    ";讲师类别：" + strLectorType +
                                                    ";讲师照片URL：" + strFileList +
                                                    ";讲师概况：" + strOverview +
                                                    ";主讲课程" + strLectorCourse +
                                                    ";服务过的企业" + strServiceFirm +
                                                    ";荣誉：" + strHouor +
                                                    ";专业背景：" + strProfessback +
                                                    ";讲师职位：" + strLectorPosition +
                                                    ";扩展信息：" + strExpansion +
                                                    ";HTML静态标题：" + strHtmlTitle +
                                                    ";HTML静态关键字：" + strHtmlKey +
                                                    ";HTML静态描述：" + strHtmlDesc +                                                   
                                                    ";用户ID" + strUserID, ex.ToString());
            }

            return strResult;
        
        }

        /// <summary>
        /// 删除讲师团队
        /// </summary>
        /// <param name="LectorID">讲师ID。</param>
        /// <param name="strAddUser">操作用户。</param>
        /// <returns>JSON格式结果。</returns>
        public string DeleteLector(string LectorID, string strAddUser)
        {
            // Soft-deletes a lecturer in the Lector table, while the read methods go through the
            // V_Lector view. Whether a deleted lecturer still shows up there depends on the view's
            // definition.
            string strResult = "";
            try
            {
                if (uh.CheckUser(strAddUser))
                {
                    // The WHERE clause does not test DelFlag, so repeating a delete still updates
                    // a row and returns success. Quotes in both values are doubled, and null
                    // becomes an empty string.
                    string strSql = "update Lector set DelFlag=1,UpdateUser='" + (strAddUser ?? "").Replace("'", "''") + "',UpdateTime=GetDate()  where LectorID ='" + (LectorID ?? "").Replace("'", "''") + "'";
                    int intResult = db.ExecuteSql(strSql);
                    // Related data under the same ID is cleared through DeleteData only after a
                    // row was actually updated. An unknown ID gets the generic error.
                    if (intResult > 0)
                    {
                        common.DeleteData(LectorID);
                        strResult = "{\"msg\":\"Y\",\"data\":\"\"}";
                    }
                    else
                    {
                        strResult = "系统异常，请联系管理员!";
                        strResult = "{\"msg\":\"" + strResult + "\",\"data\":\"\"}";
                    }
                    // The attempt is logged whether or not a row was updated.
                    lh.SaveLog("讲师团队", "删除", "LectorID:" + LectorID, strAddUser);
                }
                else
                {
                    strResult = "{\"msg\":\"用户异常，请重新登录!\",\"data\":\"\"}";
                }
            }
            catch (Exception ex)
            {
                strResult = "{\"msg\":\"系统异常，请联系管理员!\",\"data\":\"\"}";
                lh.SaveErr("讲师团队", "LectorID:" + LectorID, ex.ToString());
            }

            return strResult;
        }

        /// <summary>
        /// 获取讲师列表[返回DataTable]。
        /// </summary>
        /// <param name="strAddUser">操作用户。</param>
        /// <param name="strWhere">记录选择条件。</param>
        /// <param name="strPageIndex">要返回的页码，0表示不分页。</param>
        /// <returns>DataTable 数据集。</returns>
        public DataTable GetLectorListByDataTable(string strAddUser, string strWhere, string strPageIndex, string strPageSize)
        {
            // Returns one page of lecturers as a DataTable, with Contents joined from RichText by
            // ContentID, or null if the query throws. No CheckUser call is made, and the view is
            // logged under Guid.Empty.
            DataTable dt = null;
            // An empty or null filter becomes 1=1.
            if (strWhere == "" || strWhere == null)
                strWhere = "1=1";
            int intPageSize = 0;
            // When the caller gives no page size, the PageSize app setting supplies it. A missing
            // key or non-numeric text throws here, outside the try.
            if (strPageSize == "" || strPageSize == null)
            {
                intPageSize = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["PageSize"].ToString());
            }
            else
            {
                intPageSize = Convert.ToInt32(strPageSize);
            }
            // Parsed before the try, so a non-numeric index reaches the caller. Null converts to
            // 0, which, like 1, selects the first page.
            int intCurrentPageIndex = Convert.ToInt32(strPageIndex);
            try
            {
                // Example: page 1 with size 10 keeps rownumber > (1-1)*10 = 0 and limit 10, which
                // gives rows 1 to 10. strWhere follows WHERE directly, so it must be a complete
                // predicate over the aliases lt and rt. A lecturer with several matching RichText
                // rows would appear once per match.
                string strsql = "select * " +
                   " from (select row_number() over(order by  lt.SortNo asc ) as rownumber,rt.Contents,lt.* from V_Lector lt left join RichText rt on lt.ContentID = rt.ID where "
                    + strWhere + ")a  where rownumber > (" + intCurrentPageIndex + "-1)* " + intPageSize
                    + " order by rownumber limit " + intPageSize;
                dt = db.ExecuteQuery(strsql);
                // Written only after a successful query. A failure is recorded by SaveErr instead.
                lh.SaveLog("讲师列表DataTable", "查看", "查询条件：" + strWhere.Replace("'", "''"), System.Guid.Empty.ToString());
            }
            catch (Exception ex)
            {
                lh.SaveErr("讲师列表DataTable", "查询条件：" + strWhere.Replace("'", "''"), ex.ToString());
            }
            // dt is still null after an exception, so callers must test it before use.
            return dt;
        }
    }

}
