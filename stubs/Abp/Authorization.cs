// Stand-in for ASP.NET Boilerplate's authorization (Abp.Authorization) and navigation (Abp.Application.Navigation):
// the types that GartaRix calls; GartaRix builds the permissions and the menu from its functions.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Runtime.Session;

namespace Abp.Authorization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class AbpAllowAnonymousAttribute : Attribute
    {
    }

    /// <summary>权限树的节点</summary>
    public class Permission
    {
        /// <summary>
        /// Passing a parent adds this permission to its Children here; in ABP a child is made
        /// through CreateChildPermission.
        /// </summary>
        public Permission(string name, Permission parent = null)
        {
            Name = name;
            Parent = parent;
            parent?.Children.Add(this);
        }

        public string Name { get; }

        public Permission Parent { get; }

        public List<Permission> Children { get; } = new List<Permission>();

        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }

    public interface IPermissionManager
    {
        Permission GetPermission(string name);

        Permission GetPermissionOrNull(string name);
    }

    public interface IPermissionChecker
    {
        bool IsGranted(string permissionName);
    }
}

namespace Abp.Application.Navigation
{
    public class UserMenuItem
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Icon { get; set; }

        public string Url { get; set; }

        public int Order { get; set; }

        public IList<UserMenuItem> Items { get; } = new List<UserMenuItem>();
    }

    public class UserMenu
    {
        public IList<UserMenuItem> Items { get; } = new List<UserMenuItem>();
    }

    public interface IUserNavigationManager
    {
        Task<UserMenu> GetMenuAsync(string menuName, UserIdentifier user);
    }
}
