/*
 * Runs the migrator twice against a freshly deleted test database and checks the schema, the
 * seeded data and the second run's handling of existing rows. MigratedDatabase does this work in
 * its constructor. Between the two runs it records the setting and state counts and edits one
 * setting and one id counter, so the tests can tell whether the second run added or overwrote
 * rows. Site derives from MigratedDatabase, so the shared fixture migrates once before the web
 * site starts. Parallel runs are off for the whole assembly because every test uses the same
 * database file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Abp;
using CalrivexZero.Authorization.Base.Permissions;
using GartaRix.BaseInfo;
using GartaRix.EF;
using GartaRix.Migrations;
using GartaRix.Migrator;
using GartaRix.SeedData;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GartaRix.Tests
{
    /// <summary>
    /// 在新的临时数据库上运行两次迁移程序
    /// </summary>
    public class MigratedDatabase
    {
        /// <summary>
        /// Migrate, record counts, change two values, then migrate again; the test assertions rely
        /// on this order.
        /// </summary>
        public MigratedDatabase()
        {
            // Removing the file makes the first run build the database from nothing.
            File.Delete(DatabaseFile);
            // Program.Main returns an exit code, and 0 is expected from both runs.
            FirstRun = Program.Main(new string[0]);
            using (var context = new GartaRixDbContext())
            {
                SettingsAfterFirstRun = context.Settings.Count();
                StatesAfterFirstRun = context.SysStates.Count();
                // These two edits are the markers Seed_creates_the_defaults_once checks after the
                // second run; if seeding reset them, the edited values would be gone.
                context.Settings.Single(s => s.Name == "SYSTEMNAME").Value = "改过的名称";
                context.SysAppGuids.Single(g => g.IdType == 1).LastId = 100500;
                context.SaveChanges();
            }
            SecondRun = Program.Main(new string[0]);
        }

        /// <summary>
        /// The test database sits beside the test binaries, and Site rewrites the copied Web.config
        /// to use this same file.
        /// </summary>
        public static string DatabaseFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GartaRix.Tests.db");

        /// <summary>
        /// Two directories above the output directory; used to reach the web project and source
        /// files.
        /// </summary>
        public static string SourceCode => Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));

        public int FirstRun { get; }

        public int SecondRun { get; }

        public int SettingsAfterFirstRun { get; }

        public int StatesAfterFirstRun { get; }
    }

    [Collection("Site")]
    public class MigratorTests
    {
        private readonly MigratedDatabase _database;

        /// <summary>
        /// xUnit injects the collection fixture, which is a Site; only its MigratedDatabase part is
        /// kept.
        /// </summary>
        public MigratorTests(Site database)
        {
            _database = database;
        }

        [Fact]
        public void Module_starts_and_hands_out_the_migrator()
        {
            // Starts the migrator module on its own and expects the container to resolve both the
            // migrator and a context for the Default connection string.
            using (var bootstrapper = AbpBootstrapper.Create<GartaRixMigratorModule>())
            {
                bootstrapper.Initialize();
                Assert.NotNull(bootstrapper.IocManager.Resolve<CalrivexDbMigrator>());
                Assert.NotNull(bootstrapper.IocManager.Resolve<GartaRixDbContext>(new { nameOrConnectionString = "Default" }));
            }
        }

        [Fact]
        public void Migrations_create_the_schema_in_order()
        {
            Assert.Equal(0, _database.FirstRun);
            Assert.Equal(0, _database.SecondRun);
            using (var context = new GartaRixDbContext())
            {
                // Reads the history table directly; ordering by MigrationId puts the oldest id
                // first and the newest last, which the next two lines check.
                var ids = context.Database.SqlQuery<string>("SELECT MigrationId FROM __MigrationHistory ORDER BY MigrationId").ToList();
                Assert.Equal(12, ids.Count);
                Assert.Equal("202005290300228_InitCreate", ids.First());
                Assert.Equal("202204151153525_Update20220415003", ids.Last());
                // Expects no row to carry values in the columns and tables these migrations added.
                Assert.Equal(0, context.CampInfos.Count(c => c.AssessRoleNames != null || c.Address != null));
                Assert.Equal(0, context.GroupScoreInfos.Count(s => s.PhoneScore > 0 || s.AudienceScore > 0));
                Assert.Equal(0, context.CampHelpInfos.Count());
                Assert.Equal(0, context.GroupRoleInfos.Count(r => r.CustomRoles != null));
            }
        }

        [Fact]
        public void Seed_creates_the_defaults_once()
        {
            using (var context = new GartaRixDbContext())
            {
                // Expected seed: two host users without a tenant, one admin in the tenant, and the
                // System role linked to the system user.
                var tenant = context.Tenants.Single(t => t.TenancyName == "Iwb");
                Assert.Equal(new[] { "administrator", "systemHost" }, context.Users.Where(u => u.TenantId == null).Select(u => u.UserName).OrderBy(n => n).ToArray());
                Assert.Equal(1, context.Users.Count(u => u.TenantId == tenant.Id && u.UserName == "admin"));
                var roles = context.Roles.Where(r => r.TenantId == tenant.Id && (r.Name == "Admin" || r.Name == "System")).ToList();
                Assert.Equal(new[] { "Admin", "System" }, roles.Select(r => r.Name).OrderBy(n => n).ToArray());
                var system = context.Users.Single(u => u.UserName == "system");
                var roleSys = roles.Single(r => r.Name == "System");
                Assert.True(context.UserRoles.Any(r => r.UserId == system.Id && r.RoleId == roleSys.Id));

                var functions = context.SysFunctions.ToList();
                Assert.Contains(functions, f => f.PermissionName == "Pages.SystemMg.UserMg.Create" && f.FunctionType == 3);
                var admin = context.Users.Single(u => u.UserName == "admin").Id + "";
                // Admin's direct user-level grants must number at least one per function record;
                // >= allows extra permission rows.
                Assert.True(context.Permissions.Count(p => p.Master == (int)PermissionMaster.User && p.MasterValue == admin && p.IsGranted) >= functions.Count);

                Assert.Equal("111222", context.Settings.Single(s => s.Name == "SYSTEMUSERPASSWORD").Value);
                // An unchanged count shows the second run added no settings, and the kept edits on
                // the next two lines show it did not overwrite existing ones.
                Assert.Equal(_database.SettingsAfterFirstRun, context.Settings.Count());
                Assert.Equal("改过的名称", context.Settings.Single(s => s.Name == "SYSTEMNAME").Value);
                Assert.Equal(100500, context.SysAppGuids.Single(g => g.IdType == 1).LastId);
                // No setting name appears twice.
                Assert.Equal(context.Settings.Count(), context.Settings.Select(s => s.Name).Distinct().Count());
                Assert.Equal(_database.StatesAfterFirstRun, context.SysStates.Count());
                Assert.Equal("运行中", context.SysStates.Single(s => s.TableName == "Camp" && s.ColumnName == "State" && s.CodeValue == "3").DisplayValue);
                Assert.Equal(new[] { "UserSendMsg", "UserWelcomeMsg" }, context.Notifications.Select(n => n.NotificationName).OrderBy(n => n).ToArray());
                Assert.Equal(new short[] { 0, 1, 2 }, context.SysAppGuids.Select(g => g.IdType).OrderBy(t => t).ToArray());
            }
            // Also reads source files and expects the permission-name constant and its zh-Hans
            // text entry for the user management page.
            var permissionNames = File.ReadAllText(Path.Combine(MigratedDatabase.SourceCode, "GartaRix.Core", "Authorization", "PermissionNames.cs"));
            Assert.Contains("public const string PagesSystemMgUserMgCreate = \"Pages.SystemMg.UserMg.Create\";", permissionNames);
            var language = File.ReadAllText(Path.Combine(MigratedDatabase.SourceCode, "GartaRix.Web", "Localization", "SourceFiles", "Calrivex-zh-Hans.xml"));
            Assert.Contains("<text name=\"PagesSystemMgUserMg\" value=\"用户信息管理\" />", language);
        }

        [Fact]
        public void CreateFunctions_refuses_an_unknown_parent()
        {
            using (var context = new GartaRixDbContext())
            {
                var creator = new DefaultFunctionsCreator(context);
                // CreateFunctions is private, so it is called through reflection, which wraps its
                // exceptions in TargetInvocationException.
                var create = typeof(DefaultFunctionsCreator).GetMethod("CreateFunctions", BindingFlags.NonPublic | BindingFlags.Instance);
                // The third argument is a parent number that no function has; the message must
                // name it and no row may be saved.
                var error = Assert.Throws<TargetInvocationException>(() => create.Invoke(creator,
                    new object[] { "Orphan", "孤立菜单", "NoSuchParent", 2, "", "", "", "", 1, "", "", true, "", null }));
                Assert.Contains("ParentNo:NoSuchParent", error.InnerException.Message);
                Assert.False(context.SysFunctions.Any(f => f.FunctionNo == "Orphan"));
            }
        }

        [Fact]
        public void CreateState_skips_an_existing_value()
        {
            using (var context = new GartaRixDbContext())
            {
                // Picks the CreateState overload with exactly these five parameter types.
                var create = typeof(DefaultStatesCreator).GetMethod("CreateState", BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new[] { typeof(string), typeof(string), typeof(string), typeof(int), typeof(string) }, null);
                // Value 3 of Camp.State already exists from seeding, so a call with another
                // display text must neither replace it nor add a second row.
                create.Invoke(new DefaultStatesCreator(context), new object[] { "培训营状态", "Camp", "State", 3, "另一个名字" });
                Assert.Equal(new[] { "运行中" }, context.SysStates.Where(s => s.TableName == "Camp" && s.ColumnName == "State" && s.CodeValue == "3").Select(s => s.DisplayValue).ToArray());
            }
        }

        [Fact]
        public void TruncateTable_refuses_a_name_outside_its_pattern()
        {
            using (var context = new GartaRixDbContext())
            {
                var count = context.SysStates.Count();
                // The argument appends a second statement after a semicolon; the states count and
                // the users table must both be unchanged afterward.
                context.TruncateTable("[dbo].[Sys_States]; DELETE FROM [dbo].[Sys_Users]");
                Assert.Equal(count, context.SysStates.Count());
                Assert.True(context.Users.Any());
            }
        }
    }
}
