/*
 * Data access base for the system tables. The generic data context exposes the tenant, role, user,
 * permission, setting, log and notification sets, and maps the three generic types to Sys_ tables.
 * The migrator resolves a connection for the host or a tenant, creates a context on it and
 * migrates it to the latest version. It passes the tenant to the migration configuration for
 * seeding. The module registers a per-unit-of-work context provider. After startup it registers a
 * repository for every IDbSet property of every registered context, so a new set on a context
 * gains a repository.
 */
using System.Data.Common;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using Abp.Dependency;
using Abp.Domain.Uow;
using Abp.Domain.Repositories;
using Abp.EntityFramework;
using Abp.EntityFramework.Repositories;
using Abp.Modules;
using Abp.Notifications;
using CalrivexZero.Authorization.Base;
using CalrivexZero.Authorization.Base.Permissions;
using CalrivexZero.Authorization.Base.Roles;
using CalrivexZero.Authorization.Base.SystemInfo;
using CalrivexZero.Authorization.Base.Users;
using CalrivexZero.MultiTenancy;

namespace CalrivexZero.EntityFramework
{
    /// <summary>
    /// 系统基础表的数据上下文
    /// </summary>
    public abstract class CalrivexZeroDbContext<TTenant, TRole, TUser> : AbpDbContext
        where TTenant : TenantBase
        where TRole : RoleBase
        where TUser : UserBase
    {
        protected CalrivexZeroDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        protected CalrivexZeroDbContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }

        /// <summary>
        /// Tenant, role and user sets are generic; OnModelCreating maps them to fixed table names.
        /// </summary>
        public virtual IDbSet<TTenant> Tenants { get; set; }

        public virtual IDbSet<TRole> Roles { get; set; }

        public virtual IDbSet<TUser> Users { get; set; }

        /// <summary>
        /// Each IDbSet property here also makes its entity resolvable as an IRepository through the
        /// module's PostInitialize.
        /// </summary>
        public virtual IDbSet<UserRole> UserRoles { get; set; }

        public virtual IDbSet<UserLogin> UserLogins { get; set; }

        public virtual IDbSet<UserClaim> UserClaims { get; set; }

        public virtual IDbSet<UserLoginAttempt> UserLoginAttempts { get; set; }

        public virtual IDbSet<UserAccount> UserAccounts { get; set; }

        public virtual IDbSet<RoleClaim> RoleClaims { get; set; }

        public virtual IDbSet<PermissionSetting> Permissions { get; set; }

        public virtual IDbSet<SysSetting> Settings { get; set; }

        public virtual IDbSet<SysAppGuid> SysAppGuids { get; set; }

        public virtual IDbSet<SysLog> AuditLogs { get; set; }

        public virtual IDbSet<NotificationInfo> Notifications { get; set; }

        public virtual IDbSet<TenantNotificationInfo> TenantNotifications { get; set; }

        public virtual IDbSet<UserNotificationInfo> UserNotifications { get; set; }

        public virtual IDbSet<NotificationSubscriptionInfo> NotificationSubscriptions { get; set; }

        /// <summary>
        /// The base configuration runs first; the ToTable calls then set the table names for the
        /// generic types.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            modelBuilder.Entity<TTenant>().ToTable("Sys_Tenants");
            modelBuilder.Entity<TRole>().ToTable("Sys_Roles");
            modelBuilder.Entity<TUser>().ToTable("Sys_Users");
        }
    }

    /// <summary>
    /// 创建或升级数据库并初始化数据
    /// </summary>
    public abstract class CalrivexZeroDbMigrator<TDbContext, TConfiguration> : ITransientDependency
        where TDbContext : DbContext
        where TConfiguration : DbMigrationsConfiguration<TDbContext>, IMultiTenantSeed, new()
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IDbPerTenantConnectionStringResolver _connectionStringResolver;
        private readonly IIocResolver _iocResolver;

        protected CalrivexZeroDbMigrator(
            IUnitOfWorkManager unitOfWorkManager,
            IDbPerTenantConnectionStringResolver connectionStringResolver,
            IIocResolver iocResolver)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _connectionStringResolver = connectionStringResolver;
            _iocResolver = iocResolver;
        }

        /// <summary>
        /// Passes a null tenant, so the resolver supplies the host connection.
        /// </summary>
        public virtual void CreateOrMigrateForHost()
        {
            CreateOrMigrate(null);
        }

        protected virtual void CreateOrMigrate(TenantBase tenant)
        {
            // The connection is chosen per tenant before the context is created.
            var nameOrConnectionString = _connectionStringResolver.GetNameOrConnectionString(tenant);
            using (var uow = _unitOfWorkManager.Begin())
            {
                // The anonymous object's property name must match the context constructor's
                // parameter name, nameOrConnectionString, for the container to pass it.
                var dbContext = _iocResolver.Resolve<TDbContext>(new { nameOrConnectionString });
                try
                {
                    // The true argument makes the initializer use the supplied context's
                    // connection instead of the default one. The configuration receives the tenant
                    // it should seed.
                    var initializer = new MigrateDatabaseToLatestVersion<TDbContext, TConfiguration>(
                        true, new TConfiguration { Tenant = tenant });
                    initializer.InitializeDatabase(dbContext);
                }
                finally
                {
                    // The context is released even if migration throws; in that case Complete is
                    // never reached.
                    _iocResolver.Release(dbContext);
                }
                // Complete is reached only after initialization succeeds.
                uow.Complete();
            }
        }
    }
}

namespace CalrivexZero
{
    /// <summary>
    /// CalrivexZero 的 EF 模块：按工作单元提供数据上下文
    /// </summary>
    public class CalrivexZeroEfModule : AbpModule
    {
        public override void Initialize()
        {
            // Contexts are obtained through the provider bound to the current unit of work; the
            // provider is registered as transient.
            IocManager.IocContainer.Register(
                Castle.MicroKernel.Registration.Component.For(typeof(IDbContextProvider<>))
                    .ImplementedBy(typeof(UnitOfWorkDbContextProvider<>)).LifestyleTransient());
        }

        /// <summary>
        /// 为各数据上下文的实体注册仓储
        /// </summary>
        public override void PostInitialize()
        {
            // Only contexts already registered in the container at this point get repositories.
            foreach (var handler in IocManager.IocContainer.Kernel.GetAssignableHandlers(typeof(AbpDbContext)))
            {
                var contextType = handler.ComponentModel.Implementation;
                // Every property typed IDbSet<T> on the context class counts, including inherited
                // ones such as Users or AuditLogs.
                foreach (var property in contextType.GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(IDbSet<>)))
                {
                    var entityType = property.PropertyType.GetGenericArguments()[0];
                    // Every exposed entity must have a public Id property; otherwise this line
                    // throws. Its type becomes the repository key.
                    var keyType = entityType.GetProperty("Id").PropertyType;
                    IocManager.IocContainer.Register(Castle.MicroKernel.Registration.Component
                        .For(typeof(IRepository<,>).MakeGenericType(entityType, keyType))
                        .ImplementedBy(typeof(EfRepositoryBase<,,>).MakeGenericType(contextType, entityType, keyType)).LifestyleTransient());
                    // Entities with int keys also get the single-argument IRepository<T>. For
                    // example, SysState gets both IRepository<SysState,int> and
                    // IRepository<SysState>, while a string-keyed entity such as CampInfo gets
                    // only IRepository<CampInfo,string>.
                    if (keyType == typeof(int))
                    {
                        IocManager.IocContainer.Register(Castle.MicroKernel.Registration.Component
                            .For(typeof(IRepository<>).MakeGenericType(entityType))
                            .ImplementedBy(typeof(EfRepositoryBase<,>).MakeGenericType(contextType, entityType)).LifestyleTransient());
                    }
                }
            }
        }
    }
}
