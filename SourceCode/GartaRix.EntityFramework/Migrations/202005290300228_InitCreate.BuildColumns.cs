/*
 * Describes the six columns of one table for the InitCreate migration, using Entity Framework's
 * ColumnBuilder. A shared instance hands the column models back in a fixed order, as one
 * ColumnSet.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Builders;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Data.Entity.Migrations.Model;
    using System.Resources;
    
    public sealed partial class InitCreate : DbMigration, IMigrationMetadata
    {
        [Serializable]
        private sealed partial class TableColumns
        {
            /// <summary>
            /// One shared instance, so callers don't need to construct their own.
            /// </summary>
            public static readonly TableColumns Instance = new TableColumns();
            public TableColumns()
            {
            }
            internal ColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildColumns(ColumnBuilder c)
            {
                // Column order matters here. The columns are: a non-nullable identity int, strings
                // capped at 20, 50 and 128 characters, a non-nullable DateTime, and a non-identity
                // long. The strings and the long leave nullability unspecified.
                return new ColumnSet<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(
                    c.Int(false, true, null, null, null, null, null),
                    c.String(null, 20, null, null, null, null, null, null, null),
                    c.String(null, 50, null, null, null, null, null, null, null),
                    c.String(null, 128, null, null, null, null, null, null, null),
                    c.DateTime(false),
                    c.Long(null, false, null, null, null, null, null));
            }
        }
    }
}
