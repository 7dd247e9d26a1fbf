// Stand-in for Abp.EntityFramework's AbpDbContext: a plain EF6 DbContext.
using System.Data.Common;
using System.Data.Entity;

namespace Abp.EntityFramework
{
    /// <summary>
    /// Unlike ABP's class, this stub sets no audit or soft-delete fields on save.
    /// </summary>
    public abstract class AbpDbContext : DbContext
    {
        protected AbpDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        protected AbpDbContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }
    }
}
