// Stand-in for ASP.NET Boilerplate's unit of work (Abp.Domain.Uow) and Abp.EntityFramework's IDbContextProvider:
// one DbContext of each type per unit of work, saved on Complete and disposed with it.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading;
using Abp.Dependency;
using Abp.Domain.Uow;

namespace Abp.Domain.Uow
{
    public interface IUnitOfWorkCompleteHandle : IDisposable
    {
        void Complete();
    }

    public interface IActiveUnitOfWork
    {
    }

    public interface IUnitOfWorkManager
    {
        IActiveUnitOfWork Current { get; }

        IUnitOfWorkCompleteHandle Begin();
    }

    public class UnitOfWork : IActiveUnitOfWork, IUnitOfWorkCompleteHandle
    {
        private readonly Dictionary<Type, DbContext> _contexts = new Dictionary<Type, DbContext>();
        private readonly Action _disposed;

        internal UnitOfWork(UnitOfWork outer, Action disposed)
        {
            Outer = outer;
            _disposed = disposed;
        }

        internal UnitOfWork Outer { get; }

        public TDbContext GetOrCreateDbContext<TDbContext>(IIocResolver iocResolver) where TDbContext : DbContext
        {
            if (!_contexts.TryGetValue(typeof(TDbContext), out var context))
            {
                context = iocResolver.Resolve<TDbContext>();
                _contexts[typeof(TDbContext)] = context;
            }
            return (TDbContext)context;
        }

        public void SaveChanges()
        {
            foreach (var context in _contexts.Values)
            {
                context.SaveChanges();
            }
        }

        /// <summary>
        /// This only saves each context; ABP's Complete also commits the unit of work's
        /// transaction, and no transaction is opened here.
        /// </summary>
        public void Complete()
        {
            SaveChanges();
        }

        public void Dispose()
        {
            foreach (var context in _contexts.Values)
            {
                context.Dispose();
            }
            _contexts.Clear();
            _disposed();
        }
    }

    public class UnitOfWorkManager : IUnitOfWorkManager
    {
        private readonly AsyncLocal<UnitOfWork> _current = new AsyncLocal<UnitOfWork>();

        public IActiveUnitOfWork Current => _current.Value;

        /// <summary>
        /// Each Begin makes a new unit of work with its own DbContexts. Under ABP's default
        /// Required scope, a nested Begin joins the outer unit of work instead.
        /// </summary>
        public IUnitOfWorkCompleteHandle Begin()
        {
            var outer = _current.Value;
            UnitOfWork uow = null;
            uow = new UnitOfWork(outer, () => _current.Value = uow.Outer);
            _current.Value = uow;
            return uow;
        }
    }
}

namespace Abp.EntityFramework
{
    public interface IDbContextProvider<out TDbContext> where TDbContext : DbContext
    {
        TDbContext GetDbContext();
    }

    /// <summary>
    /// 取当前工作单元的数据上下文
    /// </summary>
    public class UnitOfWorkDbContextProvider<TDbContext> : IDbContextProvider<TDbContext> where TDbContext : DbContext
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IIocResolver _iocResolver;

        public UnitOfWorkDbContextProvider(IUnitOfWorkManager unitOfWorkManager, IIocResolver iocResolver)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _iocResolver = iocResolver;
        }

        public TDbContext GetDbContext()
        {
            var uow = _unitOfWorkManager.Current as UnitOfWork;
            if (uow == null)
            {
                throw new InvalidOperationException("No unit of work is active for " + typeof(TDbContext).Name);
            }
            return uow.GetOrCreateDbContext<TDbContext>(_iocResolver);
        }
    }
}
