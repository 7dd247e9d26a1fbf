/*
 * Adds AudienceScore and PhoneScore to Train_CampGroupScores as non-nullable decimal(18,2)
 * columns.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update20220415003 : DbMigration
    {
        public override void Up()
        {
            // AudienceScore was dropped by Update20220415001, so this re-adds it empty rather than
            // restoring earlier scores.
            AddColumn("dbo.Train_CampGroupScores", "AudienceScore", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.Train_CampGroupScores", "PhoneScore", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Train_CampGroupScores", "PhoneScore");
            DropColumn("dbo.Train_CampGroupScores", "AudienceScore");
        }
    }
}
