/*
 * Runs SQL text and stored procedures against MariaDB through MySqlConnector, with a fresh
 * connection per call that is disposed on return. Every parameterised call goes through
 * BuildCommand, which copies generic IDataParameter objects into MySqlParameter. The procedure
 * methods then call CopyOutput, so output values reach the caller's original objects.
 */
using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace PelviVio
{
    /// <summary>
    /// 数据访问类：SQL语句与存储过程（MariaDB，经 MySqlConnector）
    /// </summary>
    public class DbSql
    {
        /// <summary>
        /// Read once per instance from the ConnectionString entry; a missing entry makes
        /// construction throw.
        /// </summary>
        private readonly string connectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;

        /// <summary>
        /// 执行查询语句，返回DataTable
        /// </summary>
        public DataTable ExecuteQuery(string strSql)
        {
            DataTable dt = new DataTable();
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            using (MySqlDataAdapter da = new MySqlDataAdapter(strSql, conn))
            {
                // Fill opens and closes the connection itself, so no explicit Open is needed here
                // or in RunProcedure.
                da.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 执行SQL语句（可带参数），返回影响的记录数
        /// </summary>
        public int ExecuteSql(string strSql, params IDataParameter[] cmdParms)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            using (MySqlCommand cmd = BuildCommand(conn, strSql, cmdParms, false))
            {
                // ExecuteNonQuery needs an already open connection, unlike Fill.
                conn.Open();
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行存储过程，返回DataSet
        /// </summary>
        public DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, bool isProc)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            using (MySqlCommand cmd = BuildCommand(conn, storedProcName, parameters, isProc))
            using (MySqlDataAdapter da = new MySqlDataAdapter(cmd))
            {
                da.Fill(ds);
                // Runs after Fill so the values the procedure set are available.
                CopyOutput(cmd, parameters);
            }
            return ds;
        }

        /// <summary>
        /// 执行存储过程，输出参数的值写回 parameters
        /// </summary>
        public void RunProcedureNoQuery(string storedProcName, IDataParameter[] parameters, bool isProc)
        {
            using (MySqlConnection conn = new MySqlConnection(connectionString))
            using (MySqlCommand cmd = BuildCommand(conn, storedProcName, parameters, isProc))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
                CopyOutput(cmd, parameters);
            }
        }

        /// <summary>
        /// 构建命令：SqlParameter 的名称、值、方向转为 MySqlParameter
        /// </summary>
        private MySqlCommand BuildCommand(MySqlConnection conn, string strText, IDataParameter[] parameters, bool isProc)
        {
            MySqlCommand cmd = new MySqlCommand(strText, conn);
            cmd.CommandType = isProc ? CommandType.StoredProcedure : CommandType.Text;
            // parameters must not be null. ExecuteSql gets an empty array when none are passed,
            // but the procedure methods use the array as given.
            foreach (IDataParameter p in parameters)
            {
                // A Guid is sent as its uppercase string form.
                object value = p.Value is Guid ? p.Value.ToString().ToUpper() : p.Value;
                // Null values become DBNull, so the parameter is still sent as SQL NULL.
                MySqlParameter mp = new MySqlParameter(p.ParameterName, value ?? DBNull.Value);
                mp.Direction = p.Direction;
                cmd.Parameters.Add(mp);
            }
            return cmd;
        }

        private void CopyOutput(MySqlCommand cmd, IDataParameter[] parameters)
        {
            // Relies on BuildCommand adding parameters in array order, so index i matches in both
            // collections. Output, InputOutput and ReturnValue values are copied back.
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].Direction != ParameterDirection.Input)
                {
                    parameters[i].Value = cmd.Parameters[i].Value;
                }
            }
        }
    }
}
