/*
 * Generic repository bases bound to GartaRixDbContext: the two-parameter form fixes the context
 * for any key type, and the single-parameter form also fixes the key to int.
 */
using Abp.Domain.Entities;
using Abp.EntityFramework;
using Abp.EntityFramework.Repositories;

namespace GartaRix.EF.Repositories
{
    #region GartaRixRepositoryBase

    public abstract class GartaRixRepositoryBase<TEntity, TPrimaryKey> : EfRepositoryBase<GartaRixDbContext, TEntity, TPrimaryKey>
        where TEntity : class, IEntity<TPrimaryKey>
    {
        protected GartaRixRepositoryBase(IDbContextProvider<GartaRixDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }
    }

    /// <summary>
    /// Shorthand for entities whose IEntity key is int.
    /// </summary>
    public abstract class GartaRixRepositoryBase<TEntity> : GartaRixRepositoryBase<TEntity, int>
        where TEntity : class, IEntity<int>
    {
        protected GartaRixRepositoryBase(IDbContextProvider<GartaRixDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }
    }

    #endregion
}
