/*
 * EF6 migration that creates six tables: camp help links, group portraits, and four base tables
 * for phone questions, phone answers, portrait remarks and student helps. Up only creates tables
 * with primary keys, adding no foreign keys or indexes. Down drops the same six tables, so rolling
 * back loses their data. The columns must stay in step with the entity classes, because EF
 * compares the model with the one stored in the migration's Target resource.
 */
namespace GartaRix.Migrations
{
    using System.Data.Entity.Migrations;

    /// <summary>
    /// 新增基础信息表和训练营求助、画像表（后续迁移和数据上下文用到，此前没有迁移创建它们）
    /// </summary>
    public partial class Update20220412001 : DbMigration
    {
        public override void Up()
        {
            // The int identity key matches CampHelpInfo's int Id. Only creation columns appear
            // because that entity is creation-audited only.
            CreateTable(
                "dbo.Train_CampHelps",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CampNo = c.String(maxLength: 128),
                        HelpNo = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Matches GroupPortraitInfo: GroupNo and TrainingRoleNo at 128 characters, and Content
            // unbounded as nvarchar(max).
            CreateTable(
                "dbo.Train_GroupPortraits",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        GroupNo = c.String(maxLength: 128),
                        TrainingRoleNo = c.String(maxLength: 128),
                        RemarkType = c.Int(nullable: false),
                        Content = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // The base tables carry the full audit column set, including the soft-delete fields.
            // IsDeleted is non-nullable, so every insert must give it a value.
            CreateTable(
                "dbo.Bs_PhoneAnswers",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        QuestionNo = c.String(maxLength: 128),
                        AnswerType = c.Int(nullable: false),
                        Answer = c.String(maxLength: 1000),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // This table and Bs_StudentHelps have a string key of up to 128 characters with no
            // identity, so the application must supply each Id. The other four tables get
            // database-generated int keys.
            CreateTable(
                "dbo.Bs_PhoneQuestions",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        QuestionType = c.Int(nullable: false),
                        Question = c.String(maxLength: 1000),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            CreateTable(
                "dbo.Bs_PortraitRemarks",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        RemarkType = c.Int(nullable: false),
                        Content = c.String(maxLength: 1000),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            CreateTable(
                "dbo.Bs_StudentHelps",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(maxLength: 100),
                        Content = c.String(maxLength: 1000),
                        Sort = c.Int(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);
        }

        /// <summary>
        /// The drop order differs from the create order. That works only because Up adds no foreign
        /// keys between these tables; if keys are added, drop the referencing table first.
        /// </summary>
        public override void Down()
        {
            DropTable("dbo.Train_GroupPortraits");
            DropTable("dbo.Train_CampHelps");
            DropTable("dbo.Bs_StudentHelps");
            DropTable("dbo.Bs_PortraitRemarks");
            DropTable("dbo.Bs_PhoneQuestions");
            DropTable("dbo.Bs_PhoneAnswers");
        }
    }
}
