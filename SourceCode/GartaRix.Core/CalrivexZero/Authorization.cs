/*
 * Carries the permission, navigation and setting services. The permission manager turns dotted
 * Sys_Functions PermissionName values into a parent-linked permission tree and caches it as one
 * dictionary. The checker collects a user's granted names from user-level and role-level
 * PermissionSetting rows. The navigation manager walks the tree under "Pages". It keeps only
 * directories and menus the user may see, reading each node's function from Properties["FUN"]. The
 * setting manager returns the current tenant's stored value, falling back to the startup defaults.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Abp.Application.Navigation;
using Abp.Authorization;
using Abp.Configuration;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Runtime.Caching;
using Abp.Runtime.Session;
using CalrivexZero.Authorization.Base.Permissions;
using CalrivexZero.Authorization.Base.SystemInfo;
using CalrivexZero.Authorization.Base.Users;
using CalrivexZero.Runtime.Session;
using GartaRix.BaseInfo;

namespace CalrivexZero.Authorization
{
    /// <summary>
    /// 由 Sys_Functions 生成的权限树（Properties["FUN"] 为对应的功能），缓存在 "PermissionCache" 中
    /// </summary>
    public class PermissionManager : IPermissionManager, ITransientDependency
    {
        private readonly ICacheManager _cacheManager;
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<SysFunction> _functionRepository;

        public PermissionManager(ICacheManager cacheManager, IUnitOfWorkManager unitOfWorkManager, IRepository<SysFunction> functionRepository)
        {
            _cacheManager = cacheManager;
            _unitOfWorkManager = unitOfWorkManager;
            _functionRepository = functionRepository;
        }

        /// <summary>
        /// Same lookup as GetPermissionOrNull, but an unknown name throws KeyNotFoundException.
        /// </summary>
        public Permission GetPermission(string name)
        {
            return GetPermissionOrNull(name) ?? throw new KeyNotFoundException("There is no permission with name: " + name);
        }

        public Permission GetPermissionOrNull(string name)
        {
            // The whole dictionary sits under the single key "All" and is built on the first miss.
            // Later Sys_Functions changes are not seen until that cache entry is gone.
            var permissions = _cacheManager.GetCache("PermissionCache").Get("All", BuildPermissions);
            // A null name, or one not in the tree, returns null.
            return name != null && permissions.TryGetValue(name, out var permission) ? permission : null;
        }

        /// <summary>
        /// Reads every function inside a unit of work, ordered by Depth then Sort. Parents are
        /// therefore stored before their children, and children are created in Sort order.
        /// </summary>
        private Dictionary<string, Permission> BuildPermissions()
        {
            List<SysFunction> functions;
            using (_unitOfWorkManager.Begin())
            {
                functions = _functionRepository.GetAll().OrderBy(f => f.Depth).ThenBy(f => f.Sort).ToList();
            }
            var permissions = new Dictionary<string, Permission>();
            foreach (var function in functions.Where(f => !string.IsNullOrEmpty(f.PermissionName)))
            {
                var index = function.PermissionName.LastIndexOf('.');
                // The parent key is everything before the last dot, for example "Pages.Camp" for
                // "Pages.Camp.List". A name with no dot looks up "", which never exists, so
                // top-level entries such as "Pages" get a null parent.
                permissions.TryGetValue(index < 0 ? "" : function.PermissionName.Substring(0, index), out var parent);
                var permission = new Permission(function.PermissionName, parent);
                // The navigation manager casts this property back to SysFunction, so every
                // permission built here carries its function row.
                permission.Properties["FUN"] = function;
                // If two rows share a PermissionName, the later row replaces the dictionary entry.
                permissions[function.PermissionName] = permission;
            }
            return permissions;
        }
    }

    /// <summary>
    /// 用户的权限：用户本人及其角色的 PermissionSetting
    /// </summary>
    public class PermissionChecker : IPermissionChecker, ITransientDependency
    {
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<PermissionSetting, long> _permissionRepository;
        private readonly IRepository<UserRole, long> _userRoleRepository;

        public PermissionChecker(IUnitOfWorkManager unitOfWorkManager, IRepository<PermissionSetting, long> permissionRepository,
            IRepository<UserRole, long> userRoleRepository)
        {
            _unitOfWorkManager = unitOfWorkManager;
            _permissionRepository = permissionRepository;
            _userRoleRepository = userRoleRepository;
        }

        public ICalrivexSession AbpSession { get; set; } = NullCalrivexSession.Instance;

        public bool IsGranted(string permissionName)
        {
            // False when nobody is logged in. Otherwise every call queries the database through
            // GetGrantedPermissions.
            return AbpSession.UserId.HasValue && GetGrantedPermissions(AbpSession.UserId.Value).Contains(permissionName);
        }

        /// <summary>用户获得授权的全部权限名</summary>
        public HashSet<string> GetGrantedPermissions(long userId)
        {
            using (_unitOfWorkManager.Begin())
            {
                // PermissionSetting.MasterValue is compared as text, so both the user id and the
                // role ids are turned into strings.
                var user = userId + "";
                // ToList runs the query before the string conversion, so conversion happens in
                // memory. For example, user 5 with roles 2 and 7 gives "5" and ["2","7"].
                var roles = _userRoleRepository.GetAll().Where(r => r.UserId == userId).Select(r => r.RoleId).ToList().Select(r => r + "").ToList();
                // A name is granted if any IsGranted row matches the user or one of the user's
                // roles. Rows with IsGranted false are ignored, so they do not cancel a grant from
                // another row.
                return new HashSet<string>(_permissionRepository.GetAll()
                    .Where(p => p.IsGranted && ((p.Master == (int)PermissionMaster.User && p.MasterValue == user)
                                                || (p.Master == (int)PermissionMaster.Role && roles.Contains(p.MasterValue))))
                    .Select(p => p.Name).Distinct().ToList());
            }
        }
    }

    /// <summary>
    /// 主菜单 "MainMenu"：用户有权限的目录和菜单
    /// </summary>
    public class UserNavigationManager : IUserNavigationManager, ITransientDependency
    {
        private readonly IPermissionManager _permissionManager;
        private readonly PermissionChecker _permissionChecker;

        public UserNavigationManager(IPermissionManager permissionManager, PermissionChecker permissionChecker)
        {
            _permissionManager = permissionManager;
            _permissionChecker = permissionChecker;
        }

        public Task<UserMenu> GetMenuAsync(string menuName, UserIdentifier user)
        {
            var menu = new UserMenu();
            // A null user gets an empty grant set, so only items with NeedAuth false appear.
            var granted = user == null ? new HashSet<string>() : _permissionChecker.GetGrantedPermissions(user.UserId);
            // The menu is built only from children of the "Pages" permission; if it is missing,
            // the menu is empty.
            var root = _permissionManager.GetPermissionOrNull("Pages");
            if (root != null)
            {
                AddItems(menu.Items, root, granted);
            }
            return Task.FromResult(menu);
        }

        private static void AddItems(IList<UserMenuItem> items, Permission parent, HashSet<string> granted)
        {
            foreach (var permission in parent.Children)
            {
                var function = (SysFunction)permission.Properties["FUN"];
                // Only type 1 (directory) and type 2 (menu) nodes are kept. A skipped node also
                // drops its whole subtree, because recursion happens only for kept nodes.
                if ((function.FunctionType != 1 && function.FunctionType != 2) || (function.NeedAuth && !granted.Contains(permission.Name)))
                {
                    continue;
                }
                var item = new UserMenuItem
                {
                    Name = permission.Name,
                    DisplayName = function.FunctionName,
                    Icon = function.Icon,
                    Url = function.FunctionType == 2 ? "/" + function.Url : null,
                    Order = function.Sort
                };
                // Children are filled before the item is added, in the tree's Sort order.
                AddItems(item.Items, permission, granted);
                items.Add(item);
            }
        }
    }
}

namespace CalrivexZero.Configuration
{
    /// <summary>
    /// 设置值：当前租户在 Sys_Settings 中的值，没有时取默认值
    /// </summary>
    public class SettingManager : ISettingManager, ITransientDependency
    {
        private readonly IAbpStartupConfiguration _configuration;
        private readonly IUnitOfWorkManager _unitOfWorkManager;
        private readonly IRepository<SysSetting, long> _settingRepository;

        public SettingManager(IAbpStartupConfiguration configuration, IUnitOfWorkManager unitOfWorkManager, IRepository<SysSetting, long> settingRepository)
        {
            _configuration = configuration;
            _unitOfWorkManager = unitOfWorkManager;
            _settingRepository = settingRepository;
        }

        public ICalrivexSession AbpSession { get; set; } = NullCalrivexSession.Instance;

        public string GetSettingValue(string name)
        {
            var tenantId = AbpSession.TenantId;
            using (_unitOfWorkManager.Begin())
            {
                // Only tenant-level rows count, those with a null UserId, for the session's
                // current tenant; per-user values are not consulted.
                var setting = _settingRepository.GetAll().FirstOrDefault(s => s.Name == name && s.TenantId == tenantId && s.UserId == null);
                if (setting != null)
                {
                    return setting.Value;
                }
            }
            // Without a stored row, the startup SettingDefaults value is used. An unknown name
            // returns null.
            return _configuration.SettingDefaults.TryGetValue(name, out var value) ? value : null;
        }

        public Task<string> GetSettingValueAsync(string name)
        {
            // Runs the synchronous lookup and wraps its result in a completed task.
            return Task.FromResult(GetSettingValue(name));
        }
    }
}
