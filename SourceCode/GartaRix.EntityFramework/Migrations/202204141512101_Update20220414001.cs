/*
 * Replaces Train_CampSceneMaps.PhoneQuestionNos with a PhoneQuestionNo column and adds four
 * extension fields plus a remark to Train_CampGroupLogs, each nullable and capped at 500
 * characters.
 */
namespace GartaRix.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Update20220414001 : DbMigration
    {
        public override void Up()
        {
            // The new column is added and the old one dropped without copying, so values in
            // PhoneQuestionNos do not reach PhoneQuestionNo.
            AddColumn("dbo.Train_CampSceneMaps", "PhoneQuestionNo", c => c.String());
            AddColumn("dbo.Train_CampGroupLogs", "ExtendInfo1", c => c.String(maxLength: 500));
            AddColumn("dbo.Train_CampGroupLogs", "ExtendInfo2", c => c.String(maxLength: 500));
            AddColumn("dbo.Train_CampGroupLogs", "ExtendInfo3", c => c.String(maxLength: 500));
            AddColumn("dbo.Train_CampGroupLogs", "ExtendInfo4", c => c.String(maxLength: 500));
            AddColumn("dbo.Train_CampGroupLogs", "Remark", c => c.String(maxLength: 500));
            DropColumn("dbo.Train_CampSceneMaps", "PhoneQuestionNos");
        }
        
        /// <summary>
        /// Down restores PhoneQuestionNos empty and drops the added columns in the reverse of the
        /// Up order.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.Train_CampSceneMaps", "PhoneQuestionNos", c => c.String());
            DropColumn("dbo.Train_CampGroupLogs", "Remark");
            DropColumn("dbo.Train_CampGroupLogs", "ExtendInfo4");
            DropColumn("dbo.Train_CampGroupLogs", "ExtendInfo3");
            DropColumn("dbo.Train_CampGroupLogs", "ExtendInfo2");
            DropColumn("dbo.Train_CampGroupLogs", "ExtendInfo1");
            DropColumn("dbo.Train_CampSceneMaps", "PhoneQuestionNo");
        }
    }
}
