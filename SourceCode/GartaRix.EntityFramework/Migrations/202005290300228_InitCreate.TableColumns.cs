/*
 * Declares the column layouts for four tables (items, news, categories and prices) in the initial
 * migration. Each method takes an Entity Framework ColumnBuilder and returns an anonymous object,
 * the shape a CreateTable column lambda expects. Each property name becomes a column name, and
 * each builder call sets that column's type, nullability, length and identity.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class InitCreate : DbMigration
    {
        private sealed partial class TableColumns {
            /// <summary>
            /// Id is an int identity column. Apart from Id, only CreationTime is required. The
            /// three strings with no maxLength map to the provider's unbounded string type, such as
            /// nvarchar(max) on SQL Server.
            /// </summary>
            internal object ItemColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c) => new {
                Id = c.Int(nullable: false, identity: true),
                Title = c.String(),
                Content = c.String(),
                Remark = c.String(),
                Name = c.String(maxLength: 128),
                CreationTime = c.DateTime(nullable: false),
                DeleterUserId = c.Long(),
            }; }
        
        private sealed partial class TableColumns {
            /// <summary>
            /// The key is a long identity column named lowercase id, exactly as written. Title (up
            /// to 500 characters) and Remark (up to 128) are required, so inserting a row with
            /// either of them null fails.
            /// </summary>
            internal object NewsColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c) => new {
                id = c.Long(nullable: false, identity: true),
                CategoryId = c.Int(),
                Title = c.String(nullable: false, maxLength: 500),
                SeriesNumber = c.Int(),
                Placard = c.String(maxLength: 100),
                ReadCount = c.Int(),
                Summary = c.String(maxLength: 500),
                IsSpreadStick = c.Boolean(nullable: false),
                CreationTime = c.DateTime(nullable: false),
                CreatorUserId = c.Long(),
                LastModifierUserId = c.Long(),
                Remark = c.String(nullable: false, maxLength: 128),
            }; }
        
        private sealed partial class TableColumns {
            /// <summary>
            /// IsHaveSon and IsDel are required ints, not booleans. PriceRentDay is decimal(18,2),
            /// so it keeps 16 digits before the point and 2 after, and 12.345 is stored rounded to
            /// 12.35.
            /// </summary>
            internal object CategoryColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c) => new {
                Id = c.Int(nullable: false, identity: true),
                Name = c.String(maxLength: 128),
                Contact = c.String(maxLength: 128),
                IsHaveSon = c.Int(nullable: false),
                IsDel = c.Int(nullable: false),
                CategoryCode = c.String(maxLength: 30),
                CategoryName = c.String(maxLength: 500),
                LinkAddress = c.String(maxLength: 20),
                LinkTitle = c.String(maxLength: 50),
                PromoterUserType = c.Int(nullable: false),
                PriceRentDay = c.Decimal(nullable: false, precision: 18, scale: 2),
                Placard = c.String(maxLength: 128),
                CreationTime = c.DateTime(nullable: false),
                DeleterUserId = c.Long(),
            }; }
        
        private sealed partial class TableColumns {
            /// <summary>
            /// The six required PriceR columns share the decimal(18,2) range. CatrgoryCode, spelled
            /// as written, is a required int. Code is an unbounded string.
            /// </summary>
            internal object PriceColumns(System.Data.Entity.Migrations.Builders.ColumnBuilder c) => new {
                Id = c.Int(nullable: false, identity: true),
                Name = c.String(maxLength: 128),
                Contact = c.String(maxLength: 128),
                CatrgoryCode = c.Int(nullable: false),
                PriceR1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                PriceR2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                PriceR3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                PriceR4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                PriceR5 = c.Decimal(nullable: false, precision: 18, scale: 2),
                PriceR6 = c.Decimal(nullable: false, precision: 18, scale: 2),
                Code = c.String(),
                CreationTime = c.DateTime(nullable: false),
                DeleterUserId = c.Long(),
            }; }
    }
}
