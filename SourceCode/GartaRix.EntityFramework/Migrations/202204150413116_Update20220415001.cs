/*
 * Removes the AudienceScore column from Train_CampGroupScores.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update20220415001 : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.Train_CampGroupScores", "AudienceScore");
        }
        
        /// <summary>
        /// Down brings back the column as a non-nullable decimal(18,2), but not the dropped values.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.Train_CampGroupScores", "AudienceScore", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
