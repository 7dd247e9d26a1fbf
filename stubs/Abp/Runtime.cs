// Stand-in for ASP.NET Boilerplate's runtime helpers: in-memory caches (Abp.Runtime.Caching), the session
// (Abp.Runtime.Session), AsyncHelper (Abp.Threading) and UserFriendlyException (Abp.UI).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.MultiTenancy;

namespace Abp.Runtime.Caching
{
    public interface ICache
    {
        TValue Get<TValue>(string key, Func<TValue> factory);

        Task ClearAsync();
    }

    public interface ICacheManager
    {
        IReadOnlyList<ICache> GetAllCaches();

        ICache GetCache(string name);
    }

    public class InMemoryCache : ICache
    {
        private readonly ConcurrentDictionary<string, object> _items = new ConcurrentDictionary<string, object>();

        public TValue Get<TValue>(string key, Func<TValue> factory)
        {
            // Entries never expire here; ABP caches drop an entry after a sliding expiration,
            // which is one hour by default.
            return (TValue)_items.GetOrAdd(key, k => factory());
        }

        public Task ClearAsync()
        {
            _items.Clear();
            return Task.FromResult(0);
        }
    }

    public class CacheManager : ICacheManager, ISingletonDependency
    {
        private readonly ConcurrentDictionary<string, ICache> _caches = new ConcurrentDictionary<string, ICache>();

        public IReadOnlyList<ICache> GetAllCaches()
        {
            return new List<ICache>(_caches.Values);
        }

        public ICache GetCache(string name)
        {
            return _caches.GetOrAdd(name, n => new InMemoryCache());
        }
    }
}

namespace Abp.Runtime.Session
{
    public interface IAbpSession
    {
        long? UserId { get; }

        int? TenantId { get; }

        MultiTenancySides MultiTenancySide { get; }
    }

    public class UserIdentifier
    {
        public UserIdentifier(long userId)
        {
            UserId = userId;
        }

        public long UserId { get; }
    }

    public static class AbpSessionExtensions
    {
        public static UserIdentifier ToUserIdentifier(this IAbpSession session)
        {
            // The identifier carries only the user id; ABP's UserIdentifier also takes the
            // session's TenantId.
            return session.UserId == null ? null : new UserIdentifier(session.UserId.Value);
        }
    }
}

namespace Abp.Threading
{
    public static class AsyncHelper
    {
        /// <summary>不在当前同步上下文中等待异步方法</summary>
        public static TResult RunSync<TResult>(Func<Task<TResult>> func)
        {
            // ABP runs the task through Nito.AsyncEx's AsyncContext.Run, while this clears the
            // synchronization context and blocks the calling thread instead.
            var context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return func().GetAwaiter().GetResult();
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}

namespace Abp.UI
{
    /// <summary>显示给用户的错误</summary>
    public class UserFriendlyException : Exception
    {
        public UserFriendlyException(string message)
            : base(message)
        {
        }

        public UserFriendlyException(string message, string details)
            : base(message)
        {
            Details = details;
        }

        public string Details { get; }
    }
}
