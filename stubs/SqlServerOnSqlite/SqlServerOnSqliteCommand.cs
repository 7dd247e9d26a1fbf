// Stand-in for SQL Server on SQLite (not a real SQL Server): a command whose T-SQL is translated to SQLite right before it runs.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerOnSqlite
{
    public sealed class SqlServerOnSqliteCommand : DbCommand, ICloneable
    {
        private DbConnection connection;
        private DbTransaction transaction;

        public SqlServerOnSqliteCommand()
        {
            Inner = new SqliteCommand();
        }

        public SqliteCommand Inner { get; }

        // The T-SQL as written by EF or the application; Inner.CommandText gets the translation.
        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return Inner.CommandTimeout; }
            set { Inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return Inner.CommandType; }
            set { Inner.CommandType = value; }
        }

        public override bool DesignTimeVisible
        {
            get { return Inner.DesignTimeVisible; }
            set { Inner.DesignTimeVisible = value; }
        }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return Inner.UpdatedRowSource; }
            set { Inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = value;
                var wrapper = value as SqlServerOnSqliteConnection;
                Inner.Connection = wrapper != null ? wrapper.Inner : (SqliteConnection)value;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = value;
                var wrapper = value as SqlServerOnSqliteTransaction;
                var inner = wrapper != null ? wrapper.Inner : (SqliteTransaction)value;
                if (inner != null || Inner.Connection != null)
                {
                    Inner.Transaction = inner;
                }
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return Inner.Parameters; }
        }

        public override void Cancel()
        {
            Inner.Cancel();
        }

        /// <summary>
        /// Does nothing, unlike SqlCommand.Prepare; each Execute translates CommandText again.
        /// </summary>
        public override void Prepare()
        {
        }

        /// <summary>
        /// Gives a SqliteParameter where SqlCommand would give a SqlParameter.
        /// </summary>
        protected override DbParameter CreateDbParameter()
        {
            return new SqliteParameter();
        }

        /// <summary>
        /// A statement that translates to nothing gives 0 here, null from ExecuteScalar and an
        /// empty reader; SqlCommand throws on empty CommandText.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            return PrepareInner() ? Inner.ExecuteNonQuery() : 0;
        }

        public override object ExecuteScalar()
        {
            return PrepareInner() ? Inner.ExecuteScalar() : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            if (!PrepareInner())
            {
                Inner.CommandText = "SELECT NULL WHERE 0";
            }
            return Inner.ExecuteReader(behavior);
        }

        public object Clone()
        {
            var clone = new SqlServerOnSqliteCommand
            {
                CommandText = CommandText,
                CommandTimeout = CommandTimeout,
                CommandType = CommandType,
                UpdatedRowSource = UpdatedRowSource,
                DesignTimeVisible = DesignTimeVisible,
            };
            clone.DbConnection = connection;
            clone.DbTransaction = transaction;
            foreach (DbParameter parameter in Inner.Parameters)
            {
                clone.Parameters.Add(CopyParameter(parameter));
            }
            return clone;
        }

        public static SqliteParameter CopyParameter(DbParameter parameter)
        {
            return new SqliteParameter
            {
                ParameterName = parameter.ParameterName,
                DbType = parameter.DbType,
                Direction = parameter.Direction,
                Size = parameter.Size,
                IsNullable = parameter.IsNullable,
                SourceColumn = parameter.SourceColumn,
                Value = parameter.Value,
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }

        // Translates the T-SQL and fixes the parameters; false when nothing is left to run.
        private bool PrepareInner()
        {
            Inner.CommandText = SqlTranslator.Translate(CommandText);
            foreach (DbParameter parameter in Inner.Parameters)
            {
                MapParameter(parameter);
            }
            return !string.IsNullOrWhiteSpace(Inner.CommandText);
        }

        private static void MapParameter(DbParameter parameter)
        {
            var name = parameter.ParameterName ?? "";
            if (name.Length > 0 && "@:$".IndexOf(name[0]) < 0)
            {
                parameter.ParameterName = "@" + name;
            }
            var value = parameter.Value;
            if (value == null || value is DBNull)
            {
                parameter.Value = DBNull.Value;
            }
            else if (value is DateTime)
            {
                // Stored as text without a time zone suffix, like SQL Server's datetime it keeps no Kind.
                parameter.DbType = DbType.DateTime;
                parameter.Value = DateTime.SpecifyKind((DateTime)value, DateTimeKind.Unspecified);
            }
            else if (value is Guid)
            {
                parameter.DbType = DbType.Guid;
            }
            else if (value is bool)
            {
                parameter.DbType = DbType.Boolean;
            }
            else if (value is decimal)
            {
                parameter.DbType = DbType.Decimal;
            }
            else if (value is long || value is int || value is short || value is byte)
            {
                parameter.DbType = DbType.Int64;
            }
        }
    }
}
