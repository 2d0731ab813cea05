using Mellatec.Data.SqlClient;
using Npgsql;

namespace Mellatec.Tests
{
    /// <summary>
    /// 测试自己写入的数据行
    /// </summary>
    internal static class TestDb
    {
        public static void Execute(string sql)
        {
            using (var connection = new NpgsqlConnection(DB.GetConnectionString("ERP")))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public static long Insert(string sql)
        {
            using (var connection = new NpgsqlConnection(DB.GetConnectionString("ERP")))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                return (long)command.ExecuteScalar();
            }
        }
    }
}
