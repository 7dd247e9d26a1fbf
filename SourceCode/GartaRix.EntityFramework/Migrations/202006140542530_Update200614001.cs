/*
 * Migration that removes the behavior-tag table and reshapes the camp group role table, with Down
 * restoring the earlier schema. Up removes the tag table's foreign keys and indexes before
 * dropping the table. Down recreates the table first so its indexes and keys have something to
 * attach to.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class Update200614001 : DbMigration
    {
        public override void Up()
        {
            // The tag table's constraints and indexes go before the table itself at the end of Up.
            // Its rows are discarded, and Down recreates the table empty.
            DropForeignKey("dbo.Train_BehaviorTags", "CampNo", "dbo.Train_Camps");
            DropForeignKey("dbo.Train_BehaviorTags", "CreatorUserId", "dbo.Sys_Users");
            DropIndex("dbo.Train_BehaviorTags", new[] { "CampNo" });
            DropIndex("dbo.Train_BehaviorTags", new[] { "CreatorUserId" });
            // Both new columns are nullable strings, so existing rows receive null and no default
            // value is needed.
            AddColumn("dbo.Train_CampGroupRoles", "RoleGroupNos", c => c.String(maxLength: 200));
            AddColumn("dbo.Train_CampGroupRoles", "CustomRoles", c => c.String(maxLength: 500));
            // Bounding these previously unbounded columns only succeeds if no stored value exceeds
            // the new limit; for example, a 150-character GroupNo would block the 128 limit.
            AlterColumn("dbo.Train_CampGroupRoles", "GroupNo", c => c.String(maxLength: 128));
            AlterColumn("dbo.Train_CampGroupRoles", "RoleNames", c => c.String(maxLength: 1000));
            DropTable("dbo.Train_BehaviorTags");
        }
        
        public override void Down()
        {
            CreateTable(
                "dbo.Train_BehaviorTags",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Sort = c.Int(nullable: false),
                        ColorCode = c.String(maxLength: 20),
                        Name = c.String(maxLength: 50),
                        RoleGroupNo = c.String(maxLength: 128),
                        RewardIntegral = c.DateTime(nullable: false),
                        RewardRatio = c.Long(),
                        CampNo = c.Int(nullable: false),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);
            
            // With no maxLength, these columns go back to unbounded strings, undoing the limits
            // set in Up.
            AlterColumn("dbo.Train_CampGroupRoles", "RoleNames", c => c.String());
            AlterColumn("dbo.Train_CampGroupRoles", "GroupNo", c => c.String());
            DropColumn("dbo.Train_CampGroupRoles", "CustomRoles");
            DropColumn("dbo.Train_CampGroupRoles", "RoleGroupNos");
            // Indexes come before foreign keys, reversing the order used in Up; the keys need
            // Sys_Users and Train_Camps to still have their Id columns.
            CreateIndex("dbo.Train_BehaviorTags", "CreatorUserId");
            CreateIndex("dbo.Train_BehaviorTags", "CampNo");
            AddForeignKey("dbo.Train_BehaviorTags", "CreatorUserId", "dbo.Sys_Users", "Id");
            AddForeignKey("dbo.Train_BehaviorTags", "CampNo", "dbo.Train_Camps", "Id");
        }
    }
}
