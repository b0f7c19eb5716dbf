/*
 * Checks users and their rights against user and role tables, turns a user's data range into a
 * WHERE fragment, and renders paged lists. User checks and permission lookups build SQL strings
 * and run them through the shared DbSql instance, and each user ID or function ID is first passed
 * through EscapeSql. GetMenuRole builds on RoleAuthority: it turns the range types a user's roles
 * hold for one function into a condition that other queries can use. ButtonAuthority reads the
 * same role rows for their button names. Paged data comes from the UP_QuickSearch stored
 * procedure, GetPageCount turns a total into a page count, and the two GetReleasePage methods
 * render that count as list-item links.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.IO;
using System.Linq;
using System.Configuration;
using System.Text;
using System.Security.Cryptography;
namespace PelviVio.DAL
{
    public class UserHelper
    {
         /// <summary>
         /// Each helper instance holds its own DbSql, and every query and procedure call in the
         /// class goes through it.
         /// </summary>
         private DbSql db = new DbSql();
        public UserHelper() { }


        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="TblName">表名</param>
        /// <param name="PrimaryKey">主键</param>
        /// <param name="OrderBy">排序</param>
        /// <param name="FldNames">列名</param>
        /// <param name="PageSize">每页</param>
        /// <param name="PageIndex">当前页</param>
        /// <param name="IsReCount">IsReCount</param>
        /// <param name="StrWhere">条件</param>
        public DataSet GetListByQuery(string TblName ,string PrimaryKey,string OrderBy ,string FldNames ,Int32 PageSize ,Int32 PageIndex ,int IsReCount ,string StrWhere )
        {
            DataSet ds = new DataSet();
            // Each parameter has a fixed type and size: table name 255, key 20, order 200, fields
            // 1000 and filter 5000, all as VarChar, plus three Int values.
            SqlParameter[] Procparameter = { new SqlParameter("@TblName",SqlDbType.VarChar, 255),
                                             new SqlParameter("@PrimaryKey",SqlDbType.VarChar, 20),
                                             new SqlParameter("@OrderBy",SqlDbType.VarChar, 200),
                                             new SqlParameter("@FldNames",SqlDbType.VarChar, 1000),
                                             new SqlParameter("@PageSize",SqlDbType.Int),              
                                             new SqlParameter("@PageIndex",SqlDbType.Int),              
                                             new SqlParameter("@IsReCount",SqlDbType.Int),              
                                             new SqlParameter("@StrWhere",SqlDbType.VarChar, 5000)};
            // Values are set by array position, so this order must match the order in which the
            // parameters are declared above.
            Procparameter[0].Value = TblName ;
            Procparameter[1].Value = PrimaryKey;
            Procparameter[2].Value = OrderBy;
            Procparameter[3].Value = FldNames;
            Procparameter[4].Value = PageSize;
            Procparameter[5].Value = PageIndex;
            Procparameter[6].Value = IsReCount;
            Procparameter[7].Value = StrWhere ;
            // The table name, field list, order and filter reach the procedure as plain values,
            // and the DataSet that RunProcedure builds is returned unchanged.
            ds = this.db.RunProcedure("[UP_QuickSearch]", Procparameter, true);
            return ds;
        }

        /// <summary>
        /// 得到图片路径 没数据就直接返回默认无数据图片路径
        /// </summary>
        /// <param name="imgpath">图片路径</param>
        public string GetImagePath(string imgpath)
        {
            // A null or empty path falls back to the NoDataPath setting, joined to the FilePath
            // setting.
            if (!string.IsNullOrEmpty(imgpath))
            {
                // A path that starts with http in any letter case, including https, is returned
                // unchanged. Any other path is joined to FilePath, so 'a/b.jpg' becomes FilePath +
                // 'a/b.jpg'.
                if (imgpath.Substring(0, 4).ToLower() == "http")
                    return imgpath;
                else
                    return ConfigurationManager.AppSettings["FilePath"] + imgpath;
            }
            else
                return ConfigurationManager.AppSettings["FilePath"] + ConfigurationManager.AppSettings["NoDataPath"];
        }

        /// <summary>
        /// 截取字符串（带三个点省略号）
        /// </summary>
        /// <param name="str">内容</param>
        public string CutText(string str, int length)
        {
            // Keeps the first length characters and adds one ellipsis character, so the result is
            // length + 1 characters long. For example, 'abcdef' with length 4 gives 'abcd…'.
            if (str.Length > length)
                return str.Substring(0, length) + "…";
            else
                return str;
        }

        
        /// <summary>
        /// 判断在线用户id是否存在
        /// </summary>
        public bool CheckUser(string strUserID)
        {
            // A user counts as online only if the row is not flagged as expired and its ExpireDate
            // is later than the database server's current time.
            string strSql = "select * from SysUser where IsExpire=0 AND  ExpireDate > GETDATE() and UserID ='" + EscapeSql(strUserID) + "' ";
            DataTable dtUser = db.ExecuteQuery(strSql);
            // True for any matching row; the row's columns are never read.
            if (dtUser.Rows.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 是否有权限访问页面
        /// <summary>
        /// 是否有权限访问页面
        /// </summary>
        /// <param name="strUserID">用户ID</param>
        /// <param name="strFunction">当前页面名称</param>
        public DataTable RoleAuthority(string strUserID, string strFunction)
        {
            // Roles are found through SysUserRole. DISTINCT merges a range type that several of
            // the user's roles share for this function.
            string strSql = "select DISTINCT  OperateRangeType from SysRoleFunction where FunctionID = '" + EscapeSql(strFunction) + "' and RoleID in (select RoleID from SysUserRole where UserID = '" + EscapeSql(strUserID) + "')";
            DataTable dtRole = db.ExecuteQuery(strSql);
            {
                // The table is returned even when it is empty; GetMenuRole reads zero rows as no
                // access.
                return dtRole;
            }
        }
        #endregion
        #region 是否有权限使用按钮
        /// <summary>
        /// 得到有权限按钮
        /// </summary>
        /// <param name="strAddUser">用户ID</param>
        /// <param name="strFunction">当前页面名称</param>
        public string ButtonAuthority(string strAddUser, string strFunction)
        {
            string strReturn = "";
            // No DISTINCT is used here, because each role row can carry its own BarItems list.
            string strSql = "select  OperateRangeType,BarItems,Depts,Condition from SysRoleFunction where FunctionID = '" + EscapeSql(strFunction) + "' and RoleID in (select RoleID from SysUserRole where UserID = '" + EscapeSql(strAddUser) + "')";
            DataTable dtRole = db.ExecuteQuery(strSql);
            if (dtRole.Rows.Count > 0)
            {
                // The button rights are the union over all of the user's roles for this function.
                for (int i = 0; i < dtRole.Rows.Count; i++)
                {
                    string Barnames = dtRole.Rows[i]["BarItems"].ToString().Trim();
                    // BarItems is matched by substring, and the Contains check on the result keeps
                    // each token only once. For example, the rows 'btnEdit' and
                    // 'btnEdit,btnDelete' give 'edit,delete,'.
                    if (Barnames.Contains("btnAddNew") && !strReturn.Contains("add"))
                    {
                        strReturn += "add,";
                    }
                    if (Barnames.Contains("btnEdit") && !strReturn.Contains("edit"))
                    {
                        strReturn += "edit,";
                    }
                    if (Barnames.Contains("btnDelete") && !strReturn.Contains("delete"))
                    {
                        strReturn += "delete,";
                    }
                    if (Barnames.Contains("btnQuery") && !strReturn.Contains("query"))
                    {
                        strReturn += "query,";
                    }
                }
            }
            // The result keeps its trailing comma and is empty when no role row matches.
            return strReturn;
        }
        #endregion
        #region 根据权限得到SQL语句(负责人)
        /// <summary>
        /// 当前页面的数据访问角色
        /// </summary>
        /// <param name="strAddUser">添加人</param>
        /// <param name="strFunction">当前页面名称</param>
        public string GetMenuRole(string strAddUser, string strFunction)
        {
            // The range types come from RoleAuthority, so duplicates across roles are already
            // removed.
            DataTable dtRole = RoleAuthority(strAddUser, strFunction);
            //拼接where SQL 语句
            StringBuilder strWhere = new StringBuilder("");
            string strReturn = "";
            // With no role rows, the caller gets the literal 'No' instead of a SQL fragment, so
            // callers must check for it before they use the result.
            if (dtRole.Rows.Count > 0)
            {
                for (int i = 0; i < dtRole.Rows.Count; i++)
                {
                    // Each range type adds one clause, and OR joins them, so a record passes if
                    // any of the user's ranges covers it.
                    switch (dtRole.Rows[i]["OperateRangeType"].ToString().Trim())
                    {
                        // Type 0 covers only records added by this user.
                        case "0":

                            if (strWhere.ToString() != "")
                            {
                                strWhere.Append(" OR");
                            }
                            strWhere.Append(string.Format(" AddUser='{0}'", EscapeSql(strAddUser)));
                            break;
                        // Type 1 covers records added by any user that fn_GetUserDeptUsers returns
                        // for this user.
                        case "1":

                            if (strWhere.ToString() != "")
                            {
                                strWhere.Append(" OR");
                            }
                            strWhere.Append(string.Format(" AddUser in (select UserID from dbo.fn_GetUserDeptUsers('{0}'))", EscapeSql(strAddUser)));
                            break;
                        // Type 2 appends 1=1, which makes the whole OR expression true.
                        case "2":
                            if (strWhere.ToString() != "")
                            {
                                strWhere.Append(" OR ");
                            }
                            strWhere.Append("1=1");
                            break;
                        // Type 3 covers records added by users of the departments in this role
                        // row's Depts column, which is inserted as it is stored.
                        case "3":
                            if (strWhere.ToString() != "")
                            {
                                strWhere.Append(" OR ");
                            }
                            strWhere.Append(string.Format(" AddUser in (select UserID from dbo.fn_GetDeptsUsers('{0}'))", dtRole.Rows[i]["Depts"].ToString().Trim()));
                            break;
                        // Type 4 appends the role row's Condition text as SQL. An empty Condition
                        // adds neither a clause nor an OR.
                        case "4":
                            if (strWhere.ToString() != "" && dtRole.Rows[i]["Condition"].ToString().Trim() != string.Empty)
                            {
                                strWhere.Append(" OR ");
                            }
                            if (dtRole.Rows[i]["Condition"].ToString().Trim() != string.Empty)
                                strWhere.Append(" " + dtRole.Rows[i]["Condition"].ToString().Trim() + " ");
                            break;
                        // Any other type appends 1=1, joined with AND rather than OR.
                        default:
                            if (strWhere.ToString() != "")
                            {
                                strWhere.Append(" AND ");
                            }
                            strWhere.Append("1=1");
                            break;
                    }

                }
                // For example, for user u1 with rows of type 0 and then type 2, the result is "
                // AddUser='u1' OR 1=1". If the only rows are type 4 with an empty Condition, the
                // result is an empty string.
                strReturn = strWhere.ToString();
            }
            else
            {
                strReturn = "No";
            }
            return strReturn;
        }
        #endregion
        #region 读取文本文件
        /// <summary>
        /// 读取文本文件内容
        /// </summary>
        /// <param name="Path">文件绝对路径</param>
        public string ReadTxtContent(string Path)
        {
            // The file is decoded with Encoding.Default, and the using block closes the reader
            // even if ReadToEnd throws.
            using (System.IO.StreamReader reader = new System.IO.StreamReader(Path, System.Text.Encoding.Default))
            {
                string content = reader.ReadToEnd();
                return content;
            }
        }
        #endregion
        /// <summary>
        /// 计算总页数
        /// </summary>
        /// <param name="intCount">总数量</param>
        /// <param name="Count">每页数量</param>
        public int GetPageCount(int intCount,int Count)
        {
            double pageCount;
            // Rounds up through doubles. 25 items at 10 per page gives 2.5, which is more than its
            // truncated value 2, so the result is 3; 20 items gives exactly 2.
            pageCount = (double)intCount / (double)Count;

            if (pageCount > (int)pageCount)
            {
                return (int)pageCount + 1;
            }
            else
                return (int)pageCount;
        }
        #region 通过列表的个数拼接分页的字符串
        /// <summary>
        /// 通过列表的个数拼接分页的字符串
        /// </summary>
        /// <param name="PageCount">生成的列表的数量</param>
        /// <param name="PageIndex">当前的页码</param>
        /// <param name="PageName">页码的名字（链接页面的名字）</param>
        public string GetReleasePage(int PageCount, int PageIndex, string PageName)
        {
            // Page 0 links to PageName.html and page i to PageName + i + .html. Labels are
            // one-based, so index 2 shows as 3.
            string strPage = "";
            // The first page gets no previous link. A next link to page 1 is added only when there
            // is more than one page.
            if (PageIndex == 0)//当前页码是0的时候是第一页，没有上一页
            {
                for (int i = 0; i < PageCount; i++)
                {
                    if (i == PageIndex)//当前页面
                    {
                        strPage += "<li><a class='active' href='" + PageName + ".html'>" + (i + 1) + "</a></li>";
                    }
                    else//其它页面
                    {
                        strPage += "<li><a href='" + PageName + i + ".html'>" + (i + 1) + "</a></li>";
                    }
                }
                if (PageCount > 1)//下一页
                {
                    strPage += "<li><a href='" + PageName + (PageIndex + 1) + ".html'>»</a></li>";
                }

            }
            else
            {
                // The previous link from page 1 points to the bare PageName.html, because page 0's
                // file name has no number.
                if (PageIndex == 1)//第二页
                {
                    strPage += "<li><a href='" + PageName + ".html'>«</a></li>";
                }
                else//其余的页码
                {
                    strPage += "<li><a href='" + PageName + (PageIndex - 1) + ".html'>«</a></li>";
                }

                //拼接页码
                for (int i = 0; i < PageCount; i++)
                {
                    if (i == PageIndex)//当前页
                    {
                        // Unlike the first-page branch, the active link here uses the numbered
                        // file name.
                        strPage += "<li><a class='active' href='" + PageName + i + ".html'>" + (i + 1) + "</a></li>";
                    }
                    else
                    {
                        if (i == 0)//第一页
                        {
                            strPage += "<li><a href='" + PageName + ".html'>" + (i + 1) + "</a></li>";
                        }
                        else//其余页
                        {
                            strPage += "<li><a href='" + PageName + i + ".html'>" + (i + 1) + "</a></li>";
                        }
                    }
                }
                //判断是否是最后一页  是的话就不拼接下一页了  不是的就拼接下一页
                if ((PageCount - 1) != PageIndex)
                {
                    strPage += "<li><a href='" + PageName + (PageIndex + 1) + ".html'>»</a></li>";
                }

            }

            return strPage;

        }
        #endregion

        #region 通过列表的个数拼接分页的字符串
        /// <summary>
        /// 通过列表的个数拼接分页的字符串
        /// </summary>
        /// <param name="PageCount">生成的列表的数量</param>
        /// <param name="PageIndex">当前的页码</param>
        /// <param name="PageName">页码的名字（链接页面的名字）</param>
        public string GetReleasePageByType(int PageCount, int PageIndex, string PageName,string strSplit)
        {
            // The layout matches GetReleasePage, except that numbered pages put strSplit between
            // PageName and the index. For example, 'list' with '_' gives list_2.html, while page 0
            // stays list.html without the separator.
            string strPage = "";
            if (PageIndex == 0)//当前页码是0的时候是第一页，没有上一页
            {
                for (int i = 0; i < PageCount; i++)
                {
                    if (i == PageIndex)//当前页面
                    {
                        strPage += "<li><a class='active' href='" + PageName + ".html'>" + (i + 1) + "</a></li>";
                    }
                    else//其它页面
                    {
                        strPage += "<li><a href='" + PageName + strSplit + i + ".html'>" + (i + 1) + "</a></li>";
                    }
                }
                if (PageCount > 1)//下一页
                {
                    strPage += "<li><a href='" + PageName + strSplit + (PageIndex + 1) + ".html'>»</a></li>";
                }

            }
            else
            {
                // From page 1, the previous link drops both the separator and the number.
                if (PageIndex == 1)//第二页
                {
                    strPage += "<li><a href='" + PageName + ".html'>«</a></li>";
                }
                else//其余的页码
                {
                    strPage += "<li><a href='" + PageName + strSplit + (PageIndex - 1) + ".html'>«</a></li>";
                }

                //拼接页码
                for (int i = 0; i < PageCount; i++)
                {
                    if (i == PageIndex)//当前页
                    {
                        // The active page uses the separated name, so with '_' the active page 3
                        // links to list_2.html.
                        strPage += "<li><a class='active' href='" + PageName + strSplit + i + ".html'>" + (i + 1) + "</a></li>";
                    }
                    else
                    {
                        if (i == 0)//第一页
                        {
                            strPage += "<li><a href='" + PageName + ".html'>" + (i + 1) + "</a></li>";
                        }
                        else//其余页
                        {
                            strPage += "<li><a href='" + PageName + strSplit + i + ".html'>" + (i + 1) + "</a></li>";
                        }
                    }
                }
                //判断是否是最后一页  是的话就不拼接下一页了  不是的就拼接下一页
                if ((PageCount - 1) != PageIndex)
                {
                    // The next link uses the separator too; it is skipped when PageIndex is the
                    // last index, PageCount - 1.
                    strPage += "<li><a href='" + PageName + strSplit + (PageIndex + 1) + ".html'>»</a></li>";
                }

            }

            return strPage;

        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps a quoted SQL literal whole, so O'Neil becomes
            // O''Neil. A null value is returned as null, which string concatenation then renders
            // as empty.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
