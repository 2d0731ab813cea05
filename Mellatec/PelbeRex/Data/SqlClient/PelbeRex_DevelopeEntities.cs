using Mellatec.Data.SqlClient;

namespace PelbeRex.Data.SqlClient
{
    /// <summary>
    /// PelbeRex 前台数据库（EF Core，PostgreSQL），连接字符串 PelbeRex_DevelopeEntities；表与 ERP 的基础数据相同
    /// </summary>
    public class PelbeRex_DevelopeEntities : ErpEntities
    {
        public PelbeRex_DevelopeEntities()
            : base("PelbeRex_DevelopeEntities")
        {
        }
    }
}
