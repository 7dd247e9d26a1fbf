// Stand-in for SQL Server on SQLite (not a real SQL Server): a connection whose "Data Source=PATH" is a SQLite file.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
    public sealed class SqlServerOnSqliteConnection : DbConnection
    {
        private string connectionString = "";

        public SqlServerOnSqliteConnection()
        {
            Inner = new SqliteConnection();
            Inner.StateChange += (sender, e) => OnStateChange(e);
        }

        public SqliteConnection Inner { get; }

        public string FilePath { get; private set; }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                FilePath = ResolvePath(connectionString);
                Inner.ConnectionString = FilePath == null ? "" : "Data Source=" + FilePath + ";BinaryGUID=False";
            }
        }

        public override string Database
        {
            get { return FilePath == null ? "" : Path.GetFileNameWithoutExtension(FilePath); }
        }

        public override string DataSource
        {
            get { return FilePath ?? ""; }
        }

        public override string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return Inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlServerOnSqliteFactory.Instance; }
        }

        public override void Open()
        {
            Inner.Open();
        }

        public override void Close()
        {
            Inner.Close();
        }

        /// <summary>
        /// Ignores the name and keeps the same file, unlike SqlConnection, which switches database.
        /// </summary>
        public override void ChangeDatabase(string databaseName)
        {
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Any level but ReadCommitted becomes Serializable; SqlConnection starts the level it
            // is given.
            var level = isolationLevel == IsolationLevel.ReadCommitted ? IsolationLevel.ReadCommitted : IsolationLevel.Serializable;
            return new SqlServerOnSqliteTransaction(this, Inner.BeginTransaction(level));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlServerOnSqliteCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }

        // "Data Source=PATH": a relative PATH is taken from the application folder; the folder is created if missing.
        public static string ResolvePath(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? "" };
            object value;
            if (!builder.TryGetValue("Data Source", out value) && !builder.TryGetValue("DataSource", out value))
            {
                return null;
            }
            var path = Convert.ToString(value);
            if (string.IsNullOrWhiteSpace(path) || path == ":memory:")
            {
                return path;
            }
            var dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
            path = path.Replace("|DataDirectory|", (dataDirectory ?? AppDomain.CurrentDomain.BaseDirectory) + Path.DirectorySeparatorChar);
            path = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }
    }
}
