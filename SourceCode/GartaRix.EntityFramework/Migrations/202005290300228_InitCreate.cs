/*
 * Tears down a database schema when EF6 rolls this migration back, and tells EF through
 * IMigrationMetadata which migration it is and what the model looks like after it. Down runs in
 * three ordered phases: every foreign key first, then every index, then every table. The order
 * matters because the database rejects dropping a table that a foreign key still references, and
 * Sys_Users is the principal for most tables here. The metadata members give EF a fixed Id and a
 * serialized model snapshot read from an embedded resource. Each call in Down only queues a
 * migration operation, and EF turns the queued list into SQL in call order.
 */
namespace GartaRix.Migrations
{
    using System.Collections.Generic;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    public sealed partial class InitCreate : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Looks up resources under this type's full name, so the class and its embedded resource
        /// file must keep matching names. Target reads through this manager, and GetString throws
        /// when no matching resource set can be found.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitCreate));
        
        /// <summary>
        /// EF matches this string against its migration history to decide whether the migration has
        /// been applied, and orders migrations by it. Changing it makes a database that already ran
        /// this migration look as if it never had.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "202005290300228_InitCreate"; }
        }
        
        /// <summary>
        /// Returning null means this class supplies no source model snapshot.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        /// <summary>
        /// Returns the serialized model as it stands after this migration, stored under the key
        /// "Target". EF compares the current model against it when checking for pending changes and
        /// when scaffolding the next migration, so editing the resource changes what EF believes
        /// the schema is.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        /// <summary>
        /// Drops every key, index and table listed in three phases and moves no data, so every row
        /// in these tables is lost on rollback. Within the first phase the order of the key drops
        /// does not matter. What matters is that all of them run before the first DropTable,
        /// because no table can then be blocked by a constraint from another table.
        /// </summary>
        public override void Down()
        {
            // The arguments are dependent table, dependent column and principal table, and EF
            // derives the constraint name from them. Here that name is
            // FK_dbo.Bs_TrainingRoles_dbo.Sys_Users_LastModifierUserId. If the constraint in the
            // database has a different name, the generated drop statement fails and the rollback
            // stops.
            DropForeignKey("dbo.Bs_TrainingRoles", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Bs_TrainingRoles", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Bs_TrainingRoles", "CreatorUserId", "dbo.Sys_Users");
            // Most tables link three audit columns, CreatorUserId, LastModifierUserId and
            // DeleterUserId, to Sys_Users, and each link is a separate constraint. Bs_TempInfos
            // has only the CreatorUserId link.
            DropForeignKey("dbo.Sys_Tenants", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Tenants", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Tenants", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Bs_TempInfos", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_States", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_States", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_States", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_SysHelps", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_SysHelps", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_SysHelps", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Functions", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Functions", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Functions", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_AttachFiles", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_AttachFiles", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_AttachFiles", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Roles", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Roles", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Roles", "CreatorUserId", "dbo.Sys_Users");
            // Sys_RoleClaims depends on Sys_Roles, not Sys_Users. Once this key is gone, the two
            // tables can be dropped in either order.
            DropForeignKey("dbo.Sys_RoleClaims", "RoleId", "dbo.Sys_Roles");
            DropForeignKey("dbo.Train_CampGroupScores", "CreatorUserId", "dbo.Sys_Users");
            // GroupNo ties the score and log tables to Train_CampGroups. These are links between
            // training tables, not audit links, and they must be removed before Train_CampGroups
            // is dropped.
            DropForeignKey("dbo.Train_CampGroupScores", "GroupNo", "dbo.Train_CampGroups");
            DropForeignKey("dbo.Train_CampGroupLogs", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampGroupLogs", "GroupNo", "dbo.Train_CampGroups");
            DropForeignKey("dbo.Train_CampSceneMaps", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampSceneMaps", "CampNo", "dbo.Train_Camps");
            // Train_CampRoleGroups references both Bs_TrainingRoleGroups, through RoleGroupNo, and
            // Train_Camps, through CampNo. Both keys are removed here so that neither principal
            // table is blocked later.
            DropForeignKey("dbo.Train_CampRoleGroups", "RoleGroupNo", "dbo.Bs_TrainingRoleGroups");
            DropForeignKey("dbo.Bs_TrainingRoleGroups", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Bs_TrainingRoleGroups", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Bs_TrainingRoleGroups", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampRoleGroups", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampRoleGroups", "CampNo", "dbo.Train_Camps");
            DropForeignKey("dbo.Train_CampGroups", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampGroups", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_CampGroups", "CreatorUserId", "dbo.Sys_Users");
            // Train_Camps is the principal for four tables through CampNo: CampGroups,
            // CampRoleGroups, CampSceneMaps and BehaviorTags. All four CampNo keys are dropped in
            // this phase.
            DropForeignKey("dbo.Train_CampGroups", "CampNo", "dbo.Train_Camps");
            DropForeignKey("dbo.Train_BehaviorTags", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_BehaviorTags", "CampNo", "dbo.Train_Camps");
            DropForeignKey("dbo.Train_Camps", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_Camps", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Train_Camps", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Settings", "UserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_UserRoles", "UserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_UserLogins", "UserId", "dbo.Sys_Users");
            // Sys_Users references itself through its own three audit columns. These keys are
            // dropped along with the rest so that no constraint of any kind remains when the
            // tables go.
            DropForeignKey("dbo.Sys_Users", "LastModifierUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Users", "DeleterUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_Users", "CreatorUserId", "dbo.Sys_Users");
            DropForeignKey("dbo.Sys_UserClaims", "UserId", "dbo.Sys_Users");
            // DropIndex with a column array derives the index name as IX_ followed by the columns
            // joined with underscores, so this call targets IX_UserId_State_CreationTime. The
            // array's column order must match the order the index was built in, or the derived
            // name points at an index that does not exist.
            DropIndex("dbo.Sys_NotificationUsers", new[] { "UserId", "State", "CreationTime" });
            DropIndex("dbo.Sys_NotificationUsers", new[] { "TenantId" });
            // Three-column index named IX_TenancyName_UserNameOrEmailAddress_Result. The separate
            // UserId, TenantId pair below is a different index, IX_UserId_TenantId.
            DropIndex("dbo.Sys_UserLoginAttempts", new[] { "TenancyName", "UserNameOrEmailAddress", "Result" });
            DropIndex("dbo.Sys_UserLoginAttempts", new[] { "UserId", "TenantId" });
            DropIndex("dbo.Sys_UserLoginAttempts", new[] { "TenantId" });
            DropIndex("dbo.Sys_UserAccounts", new[] { "IsDeleted" });
            DropIndex("dbo.Bs_TrainingRoles", new[] { "CreatorUserId" });
            DropIndex("dbo.Bs_TrainingRoles", new[] { "LastModifierUserId" });
            DropIndex("dbo.Bs_TrainingRoles", new[] { "DeleterUserId" });
            DropIndex("dbo.Bs_TrainingRoles", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_Tenants", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_Tenants", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_Tenants", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_Tenants", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_NotificationTenants", new[] { "TenantId" });
            DropIndex("dbo.Bs_TempInfos", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_States", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_States", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_States", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_States", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_AuditLogs", new[] { "UserId" });
            DropIndex("dbo.Sys_AuditLogs", new[] { "TenantId" });
            DropIndex("dbo.Sys_SysHelps", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_SysHelps", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_SysHelps", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_SysHelps", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_Functions", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_Functions", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_Functions", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_Functions", new[] { "IsDeleted" });
            // Sys_Functions has single-column indexes on PermissionName and FunctionNo in addition
            // to the audit and IsDeleted indexes, and each is dropped on its own.
            DropIndex("dbo.Sys_Functions", new[] { "PermissionName" });
            DropIndex("dbo.Sys_Functions", new[] { "FunctionNo" });
            DropIndex("dbo.Sys_AttachFiles", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_AttachFiles", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_AttachFiles", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_AttachFiles", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_AttachFiles", new[] { "TenantId" });
            DropIndex("dbo.Sys_AppGuids", new[] { "IdType" });
            DropIndex("dbo.Sys_RoleClaims", new[] { "RoleId" });
            DropIndex("dbo.Sys_RoleClaims", new[] { "TenantId" });
            DropIndex("dbo.Sys_Roles", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_Roles", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_Roles", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_Roles", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_Roles", new[] { "AccountType" });
            DropIndex("dbo.Sys_Roles", new[] { "RoleType" });
            DropIndex("dbo.Sys_Roles", new[] { "Name" });
            DropIndex("dbo.Sys_Roles", new[] { "TenantId" });
            // Four-column index, named IX_NotificationName_EntityTypeName_EntityId_UserId by the
            // same naming rule.
            DropIndex("dbo.Sys_NotificationSubscriptions", new[] { "NotificationName", "EntityTypeName", "EntityId", "UserId" });
            DropIndex("dbo.Sys_NotificationSubscriptions", new[] { "TenantId" });
            DropIndex("dbo.Train_CampGroupScores", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_CampGroupScores", new[] { "GroupNo" });
            DropIndex("dbo.Train_CampGroupLogs", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_CampGroupLogs", new[] { "GroupNo" });
            DropIndex("dbo.Sys_Permissions", new[] { "TenantId" });
            DropIndex("dbo.Train_CampSceneMaps", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_CampSceneMaps", new[] { "CampNo" });
            DropIndex("dbo.Bs_TrainingRoleGroups", new[] { "CreatorUserId" });
            DropIndex("dbo.Bs_TrainingRoleGroups", new[] { "LastModifierUserId" });
            DropIndex("dbo.Bs_TrainingRoleGroups", new[] { "DeleterUserId" });
            DropIndex("dbo.Bs_TrainingRoleGroups", new[] { "IsDeleted" });
            DropIndex("dbo.Train_CampRoleGroups", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_CampRoleGroups", new[] { "CampNo" });
            DropIndex("dbo.Train_CampRoleGroups", new[] { "RoleGroupNo" });
            DropIndex("dbo.Train_CampGroups", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_CampGroups", new[] { "LastModifierUserId" });
            DropIndex("dbo.Train_CampGroups", new[] { "DeleterUserId" });
            DropIndex("dbo.Train_CampGroups", new[] { "IsDeleted" });
            DropIndex("dbo.Train_CampGroups", new[] { "CampNo" });
            // Composite index IX_TenantId_Name_UserId on Sys_Settings. Its UserId foreign key was
            // dropped in the first phase, separately from this index.
            DropIndex("dbo.Sys_Settings", new[] { "TenantId", "Name", "UserId" });
            DropIndex("dbo.Sys_UserRoles", new[] { "UserId" });
            DropIndex("dbo.Sys_UserRoles", new[] { "TenantId" });
            DropIndex("dbo.Sys_UserLogins", new[] { "UserId" });
            DropIndex("dbo.Sys_UserLogins", new[] { "TenantId" });
            DropIndex("dbo.Sys_UserClaims", new[] { "UserId" });
            DropIndex("dbo.Sys_UserClaims", new[] { "TenantId" });
            // Sys_Users has ten single-column indexes, each dropped by its own call, because an
            // index is addressed only by its derived name.
            DropIndex("dbo.Sys_Users", new[] { "CreatorUserId" });
            DropIndex("dbo.Sys_Users", new[] { "LastModifierUserId" });
            DropIndex("dbo.Sys_Users", new[] { "DeleterUserId" });
            DropIndex("dbo.Sys_Users", new[] { "IsDeleted" });
            DropIndex("dbo.Sys_Users", new[] { "PhoneNumber" });
            DropIndex("dbo.Sys_Users", new[] { "EmailAddress" });
            DropIndex("dbo.Sys_Users", new[] { "TenantId" });
            DropIndex("dbo.Sys_Users", new[] { "AccountType" });
            DropIndex("dbo.Sys_Users", new[] { "UserType" });
            DropIndex("dbo.Sys_Users", new[] { "UserName" });
            DropIndex("dbo.Train_Camps", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_Camps", new[] { "LastModifierUserId" });
            DropIndex("dbo.Train_Camps", new[] { "DeleterUserId" });
            DropIndex("dbo.Train_Camps", new[] { "IsDeleted" });
            DropIndex("dbo.Train_BehaviorTags", new[] { "CreatorUserId" });
            DropIndex("dbo.Train_BehaviorTags", new[] { "CampNo" });
            // removedAnnotations records the annotations the table carried so that the operation
            // describes the whole change. Each key names an entity and a filter kind:
            // MayHaveTenant, MustHaveTenant or SoftDelete. The value is the filter definition's
            // type name given as a string.
            DropTable("dbo.Sys_NotificationUsers",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserNotificationInfo_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_UserLoginAttempts",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserLoginAttempt_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_UserAccounts",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserAccount_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Bs_TrainingRoles",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_TrainingRoleInfo_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_Tenants",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_Tenant_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_NotificationTenants",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_TenantNotificationInfo_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // Bs_TempInfos carried no annotations, so it is dropped with the plain overload; the
            // same holds for Sys_AppGuids, Sys_Notifications and the Train_ tables dropped without
            // a dictionary.
            DropTable("dbo.Bs_TempInfos");
            DropTable("dbo.Sys_States",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysState_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // The Sys_AuditLogs table carries an entity named SysLog with a MustHaveTenant filter.
            // The key is built from the entity name, not the table name.
            DropTable("dbo.Sys_AuditLogs",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysLog_MustHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_SysHelps",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysHelp_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_Functions",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysFunction_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // Two entries because this table carried two filters on one entity: one tenant filter
            // and one soft-delete filter.
            DropTable("dbo.Sys_AttachFiles",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysAttachFile_MustHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_SysAttachFile_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_AppGuids");
            DropTable("dbo.Sys_RoleClaims",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_RoleClaim_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // Sys_Roles is dropped after Sys_RoleClaims in this list. That order is not what makes
            // it work: the RoleId key was already removed in the first phase.
            DropTable("dbo.Sys_Roles",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_Role_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_Role_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_NotificationSubscriptions",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_NotificationSubscriptionInfo_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_Notifications");
            DropTable("dbo.Train_CampGroupScores");
            DropTable("dbo.Train_CampGroupLogs");
            // Four entity names share the one Sys_Permissions table, each with its own tenant
            // filter, so all four annotations are listed with the single drop.
            DropTable("dbo.Sys_Permissions",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_DataPermission_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_PermissionSetting_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_RolePermissionSetting_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_UserPermissionSetting_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Train_CampSceneMaps");
            DropTable("dbo.Bs_TrainingRoleGroups",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_TrainingRoleGroupInfo_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // Train_CampRoleGroups goes after Bs_TrainingRoleGroups. This succeeds only because
            // its RoleGroupNo and CampNo keys were removed at the top of the method.
            DropTable("dbo.Train_CampRoleGroups");
            // Train_CampGroups is dropped after its score and log tables. Those tables' GroupNo
            // keys were already gone, so the order among these three is not what prevents a
            // constraint error.
            DropTable("dbo.Train_CampGroups",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_CampGroupInfo_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_Settings",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_SysSetting_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_UserRoles",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserRole_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_UserLogins",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserLogin_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Sys_UserClaims",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_UserClaim_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            // Sys_Users is the principal for nearly every key in the first phase. It can be
            // dropped here only because all of those keys, including its self-references, were
            // removed before any table drop began.
            DropTable("dbo.Sys_Users",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_User_MayHaveTenant", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                    { "DynamicFilter_User_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Train_Camps",
                removedAnnotations: new Dictionary<string, object>
                {
                    { "DynamicFilter_CampInfo_SoftDelete", "EntityFramework.DynamicFilters.DynamicFilterDefinition" },
                });
            DropTable("dbo.Train_BehaviorTags");
            // The last five drops target the wechat01_012345 schema, not dbo. No keys, indexes or
            // annotations are removed for these tables in this method. DropTable removes only the
            // tables, so the schema itself stays in the database.
            DropTable("wechat01_012345.SysTenants");
            DropTable("wechat01_012345.SysTasks");
            DropTable("wechat01_012345.SysLogs");
            DropTable("wechat01_012345.SysConfigs");
            DropTable("wechat01_012345.SysConfigGroups");
        }
    }
}
