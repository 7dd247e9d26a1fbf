/*
 * Binds the inherited migrator to GartaRixDbContext and the Configuration class, so its runs use
 * this application's model and migration settings.
 */
using Abp.Dependency;
using Abp.Domain.Uow;
using CalrivexZero.EntityFramework;
using CalrivexZero.MultiTenancy;
using GartaRix.EF;

namespace GartaRix.Migrations
{
    public class CalrivexDbMigrator : CalrivexZeroDbMigrator<GartaRixDbContext, Configuration>
    {
        /// <summary>
        /// Only forwards the unit-of-work manager, per-tenant connection string resolver and IoC
        /// resolver to the base.
        /// </summary>
        public CalrivexDbMigrator(
            IUnitOfWorkManager unitOfWorkManager,
            IDbPerTenantConnectionStringResolver connectionStringResolver,
            IIocResolver iocResolver)
            : base(unitOfWorkManager, connectionStringResolver, iocResolver)
        {
        }
    }
}
