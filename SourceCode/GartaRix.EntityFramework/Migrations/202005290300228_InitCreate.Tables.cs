/*
 * Declares one helper that builds the schema through Entity Framework 6 migration calls: system
 * tables for users, roles, claims, permissions, settings, tenants, notifications, logs, files,
 * functions, help and state dictionaries, plus camp, group and training-role tables. Each
 * CreateTable call takes a table name and a lambda whose anonymous object lists column builders;
 * property names become column names, a c.String without maxLength becomes an unbounded column
 * (nvarchar(max) on SQL Server), and columns are nullable unless nullable is set to false. The
 * chained PrimaryKey, ForeignKey and Index calls add constraints to the operations the migration
 * collects, and nothing reaches the database until the migration is applied.
 */
namespace GartaRix.Migrations
{
    using System.Data.Entity.Migrations;

    public sealed partial class InitCreate
    {
        /// <summary>
        /// 创建 GartaRix 的表（Down 中删除的表）
        /// </summary>
        private void CreateGartaRixTables()
        {
            // Audit rows use a database-generated long key. Unlike most tables here, TenantId is
            // required, while UserId is optional. Parameters and Exception are capped at 1024 and
            // 2000 characters, so longer text must be shortened before insert or SQL Server
            // rejects the row.
            CreateTable(
                "dbo.Sys_AuditLogs",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(nullable: false),
                        UserId = c.Long(),
                        ServiceName = c.String(maxLength: 256),
                        MethodName = c.String(maxLength: 256),
                        Parameters = c.String(maxLength: 1024),
                        ExecutionTime = c.DateTime(nullable: false),
                        ExecutionDuration = c.Int(nullable: false),
                        ClientIpAddress = c.String(maxLength: 64),
                        BrowserInfo = c.String(maxLength: 512),
                        Exception = c.String(maxLength: 2000),
                    })
                .PrimaryKey(t => t.Id);

            // Camp groups take a caller-supplied string key of up to 128 characters, since no
            // identity is declared. CampNo gets an index and a foreign key to Train_Camps.Id but
            // stays nullable, so a group without a camp is allowed. The last seven columns are the
            // modification, soft-delete and creation stamps that recur on the audited tables
            // below.
            CreateTable(
                "dbo.Train_CampGroups",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        CampNo = c.String(maxLength: 128),
                        GroupName = c.String(maxLength: 50),
                        CampGroupState = c.Int(nullable: false),
                        Sort = c.Int(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Train_Camps", t => t.CampNo)
                .Index(t => t.CampNo);

            // Camps also use a caller-supplied 128-character string key, which is the width of the
            // CampNo columns elsewhere. StartTime and EndTime are nullable, so a camp can be saved
            // without dates. AssessRoleNos is one 500-character string column rather than a
            // separate link table.
            CreateTable(
                "dbo.Train_Camps",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        Name = c.String(maxLength: 50),
                        Description = c.String(maxLength: 500),
                        CampState = c.Int(nullable: false),
                        PackageNo = c.String(maxLength: 50),
                        StartTime = c.DateTime(),
                        EndTime = c.DateTime(),
                        AssessRoleNos = c.String(maxLength: 500),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Links a camp to a role group through two 128-character string columns. This call
            // declares no foreign key or index on either, so the schema built here checks neither
            // that the targets exist nor that a pair is unique.
            CreateTable(
                "dbo.Train_CampRoleGroups",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CampNo = c.String(maxLength: 128),
                        RoleGroupNo = c.String(maxLength: 128),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // PhoneQuestionNos has no maxLength, so it is unbounded, while SceneName is limited to
            // 100 characters. CampNo is neither indexed nor constrained here, unlike on
            // Train_CampGroups.
            CreateTable(
                "dbo.Train_CampSceneMaps",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        CampNo = c.String(maxLength: 128),
                        SceneName = c.String(maxLength: 100),
                        PhoneQuestionNos = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Group log rows carry only creation stamps, with no modification or deletion columns.
            // GroupNo and RoleNo share the 128-character width of the camp-group and training-role
            // string keys, and LogContent is capped at 1000 characters.
            CreateTable(
                "dbo.Train_CampGroupLogs",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        GroupNo = c.String(maxLength: 128),
                        RoleNo = c.String(maxLength: 128),
                        LogType = c.Int(nullable: false),
                        LogContent = c.String(maxLength: 1000),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Score and AudienceScore are decimal(18,2): 18 digits in total with two after the
            // point, so the largest value is 9999999999999999.99. Scores has no length cap and
            // sits beside them as free text.
            CreateTable(
                "dbo.Train_CampGroupScores",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        GroupNo = c.String(maxLength: 128),
                        Scores = c.String(),
                        Score = c.Decimal(nullable: false, precision: 18, scale: 2),
                        AudienceScore = c.Decimal(nullable: false, precision: 18, scale: 2),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Notifications use a Guid key with no database generation declared, so the
            // application supplies it. Severity is a byte, limited to 0 through 255, and
            // NotificationName is required, up to 96 characters.
            CreateTable(
                "dbo.Sys_Notifications",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        NotificationName = c.String(nullable: false, maxLength: 96),
                        Data = c.String(),
                        Severity = c.Byte(nullable: false),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Subscriptions require UserId but allow a null TenantId. NotificationName,
            // EntityTypeName and EntityId are all optional. EntityId is a 96-character string, so
            // a numeric or Guid entity key has to be stored as text.
            CreateTable(
                "dbo.Sys_NotificationSubscriptions",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        NotificationName = c.String(maxLength: 96),
                        EntityTypeName = c.String(maxLength: 250),
                        EntityId = c.String(maxLength: 96),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Permission rows require a Name of up to 500 characters and a non-null IsGranted
            // flag, so each row records an explicit true or false. Master is a required int paired
            // with an optional 128-character MasterValue, and TenantId may be null.
            CreateTable(
                "dbo.Sys_Permissions",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        Name = c.String(nullable: false, maxLength: 500),
                        IsGranted = c.Boolean(nullable: false),
                        Master = c.Int(nullable: false),
                        MasterValue = c.String(maxLength: 128),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Role claims point at roles through a required int RoleId, the same type as the
            // Sys_Roles key. ClaimValue is unbounded, while ClaimType is capped at 256 characters.
            CreateTable(
                "dbo.Sys_RoleClaims",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        RoleId = c.Int(nullable: false),
                        ClaimType = c.String(maxLength: 256),
                        ClaimValue = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Role Name is required and limited to 32 characters, and DisplayName to 64. RoleType
            // and AccountType are required ints, and the table carries the full set of
            // modification, soft-delete and creation stamps.
            CreateTable(
                "dbo.Sys_Roles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TenantId = c.Int(),
                        Name = c.String(nullable: false, maxLength: 32),
                        DisplayName = c.String(nullable: false, maxLength: 64),
                        IsStatic = c.Boolean(nullable: false),
                        IsDefault = c.Boolean(nullable: false),
                        RoleType = c.Int(nullable: false),
                        AccountType = c.Int(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Settings carry a required Name of up to 256 characters, and TenantId and UserId are
            // both nullable. Value holds up to 2000 characters, and Type is a nullable int.
            CreateTable(
                "dbo.Sys_Settings",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserId = c.Long(),
                        Name = c.String(nullable: false, maxLength: 256),
                        Value = c.String(maxLength: 2000),
                        DisplayName = c.String(maxLength: 256),
                        Type = c.Int(),
                        Description = c.String(maxLength: 500),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Has only four columns and no audit stamps. IdType and Step are smallint, ranging
            // from -32768 to 32767, while LastId is a 32-bit int.
            CreateTable(
                "dbo.Sys_AppGuids",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        IdType = c.Short(nullable: false),
                        LastId = c.Int(nullable: false),
                        Step = c.Short(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Attachment rows require a TenantId and name their owner by TableName, ColumnName and
            // SourceKey strings of up to 50 characters each, with no foreign key declared. FileExt
            // allows 10 characters and FilePath 1000.
            CreateTable(
                "dbo.Sys_AttachFiles",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TenantId = c.Int(nullable: false),
                        AttachNo = c.String(maxLength: 32),
                        FileTitle = c.String(maxLength: 100),
                        FileName = c.String(maxLength: 100),
                        FilePath = c.String(maxLength: 1000),
                        FileExt = c.String(maxLength: 10),
                        TableName = c.String(maxLength: 50),
                        ColumnName = c.String(maxLength: 50),
                        SourceKey = c.String(maxLength: 50),
                        Description = c.String(maxLength: 500),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Functions have an identity key but are also numbered by a required 50-character
            // FunctionNo. ParentNo has the same width, so any FunctionNo fits as a parent
            // reference, though no index or foreign key links the two here. Sort, Depth,
            // FunctionType and NeedAuth are all required.
            CreateTable(
                "dbo.Sys_Functions",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        FunctionNo = c.String(nullable: false, maxLength: 50),
                        ParentNo = c.String(maxLength: 50),
                        FunctionName = c.String(maxLength: 50),
                        PermissionName = c.String(maxLength: 500),
                        FunctionType = c.Int(nullable: false),
                        Controller = c.String(maxLength: 50),
                        Action = c.String(maxLength: 50),
                        Url = c.String(maxLength: 200),
                        Icon = c.String(maxLength: 50),
                        Class = c.String(maxLength: 100),
                        Script = c.String(maxLength: 100),
                        Sort = c.Int(nullable: false),
                        Depth = c.Int(nullable: false),
                        NeedAuth = c.Boolean(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Help entries use the same 50-character FunctionNo width as Sys_Functions.
            // HelpContent is unbounded, and Sequence is a required int.
            CreateTable(
                "dbo.Sys_SysHelps",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Classification = c.String(maxLength: 50),
                        FunctionNo = c.String(maxLength: 50),
                        HelpTitle = c.String(maxLength: 100),
                        HelpKeyWords = c.String(maxLength: 100),
                        HelpContent = c.String(),
                        Sequence = c.Int(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Dictionary rows pair a 50-character CodeValue with a 100-character DisplayValue.
            // They name the owning table and column in two 50-character strings, and StateNo is up
            // to 32 characters.
            CreateTable(
                "dbo.Sys_States",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        StateNo = c.String(maxLength: 32),
                        StateName = c.String(maxLength: 50),
                        TableName = c.String(maxLength: 50),
                        ColumnName = c.String(maxLength: 50),
                        CodeValue = c.String(maxLength: 50),
                        DisplayValue = c.String(maxLength: 100),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // The smallest table: a 100-character Name, unbounded Content and creation stamps
            // only.
            CreateTable(
                "dbo.Bs_TempInfos",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(maxLength: 100),
                        Content = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Same columns as Sys_Notifications plus a nullable TenantId; the Guid key again has
            // no database generation declared.
            CreateTable(
                "dbo.Sys_NotificationTenants",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        TenantId = c.Int(),
                        NotificationName = c.String(nullable: false, maxLength: 96),
                        Data = c.String(),
                        Severity = c.Byte(nullable: false),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Tenants require a TenancyName of up to 64 characters, the same width as
            // Sys_UserLoginAttempts.TenancyName, and a Name of up to 128. ConnectionString is
            // optional and capped at 1024 characters.
            CreateTable(
                "dbo.Sys_Tenants",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        TenancyName = c.String(nullable: false, maxLength: 64),
                        Name = c.String(nullable: false, maxLength: 128),
                        ConnectionString = c.String(maxLength: 1024),
                        IsActive = c.Boolean(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Role groups take a caller-supplied 128-character string key, the width used by the
            // RoleGroupNo columns of Train_CampRoleGroups and Train_BehaviorTags.
            CreateTable(
                "dbo.Bs_TrainingRoleGroups",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        GroupName = c.String(maxLength: 50),
                        Description = c.String(maxLength: 500),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Training roles also use a caller-supplied 128-character string key, matching the
            // RoleNo width in Train_CampGroupLogs, and add a required Sort.
            CreateTable(
                "dbo.Bs_TrainingRoles",
                c => new
                    {
                        Id = c.String(nullable: false, maxLength: 128),
                        RoleName = c.String(maxLength: 50),
                        Description = c.String(maxLength: 500),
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

            // UserName and EmailAddress use the same 32 and 256 widths as Sys_Users, so values
            // copied from a user row fit. UserId is required and TenantId is optional.
            CreateTable(
                "dbo.Sys_UserAccounts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        UserName = c.String(maxLength: 32),
                        EmailAddress = c.String(maxLength: 256),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Same shape as Sys_RoleClaims, but tied to a user through a required long UserId, the
            // type of the Sys_Users key.
            CreateTable(
                "dbo.Sys_UserClaims",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        ClaimType = c.String(maxLength: 256),
                        ClaimValue = c.String(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Login attempts keep only CreationTime, with no CreatorUserId. UserId and TenantId
            // are nullable, so an attempt can be stored when neither is known, while Result is a
            // required int.
            CreateTable(
                "dbo.Sys_UserLoginAttempts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        TenancyName = c.String(maxLength: 64),
                        UserId = c.Long(),
                        UserNameOrEmailAddress = c.String(maxLength: 256),
                        ClientIpAddress = c.String(maxLength: 64),
                        BrowserInfo = c.String(maxLength: 512),
                        Result = c.Int(nullable: false),
                        CreationTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // External logins require both LoginProvider (128 characters) and ProviderKey (256
            // characters) and carry no audit stamps.
            CreateTable(
                "dbo.Sys_UserLogins",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        LoginProvider = c.String(nullable: false, maxLength: 128),
                        ProviderKey = c.String(nullable: false, maxLength: 256),
                    })
                .PrimaryKey(t => t.Id);

            // TenantNotificationId is a required Guid, the key type of Sys_NotificationTenants.
            // State is a required int, and there is no CreatorUserId.
            CreateTable(
                "dbo.Sys_NotificationUsers",
                c => new
                    {
                        Id = c.Guid(nullable: false),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        TenantNotificationId = c.Guid(nullable: false),
                        State = c.Int(nullable: false),
                        CreationTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);

            // Joins users to roles with a required long UserId and int RoleId, matching the key
            // types of Sys_Users and Sys_Roles. Nothing declared here rejects a duplicate pair or
            // a missing user or role.
            CreateTable(
                "dbo.Sys_UserRoles",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserId = c.Long(nullable: false),
                        RoleId = c.Int(nullable: false),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Password is required and capped at 128 characters, enough for the base64 hash string
            // that PasswordHasher produces in User.Create. UserName is required up to 32
            // characters, and UserType and AccountType are required ints.
            CreateTable(
                "dbo.Sys_Users",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Int(),
                        UserName = c.String(nullable: false, maxLength: 32),
                        NormalizedUserName = c.String(maxLength: 32),
                        Name = c.String(maxLength: 32),
                        EmailAddress = c.String(maxLength: 256),
                        NormalizedEmailAddress = c.String(maxLength: 256),
                        PhoneNumber = c.String(maxLength: 32),
                        Password = c.String(nullable: false, maxLength: 128),
                        ImagePath = c.String(maxLength: 500),
                        UserType = c.Int(nullable: false),
                        AccountType = c.Int(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        IsEmailConfirmed = c.Boolean(nullable: false),
                        LastModificationTime = c.DateTime(),
                        LastModifierUserId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        DeleterUserId = c.Long(),
                        DeletionTime = c.DateTime(),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id);

            // Behavior tags get indexes on CampNo and CreatorUserId but, unlike Train_CampGroups,
            // no foreign key. ColorCode allows 20 characters.
            CreateTable(
                "dbo.Train_BehaviorTags",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Sort = c.Int(nullable: false),
                        ColorCode = c.String(maxLength: 20),
                        Name = c.String(maxLength: 50),
                        RoleGroupNo = c.String(maxLength: 128),
                        CampNo = c.String(maxLength: 128),
                        CreationTime = c.DateTime(nullable: false),
                        CreatorUserId = c.Long(),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => t.CampNo)
                .Index(t => t.CreatorUserId);
        }

        /// <summary>
        /// TableColumns.BuildColumns 返回的列集合
        /// </summary>
        internal sealed class ColumnSet<T1, T2, T3, T4, T5, T6>
        {
            public ColumnSet(T1 id, T2 item1, T3 item2, T4 item3, T5 creationTime, T6 creatorUserId)
            {
            }
        }
    }
}
