/*
 * Supplies ABP's session with the current user. At construction the login identity's name is
 * parsed as the numeric user id, and the remaining data (tenant, names, contact details, types) is
 * loaded from the user repository on first access and cached for the instance's life.
 * NullCalrivexSession stands in when nobody is logged in; it reports the host side and returns
 * null for every value.
 */
using System.Linq;
using System.Threading;
using System.Web;
using Abp.Domain.Uow;
using Abp.MultiTenancy;
using Abp.Runtime.Session;
using CalrivexZero.Authorization.Base;
using Abp.Domain.Repositories;

namespace CalrivexZero.Runtime.Session
{
    /// <summary>
    /// 当前登录用户
    /// </summary>
    public interface ICalrivexSession : IAbpSession
    {
        string UserName { get; }

        string RealName { get; }

        string EmailAddress { get; }

        string PhoneNumber { get; }

        string AvatarImagePath { get; }

        int? UserType { get; }

        int? AccountType { get; }
    }

    /// <summary>
    /// 未登录时的会话
    /// </summary>
    public class NullCalrivexSession : ICalrivexSession
    {
        public static NullCalrivexSession Instance { get; } = new NullCalrivexSession();

        public long? UserId => null;

        public int? TenantId => null;

        public MultiTenancySides MultiTenancySide => MultiTenancySides.Host;

        public string UserName => null;

        public string RealName => null;

        public string EmailAddress => null;

        public string PhoneNumber => null;

        public string AvatarImagePath => null;

        public int? UserType => null;

        public int? AccountType => null;
    }

    /// <summary>
    /// 登录凭证的名称为用户编号，用户信息（含租户）从 Sys_Users 读取
    /// </summary>
    public class CalrivexSession<TUser> : ICalrivexSession where TUser : UserBase
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<TUser, long> _userRepository;
        private UserBase _user;

        public CalrivexSession(IUnitOfWorkManager unitOfWorkManager, IRepository<TUser, long> userRepository)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _userRepository = userRepository;
            // The HTTP request's principal is preferred; outside a request the thread principal is
            // used instead.
            var identity = (HttpContext.Current?.User ?? Thread.CurrentPrincipal)?.Identity;
            // An unauthenticated identity, or a name that doesn't parse as a long, leaves UserId
            // null, so every user-derived property also returns null; for example, a name of "42"
            // gives UserId 42.
            if (identity != null && identity.IsAuthenticated && long.TryParse(identity.Name, out var userId))
            {
                UserId = userId;
            }
        }

        public long? UserId { get; }

        public int? TenantId => User?.TenantId;

        /// <summary>
        /// A user without a TenantId, or no loaded user at all, counts as the host side.
        /// </summary>
        public MultiTenancySides MultiTenancySide => TenantId.HasValue ? MultiTenancySides.Tenant : MultiTenancySides.Host;

        public string UserName => User?.UserName;

        public string RealName => User?.Name;

        public string EmailAddress => User?.EmailAddress;

        public string PhoneNumber => User?.PhoneNumber;

        public string AvatarImagePath => User?.ImagePath;

        public int? UserType => User?.UserType;

        public int? AccountType => User?.AccountType;

        private UserBase User
        {
            get
            {
                // Only a found user is cached; when the id matches no row, _user stays null and
                // the query runs again on every access.
                if (_user == null && UserId.HasValue)
                {
                    // Opens its own unit of work so the lookup also works when the caller isn't
                    // inside one.
                    using (_unitOfWorkManager.Begin())
                    {
                        _user = _userRepository.GetAll().FirstOrDefault(u => u.Id == UserId.Value);
                    }
                }
                return _user;
            }
        }
    }

    public static class CalrivexSessionExtensions
    {
        public static string GetUserName(this ICalrivexSession session)
        {
            return session.UserName;
        }
    }
}
