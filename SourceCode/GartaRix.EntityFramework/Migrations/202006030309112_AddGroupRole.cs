/*
 * Adds a table pairing a training role number with a camp group number, with creation time and
 * creator, and adds a RunningInfo text column to camp groups. Down undoes both changes.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddGroupRole : DbMigration
    {
        public override void Up()
        {
            // The two number columns are unbounded strings with no foreign keys or indexes, so the
            // database does not check that the role or group exists. Only the creator link is
            // enforced.
            CreateTable(
                "dbo.Train_CampGroupRoles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TrainingRoleNo = c.String(),
                        CampGroupNo = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Sys_Users", t => t.CreatorUserId)
                .Index(t => t.CreatorUserId);
            
            AddColumn("dbo.Train_CampGroups", "RunningInfo", c => c.String());
        }
        
        public override void Down()
        {
            // The constraint and index are removed before the table is dropped.
            DropForeignKey("dbo.Train_CampGroupRoles", "CreatorUserId", "dbo.Sys_Users");
            DropIndex("dbo.Train_CampGroupRoles", new[] { "CreatorUserId" });
            DropColumn("dbo.Train_CampGroups", "RunningInfo");
            DropTable("dbo.Train_CampGroupRoles");
        }
    }
}
