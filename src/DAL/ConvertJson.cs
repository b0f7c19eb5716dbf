/*
 * Serializes query results with Json.NET, either every row as an array of objects keyed by column
 * name or the first row alone as one object.
 */
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace PelviVio.DAL
{
    /// <summary>
    /// DataTable 转 JSON
    /// </summary>
    public static class ConvertJson
    {
        /// <summary>
        /// 所有行转为JSON数组，列名为键
        /// </summary>
        public static string ToJson(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }

        /// <summary>
        /// 第一行转为JSON对象（按主键查询的详细信息）
        /// </summary>
        public static string DataTableToJson(DataTable dt)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            foreach (DataColumn col in dt.Columns)
            {
                // Needs at least one row, since Rows[0] throws on an empty table; any later rows
                // are ignored.
                row[col.ColumnName] = dt.Rows[0][col];
            }
            return JsonConvert.SerializeObject(row);
        }
    }
}
