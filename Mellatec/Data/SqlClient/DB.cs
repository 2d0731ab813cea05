/*
 * Runs raw SQL and PostgreSQL functions through Npgsql while accepting SqlParameter objects,
 * converting them on the way in. Each call opens its own connection from the connection string
 * named after the DataBase value and returns a filled DataTable or DataSet.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Npgsql;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// 数据库访问（PostgreSQL 代替 SQL Server），连接字符串与 DataBase 同名
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// Member names become connection-string names through ToString, so Base and ERP must exist
        /// under exactly those names.
        /// </summary>
        public enum DataBase
        {
            Base,
            ERP
        }

        public static string GetConnectionString(string name)
        {
            // ConnectionStrings returns null for an unknown name, and ?. turns that into a null
            // string instead of an exception.
            return ConfigurationManager.ConnectionStrings[name]?.ConnectionString;
        }

        public static DataTable GetData(string sql, DataBase database)
        {
            return GetData(sql, database, new SqlParameter[0]);
        }

        public static DataTable GetData(string sql, DataBase database, SqlParameter[] parameters)
        {
            var dt = new DataTable();
            using (var connection = new NpgsqlConnection(GetConnectionString(database.ToString())))
            using (var adapter = new NpgsqlDataAdapter(sql, connection))
            {
                AddParameters(adapter.SelectCommand, parameters);
                adapter.Fill(dt);
            }
            return dt;
        }

        /// <summary>
        /// 执行存储过程（PostgreSQL 中为同名函数，参数按名称传递；值为 null 的参数不传，取函数的默认值）
        /// </summary>
        public static DataSet GetDataSet(DataBase database, string procedure, SqlParameter[] parameters)
        {
            var sent = parameters.Where(p => p.Value != null).ToArray();
            // Take procedure "[dbo].[GetOrders]" with @Id = 5 and @Name = null. The null parameter
            // is dropped, and the SQL becomes SELECT * FROM dbo.GetOrders(Id => @Id) in PostgreSQL
            // named-argument notation. The brackets are stripped because PostgreSQL does not
            // accept them as quoting.
            var sql = string.Format("SELECT * FROM {0}({1})", procedure.Replace("[", "").Replace("]", ""),
                string.Join(", ", sent.Select(p => p.ParameterName.TrimStart('@') + " => " + p.ParameterName)));
            var ds = new DataSet();
            using (var connection = new NpgsqlConnection(GetConnectionString(database.ToString())))
            using (var adapter = new NpgsqlDataAdapter(sql, connection))
            {
                AddParameters(adapter.SelectCommand, sent);
                adapter.Fill(ds);
            }
            return ds;
        }

        private static void AddParameters(NpgsqlCommand command, SqlParameter[] parameters)
        {
            foreach (var p in parameters)
                command.Parameters.AddWithValue(p.ParameterName.TrimStart('@'), p.Value is Enum ? Convert.ToInt32(p.Value) : p.Value ?? DBNull.Value);
        }
    }
}
