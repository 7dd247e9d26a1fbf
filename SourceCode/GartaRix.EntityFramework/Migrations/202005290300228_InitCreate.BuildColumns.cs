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
            public static readonly TableColumns Instance = new TableColumns();
            public TableColumns()
            {
            }
            internal a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel> BuildColumns(ColumnBuilder c)
            {
                ColumnBuilder argument = c;
                Nullable<bool> flag = false;
                bool flag2 = true;
                Nullable<int> num2;
                num2 = default(Nullable<int>);
                ColumnModel key = argument.Int(flag, flag2, num2, null, null, null, null);
                ColumnBuilder builder2 = c;
                num2 = 20;
                ColumnModel item = builder2.String(null, num2, null, null, null, null, null, null, null);
                ColumnBuilder builder3 = c;
                num2 = 50;
                ColumnModel model3 = builder3.String(null, num2, null, null, null, null, null, null, null);
                ColumnBuilder builder4 = c;
                num2 = 0x80;
                ColumnModel model4 = builder4.String(null, num2, null, null, null, null, null, null, null);
                return new a<ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel, ColumnModel>(key, item, model3, model4, c.DateTime(false), c.Long(null, false, null, null, null, null, null));
            }
        }
    }
}
