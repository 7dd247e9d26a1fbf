/*
 * Defines the tenant base entity and picks each tenant's database connection. The resolver returns
 * a tenant's own ConnectionString when it is set and otherwise falls back to the startup default,
 * so tenants without one share the default database.
 */
using System.ComponentModel.DataAnnotations;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Domain.Entities.Auditing;

namespace CalrivexZero.MultiTenancy
{
    /// <summary>
    /// 租户基类
    /// </summary>
    public abstract class TenantBase : FullAuditedEntity<int>
    {
        [Required, StringLength(64)]
        public virtual string TenancyName { get; set; }

        [Required, StringLength(128)]
        public virtual string Name { get; set; }

        [StringLength(1024)]
        public virtual string ConnectionString { get; set; }

        public virtual bool IsActive { get; set; }
    }

    /// <summary>
    /// 按租户初始化数据
    /// </summary>
    public interface IMultiTenantSeed
    {
        TenantBase Tenant { get; set; }
    }

    /// <summary>
    /// 租户数据库连接
    /// </summary>
    public interface IDbPerTenantConnectionStringResolver
    {
        string GetNameOrConnectionString(TenantBase tenant);
    }

    public class DbPerTenantConnectionStringResolver : IDbPerTenantConnectionStringResolver, ITransientDependency
    {
        private readonly IAbpStartupConfiguration _configuration;

        public DbPerTenantConnectionStringResolver(IAbpStartupConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// 租户有自己的连接时用它，否则用默认连接
        /// </summary>
        public string GetNameOrConnectionString(TenantBase tenant)
        {
            // A null tenant, a null ConnectionString and an empty one all fall back to
            // DefaultNameOrConnectionString, so callers need no null check before calling.
            return string.IsNullOrEmpty(tenant?.ConnectionString)
                ? _configuration.DefaultNameOrConnectionString
                : tenant.ConnectionString;
        }
    }
}
