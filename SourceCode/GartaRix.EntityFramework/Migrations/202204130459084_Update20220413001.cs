/*
 * Turns Train_CampHelps.HelpNo into an indexed foreign key to Bs_StudentHelps.Id, and Down undoes
 * it.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update20220413001 : DbMigration
    {
        public override void Up()
        {
            // The length cap comes first because an unbounded string column cannot be an index
            // key; Up fails if any existing value is longer than 128 or matches no Id.
            AlterColumn("dbo.Train_CampHelps", "HelpNo", c => c.String(maxLength: 128));
            CreateIndex("dbo.Train_CampHelps", "HelpNo");
            AddForeignKey("dbo.Train_CampHelps", "HelpNo", "dbo.Bs_StudentHelps", "Id");
        }
        
        public override void Down()
        {
            // Reverse order: the key and index must go before the column can be widened back to an
            // unbounded string.
            DropForeignKey("dbo.Train_CampHelps", "HelpNo", "dbo.Bs_StudentHelps");
            DropIndex("dbo.Train_CampHelps", new[] { "HelpNo" });
            AlterColumn("dbo.Train_CampHelps", "HelpNo", c => c.String());
        }
    }
}
