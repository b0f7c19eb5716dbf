/*
 * Checks a login name and password against sysUser and returns the matching user's ID and name as
 * JSON.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace PelviVio.Service
{
    public class UserLogin
    {
        private DbSql db = new DbSql();

        PelviVio.DAL.LogHelper lh = new DAL.LogHelper();

        /// <summary>
        /// 登录方法
        /// </summary>
        /// <param name="strName">用户名</param>
        /// <param name="strPsw">密码</param>
        public string Login(string strName, string strPsw)
        {
            string result;
            try
            {
                // The password is hashed before the comparison, so the Password column must hold
                // the same hash form.
                strPsw = MD5Encrypt.MD5EncryptString(strPsw);
                // Only accounts with IsExpire = 0 and an ExpireDate still in the future can log
                // in.
                string sql = "select * from sysUser where  IsExpire=0 AND ExpireDate > GETDATE() AND LoginName = '" + (strName ?? "").Replace("'", "''") + "' AND Password = '" + strPsw + "' ";

                DataTable table = db.ExecuteQuery(sql);
                if (table.Rows.Count > 0)
                {
                    // Only the first matching row is used.
                    result = "{\"msg\":\"Y\",\"data\":{\"UserID\":\"" + table.Rows[0]["UserID"].ToString() + "\",\"Name\":\"" + table.Rows[0]["Name"].ToString() + "\"}}";

                    lh.SaveLog("用户登录", "登录", strName + "登录", table.Rows[0]["UserID"].ToString());
                }
                else
                {
                    result = "{\"msg\":\"用户名或密码不正确!\",\"data\":\"\"}";
                }

            }
            catch (Exception ex)
            {
                result = "{\"msg\":\"系统异常，请重试!\",\"data\":\"\"}";
                string err = ex.ToString();
                // Error text is cut to at most 500 characters, and Math.Min keeps Substring from
                // throwing on shorter text: a 120-character message is logged whole.
                lh.SaveErr("用户登录", "用户名" + strName, err.Substring(0, Math.Min(500, err.Length)));
            }

            return result;
        }
    }
}
