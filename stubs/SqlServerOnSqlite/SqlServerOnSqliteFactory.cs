// Stand-in for SQL Server on SQLite (not a real SQL Server): ADO.NET factory registered under the invariant name "SqlServerOnSqlite".
using System.Data.Common;

namespace SqlServerOnSqlite
{
    public sealed class SqlServerOnSqliteFactory : DbProviderFactory
    {
        public static readonly SqlServerOnSqliteFactory Instance = new SqlServerOnSqliteFactory();

        /// <summary>
        /// Only connections; the other Create methods give the base class's null, unlike
        /// SqlClientFactory.
        /// </summary>
        public override DbConnection CreateConnection()
        {
            return new SqlServerOnSqliteConnection();
        }
    }
}
