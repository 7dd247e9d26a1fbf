/*
 * Entity Framework 6 migration that adds a link table joining training role groups to training
 * roles, each row also holding its creation time and an optional creator user. Down removes the
 * table and its constraints in reverse order.
 */
using System;
using System.Data.Entity.Migrations;

namespace GartaRix.Migrations
{
    /// <summary>
    /// 新增表训练大纲角色关系 , Bs_TrainingGroupRelateRoles
    /// </summary>
    public partial class Update200529001 : DbMigration
    {
        public override void Up()
        {
            // Both link columns are capped at 128 characters, which keeps them short enough to
            // carry the indexes declared below. They are nullable, so a row can hold a link to
            // only one side.
            CreateTable(
            "dbo.Bs_TrainingGroupRelateRoles",
            c => new
            {
                Id = c.Int(nullable: false, identity: true),
                RoleGroupNo = c.String(maxLength: 128),
                TrainRoleNo = c.String(maxLength: 128),
                CreationTime = c.DateTime(nullable: false),
                CreatorUserId = c.Long(),
            })
            .PrimaryKey(t => t.Id)
            .ForeignKey("dbo.Sys_Users", t => t.CreatorUserId)
            .ForeignKey("dbo.Bs_TrainingRoleGroups", t => t.RoleGroupNo)
            .ForeignKey("dbo.Bs_TrainingRoles", t => t.TrainRoleNo)
            .Index(t => t.RoleGroupNo)
            .Index(t => t.TrainRoleNo)
            .Index(t => t.CreatorUserId);
        }

        public override void Down()
        {
            // Foreign keys go first, then indexes, then the table, the reverse of Up, so nothing
            // still depends on an object when it is dropped.
            DropForeignKey("dbo.Bs_TrainingGroupRelateRoles", "TrainRoleNo", "dbo.Bs_TrainingRoles");
            DropForeignKey("dbo.Bs_TrainingGroupRelateRoles", "RoleGroupNo", "dbo.Bs_TrainingRoleGroups");
            DropForeignKey("dbo.Bs_TrainingGroupRelateRoles", "CreatorUserId", "dbo.Sys_Users");
            DropIndex("dbo.Bs_TrainingGroupRelateRoles", new[] { "CreatorUserId" });
            DropIndex("dbo.Bs_TrainingGroupRelateRoles", new[] { "TrainRoleNo" });
            DropIndex("dbo.Bs_TrainingGroupRelateRoles", new[] { "RoleGroupNo" });
            DropTable("dbo.Bs_TrainingGroupRelateRoles");
        }
    }
}
