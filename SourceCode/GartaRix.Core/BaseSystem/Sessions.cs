/*
 * Reports who is logged in. The session service reads the user and tenant ids from the injected
 * session and loads those entities inside a unit of work. It then maps them to small DTOs, which
 * AutoMapFrom fills by matching property names. The GetCurrentUser extension builds the same user
 * DTO straight from session values, without touching the database. The UI theme types list the
 * four themes whose CSS class may be stored under the App.UiTheme setting.
 */
using System.Linq;
using System.Threading.Tasks;
using Abp.AutoMapper;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.ObjectMapping;
using CalrivexZero.Runtime.Session;
using GartaRix.Authorization.Users;
using GartaRix.BaseSystem.Sessions.Dto;
using GartaRix.MultiTenancy;

namespace GartaRix.BaseSystem.Sessions.Dto
{
    /// <summary>
    /// Fields are copied from User by matching property names.
    /// </summary>
    [AutoMapFrom(typeof(User))]
    public class UserLoginInfoDto
    {
        public string Name { get; set; }

        public string UserName { get; set; }

        public int AccountType { get; set; }
    }

    [AutoMapFrom(typeof(Tenant))]
    public class TenantLoginInfoDto
    {
        public string TenancyName { get; set; }
    }

    public class GetCurrentLoginInformationsOutput
    {
        public UserLoginInfoDto User { get; set; }

        public TenantLoginInfoDto Tenant { get; set; }
    }
}

namespace GartaRix.BaseSystem.Sessions
{
    public interface ISessionAppService
    {
        Task<GetCurrentLoginInformationsOutput> GetCurrentLoginInformations();
    }

    /// <summary>
    /// 当前登录的用户和租户
    /// </summary>
    public class SessionAppService : ISessionAppService, ITransientDependency
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<User, long> _userRepository;
        private readonly IRepository<Tenant> _tenantRepository;
        private readonly IObjectMapper _objectMapper;

        public SessionAppService(IUnitOfWorkManager unitOfWorkManager, IRepository<User, long> userRepository,
            IRepository<Tenant> tenantRepository, IObjectMapper objectMapper)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _userRepository = userRepository;
            _tenantRepository = tenantRepository;
            _objectMapper = objectMapper;
        }

        /// <summary>
        /// Starts as the null session, so without property injection both ids are absent and the
        /// output stays empty.
        /// </summary>
        public ICalrivexSession AbpSession { get; set; } = NullCalrivexSession.Instance;

        public async Task<GetCurrentLoginInformationsOutput> GetCurrentLoginInformations()
        {
            var output = new GetCurrentLoginInformationsOutput();
            // Both lookups run inside one unit of work so the repositories have an open
            // connection.
            using (_unitOfWorkManager.Begin())
            {
                // User and tenant are each filled only when their id is present; an anonymous
                // caller gets both as null.
                if (AbpSession.UserId.HasValue)
                {
                    output.User = _objectMapper.Map<UserLoginInfoDto>(await _userRepository.FirstOrDefaultAsync(u => u.Id == AbpSession.UserId.Value));
                }
                if (AbpSession.TenantId.HasValue)
                {
                    output.Tenant = _objectMapper.Map<TenantLoginInfoDto>(await _tenantRepository.FirstOrDefaultAsync(t => t.Id == AbpSession.TenantId.Value));
                }
            }
            return output;
        }
    }
}

namespace GartaRix.Authorization.Accounts
{
    public static class CurrentUserExtensions
    {
        /// <summary>当前登录用户的信息</summary>
        public static UserLoginInfoDto GetCurrentUser(this ICalrivexSession session)
        {
            // Reads only session claims, with no database query. A missing account type becomes 0.
            return new UserLoginInfoDto
            {
                Name = session.RealName,
                UserName = session.UserName,
                AccountType = session.AccountType ?? 0
            };
        }
    }
}

namespace GartaRix.BaseSystem.Configuration.Ui
{
    public class UiThemeInfo
    {
        public UiThemeInfo(string name, string cssClass)
        {
            Name = name;
            CssClass = cssClass;
        }

        public string Name { get; }

        public string CssClass { get; }
    }

    public static class UiThemes
    {
        /// <summary>设置 App.UiTheme 的值为其中一个 CssClass</summary>
        public const string SettingName = "App.UiTheme";

        /// <summary>
        /// Four fixed themes; the CssClass of one of them is the value expected under SettingName.
        /// </summary>
        public static UiThemeInfo[] All { get; } =
        {
            new UiThemeInfo("Red", "red"),
            new UiThemeInfo("Blue", "blue"),
            new UiThemeInfo("Green", "green"),
            new UiThemeInfo("Black", "black")
        };
    }
}
