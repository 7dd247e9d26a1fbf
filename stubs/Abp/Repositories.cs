// Stand-in for ASP.NET Boilerplate's repositories (Abp.Domain.Repositories, Abp.EntityFramework.Repositories) on EF6,
// with the soft-delete filter that EntityFramework.DynamicFilters applied.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using EntityFramework.DynamicFilters;

namespace Abp.Domain.Repositories
{
    public interface IRepository<TEntity, TPrimaryKey> where TEntity : class, IEntity<TPrimaryKey>
    {
        IQueryable<TEntity> GetAll();

        IQueryable<TEntity> GetAllIncluding(params Expression<Func<TEntity, object>>[] propertySelectors);

        Task<List<TEntity>> GetAllListAsync();

        TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> UpdateAsync(TEntity entity);

        TEntity Insert(TEntity entity);

        List<TEntity> GetAllList(Expression<Func<TEntity, bool>> predicate);

        Task<List<TEntity>> GetAllListAsync(Expression<Func<TEntity, bool>> predicate);
    }

    public interface IRepository<TEntity> : IRepository<TEntity, int> where TEntity : class, IEntity<int>
    {
    }
}

namespace Abp.EntityFramework.Repositories
{
    public class EfRepositoryBase<TDbContext, TEntity, TPrimaryKey> : IRepository<TEntity, TPrimaryKey>
        where TDbContext : DbContext
        where TEntity : class, IEntity<TPrimaryKey>
    {
        private readonly IDbContextProvider<TDbContext> _dbContextProvider;

        public EfRepositoryBase(IDbContextProvider<TDbContext> dbContextProvider)
        {
            _dbContextProvider = dbContextProvider;
        }

        public virtual TDbContext Context => _dbContextProvider.GetDbContext();

        public virtual IDbSet<TEntity> Table => Context.Set<TEntity>();

        public virtual IQueryable<TEntity> GetAll()
        {
            IQueryable<TEntity> query = Table;
            // Only soft delete is filtered here; ABP's EF6 repositories also filter IMayHaveTenant
            // and IMustHaveTenant entities by the current tenant.
            if (typeof(ISoftDelete).IsAssignableFrom(typeof(TEntity)) && Context.AreFiltersEnabled())
            {
                var entity = Expression.Parameter(typeof(TEntity), "e");
                query = query.Where(Expression.Lambda<Func<TEntity, bool>>(
                    Expression.Not(Expression.Property(entity, nameof(ISoftDelete.IsDeleted))), entity));
            }
            return query;
        }

        public virtual IQueryable<TEntity> GetAllIncluding(params Expression<Func<TEntity, object>>[] propertySelectors)
        {
            var query = GetAll();
            foreach (var selector in propertySelectors)
            {
                query = query.Include(selector);
            }
            return query;
        }

        public virtual Task<List<TEntity>> GetAllListAsync()
        {
            return GetAll().ToListAsync();
        }

        public virtual TEntity FirstOrDefault(Expression<Func<TEntity, bool>> predicate)
        {
            return GetAll().FirstOrDefault(predicate);
        }

        public virtual Task<TEntity> FirstOrDefaultAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return GetAll().FirstOrDefaultAsync(predicate);
        }

        public virtual List<TEntity> GetAllList(Expression<Func<TEntity, bool>> predicate)
        {
            return GetAll().Where(predicate).ToList();
        }

        public virtual Task<List<TEntity>> GetAllListAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return GetAll().Where(predicate).ToListAsync();
        }

        public virtual TEntity Insert(TEntity entity)
        {
            // This saves at once, whereas ABP's Insert only adds the entity and leaves saving to
            // the unit of work.
            Table.Add(entity);
            Context.SaveChanges();
            return entity;
        }

        public virtual async Task<TEntity> UpdateAsync(TEntity entity)
        {
            if (Context.Entry(entity).State == EntityState.Detached)
            {
                Table.Attach(entity);
            }
            // This also saves at once, whereas ABP's UpdateAsync only marks the entity as
            // modified.
            Context.Entry(entity).State = EntityState.Modified;
            await Context.SaveChangesAsync();
            return entity;
        }
    }

    public class EfRepositoryBase<TDbContext, TEntity> : EfRepositoryBase<TDbContext, TEntity, int>, IRepository<TEntity>
        where TDbContext : DbContext
        where TEntity : class, IEntity<int>
    {
        public EfRepositoryBase(IDbContextProvider<TDbContext> dbContextProvider)
            : base(dbContextProvider)
        {
        }
    }
}
