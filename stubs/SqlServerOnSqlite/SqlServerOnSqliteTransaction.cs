// Stand-in for SQL Server on SQLite (not a real SQL Server): transaction wrapper around a SqliteTransaction.
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
    public sealed class SqlServerOnSqliteTransaction : DbTransaction
    {
        private readonly SqlServerOnSqliteConnection connection;

        public SqlServerOnSqliteTransaction(SqlServerOnSqliteConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public SqliteTransaction Inner { get; }

        public override IsolationLevel IsolationLevel
        {
            get { return Inner.IsolationLevel; }
        }

        /// <summary>
        /// Stays set after Commit or Rollback here, unlike SqlTransaction, whose Connection becomes
        /// null then.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get { return connection; }
        }

        public override void Commit()
        {
            Inner.Commit();
        }

        public override void Rollback()
        {
            Inner.Rollback();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
