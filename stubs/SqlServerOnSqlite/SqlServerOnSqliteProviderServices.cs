// Stand-in for SQL Server on SQLite (not a real SQL Server): EF6 provider that lets EF's SQL Server provider write the T-SQL.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.Entity.Migrations.Sql;
using System.Data.Entity.SqlServer;
using System.IO;

namespace SqlServerOnSqlite
{
    public sealed class SqlServerOnSqliteProviderServices : DbProviderServices
    {
        public const string InvariantName = "SqlServerOnSqlite";

        private SqlServerOnSqliteProviderServices()
        {
            AddDependencyResolver(new SingletonDependencyResolver<Func<MigrationSqlGenerator>>(
                () => new SqlServerMigrationSqlGenerator(), InvariantName));
        }

        public static SqlServerOnSqliteProviderServices Instance { get; } = new SqlServerOnSqliteProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // Always "2012", where SQL Server's provider reads the token from the server version.
            return "2012";
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return SqlProviderServices.Instance.GetProviderManifest(manifestToken);
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var definition = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree);
            var command = new SqlServerOnSqliteCommand();
            using (var prototype = definition.CreateCommand())
            {
                command.CommandText = prototype.CommandText;
                command.CommandType = prototype.CommandType;
                foreach (DbParameter parameter in prototype.Parameters)
                {
                    command.Parameters.Add(SqlServerOnSqliteCommand.CopyParameter(parameter));
                }
            }
            return CreateCommandDefinition(command);
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // An empty file is what opening a missing database leaves behind: not a database yet.
            var file = new FileInfo(GetPath(connection));
            return file.Exists && file.Length > 0;
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            File.Create(GetPath(connection)).Dispose();
        }

        private static string GetPath(DbConnection connection)
        {
            var path = SqlServerOnSqliteConnection.ResolvePath(connection.ConnectionString);
            if (string.IsNullOrWhiteSpace(path) || path == ":memory:")
            {
                throw new InvalidOperationException("SqlServerOnSqlite needs \"Data Source=PATH\" naming a file.");
            }
            return path;
        }
    }
}
