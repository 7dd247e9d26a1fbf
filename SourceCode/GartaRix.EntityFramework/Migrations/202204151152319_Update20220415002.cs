/*
 * Removes the Scores string column from Train_CampGroupScores; Down re-adds it as an unbounded
 * nullable string with its former values gone.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update20220415002 : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.Train_CampGroupScores", "Scores");
        }
        
        public override void Down()
        {
            AddColumn("dbo.Train_CampGroupScores", "Scores", c => c.String());
        }
    }
}
