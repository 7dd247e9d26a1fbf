/*
 * Replaces the AssessRoleNos column on training camps with AssessRoleNames, both up to 500
 * characters.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update200604001 : DbMigration
    {
        public override void Up()
        {
            // No data is copied between the columns, so existing rows start with an empty new
            // column.
            AddColumn("dbo.Train_Camps", "AssessRoleNames", c => c.String(maxLength: 500));
            DropColumn("dbo.Train_Camps", "AssessRoleNos");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Train_Camps", "AssessRoleNos", c => c.String(maxLength: 500));
            DropColumn("dbo.Train_Camps", "AssessRoleNames");
        }
    }
}
