/*
 * Runs raw SQL against the ERP connection string for test setup and checks. Each call opens its
 * own Npgsql connection and disposes it afterwards. ResetErp wipes the listed basic and passport
 * tables in one statement.
 */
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

        /// <summary>
        /// 清空 ERP 与 Passport 的表（序号从 1 重新开始）
        /// </summary>
        public static void ResetErp()
        {
            // CASCADE also truncates any table with a foreign key to one of these, so dependent
            // rows cannot block the wipe.
            Execute("TRUNCATE basic.Countries, basic.Currencies, basic.ExchangeRates, basic.Companies, basic.LogisticsCompanyPaymentMode, basic.Storages, " +
                "basic.BoxCostConfigures, basic.CustomerRank, basic.Customers, basic.BaseRates, basic.Suppliers, passport.Warehouses, passport.Applications, passport.Users, passport.UserDevices, " +
                "passport.CustomerSessions, passport.UserRights, passport.Employees, passport.UserContactInformations, passport.User2Warehouses RESTART IDENTITY CASCADE");
        }

        public static T Scalar<T>(string sql)
        {
            using (var connection = new NpgsqlConnection(DB.GetConnectionString("ERP")))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // ExecuteScalar returns the first column of the first row as object, or null when
                // there are no rows. A SQL NULL arrives as DBNull, and count(*) gives a long, so T
                // must match exactly or the cast throws.
                return (T)command.ExecuteScalar();
            }
        }
    }
}
