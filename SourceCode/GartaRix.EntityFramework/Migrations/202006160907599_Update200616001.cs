/*
 * Adds an optional address column of up to 200 characters to the camps table, and removes it again
 * on rollback.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class Update200616001 : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Train_Camps", "Address", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            // Dropping the column discards any stored addresses.
            DropColumn("dbo.Train_Camps", "Address");
        }
    }
}
