/*
 * Seeds the host users, the default tenant, and that tenant's roles and users. Each of them gets a
 * permission row for every non-deleted SysFunctions entry. Each record is looked up by a fixed
 * name, added only when absent, and saved at once so its Id can be used straight away. Grants skip
 * names already held, so running the seed again adds only what is new. DefaultTenantId is shared
 * state: it starts at 1 and is replaced by the real tenant Id before any tenant role or user is
 * made.
 */
using System.Linq;
using GartaRix.Authorization;
using GartaRix.Authorization.Roles;
using GartaRix.Authorization.Users;
using GartaRix.EF;
using GartaRix.MultiTenancy;
using CalrivexZero.Authorization.Base.Permissions;
using CalrivexZero.Authorization.Base.Users;
using GartaRix.BaseInfo;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 角色和用户
    /// </summary>
    public class RoleAndUserCreator
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// 默认租户Id
        /// </summary>
        private int DefaultTenantId { get; set; }

        /// <summary>
        /// 初始化角色和用户对象
        /// </summary>
        public RoleAndUserCreator(GartaRixDbContext context)
        {
            _context = context;

            // Holds 1 until CreateDefaultTenant sets the Id of the tenant it finds or creates.
            DefaultTenantId = 1;
        }

        /// <summary>
        /// 创建
        /// </summary>
        public void Create()
        {
            // The tenant must exist before CreateRolesAndUsers, because that step and every grant
            // given tenant 0 read DefaultTenantId.
            CreateHostUsers();
            CreateDefaultTenant();
            CreateRolesAndUsers();
        }

        /// <summary>
        /// 创建宿主
        /// </summary>
        private void CreateHostUsers()
        {
            /////////管理员////////// 
            var userAdmin = _context.Users.FirstOrDefault(u => u.TenantId == null && u.UserName == "administrator");
            if (userAdmin == null)
            {
                var user = User.CreateHostAdminUser();
                user.SetNormalizedNames();
                // Saving right after Add fills in the user's Id before the grant below uses it.
                userAdmin = _context.Users.Add(user);
                _context.SaveChanges();
            }

            // Passing null keeps these grants tenant-free, since only 0 is swapped for
            // DefaultTenantId. Grants run even for an existing user, so functions added later are
            // granted on a rerun.
            AddUserPermission(userAdmin.Id, null);//宿主管理员拥有所有权限

            /////////系统用户////////// 
            var userHostSys = _context.Users.FirstOrDefault(u => u.TenantId == null && u.UserName == "systemHost");
            if (userHostSys == null)
            {
                var user = User.CreateHostSystemUser();
                user.SetNormalizedNames();
                userHostSys = _context.Users.Add(user);
                _context.SaveChanges();
            }

            AddUserPermission(userHostSys.Id, null);
        }

        /// <summary>
        /// 创建默认租户
        /// </summary>
        private void CreateDefaultTenant()
        {
            var tenant = _context.Tenants.FirstOrDefault(t => t.TenancyName == "Iwb");
            if (tenant == null)
            {
                tenant = _context.Tenants.Add(new Tenant("Iwb", "Iwb-租主"));
                _context.SaveChanges();
            }

            // Every later tenant role, user and tenant-0 grant uses this Id. For example, if the
            // tenant got Id 3, roles are created with TenantId 3 rather than 1.
            DefaultTenantId = tenant.Id;
        }

        /// <summary>
        /// 创建角色和用户
        /// </summary>
        private void CreateRolesAndUsers()
        {
            //////////租户管理员角色////////////  
            var roleAdmin = _context.Roles.FirstOrDefault(r => r.TenantId == DefaultTenantId && r.Name == "Admin");
            if (roleAdmin == null)
            {
                roleAdmin = _context.Roles.Add(new Role(DefaultTenantId, "Admin", "Admin") { IsStatic = true, RoleType = 0, AccountType = 1 });
                _context.SaveChanges();
            }

            // The 0 argument is replaced with DefaultTenantId, so these role grants belong to the
            // default tenant.
            AddRolePermission(roleAdmin.Id, 0);//租户管理角色拥有租户所有权限

            //////////租户管理员////////////  
            var userAdmin = _context.Users.FirstOrDefault(u => u.TenantId == DefaultTenantId && u.UserName == "admin");
            if (userAdmin == null)
            {
                userAdmin = User.CreateTenantAdminUser(DefaultTenantId);
                // Both flags are set before the first save, so the admin row is stored active and
                // email-confirmed.
                userAdmin.IsEmailConfirmed = true;
                userAdmin.IsActive = true;
                userAdmin = _context.Users.Add(userAdmin);
                _context.SaveChanges();
            }

            AddUserPermission(userAdmin.Id, 0);//租户管理员拥有租户所有权限

            //////////系统角色////////////  
            var roleSys = _context.Roles.FirstOrDefault(r => r.TenantId == DefaultTenantId && r.Name == "System");
            if (roleSys == null)
            {
                roleSys = _context.Roles.Add(new Role(DefaultTenantId, "System", "System") { IsStatic = true, RoleType = 0, AccountType = 1 });
                _context.SaveChanges();
            }

            AddRolePermission(roleSys.Id, 0);//租户系统管理角色拥有租户所有权限

            /////////租户系统用户////////// 
            var userSys = _context.Users.FirstOrDefault(u => u.TenantId == DefaultTenantId && u.UserName == "system");
            // The link to the System role is added only when the user is created here; an existing
            // system user gets no new link.
            if (userSys == null)
            {
                userSys = User.CreateTenantSystemUser(DefaultTenantId);
                userSys.IsEmailConfirmed = true;
                userSys.IsActive = true;
                userSys = _context.Users.Add(userSys);
                _context.SaveChanges();

                //增加系统角色
                _context.UserRoles.Add(new UserRole(DefaultTenantId, userSys.Id, roleSys.Id));
                _context.SaveChanges();
            }
        }

        /// <summary>
        /// 添加用户权限
        /// </summary>
        private void AddUserPermission(long userId, int? tenantId = 0)
        {
            // 0, the default, means the default tenant; null is left as is and stores a grant with
            // no tenant.
            if (tenantId == 0)
            {
                tenantId = DefaultTenantId;
            }
            // Grants are keyed by the id as text, so user 5 gives MasterValue "5". Master tells a
            // user grant apart from a role grant with the same number.
            var masterValue = userId + "";
            // Granted names are loaded once, whatever their TenantId, and each function whose name
            // is among them is skipped.
            var granted = _context.Permissions.Where(p => p.Master == (int)PermissionMaster.User && p.MasterValue == masterValue).Select(p => p.Name).ToList();
            foreach (var f in _context.SysFunctions.Where(a => a.IsDeleted == false).OrderBy(a => a.CreationTime))
            {
                if (granted.Contains(f.PermissionName))
                {
                    continue;
                }
                _context.Permissions.Add(new PermissionSetting()
                {
                    Name = f.PermissionName,
                    TenantId = tenantId,
                    IsGranted = true,
                    Master = (int)PermissionMaster.User,
                    MasterValue = userId + ""
                });
            }

            _context.SaveChanges();
        }


        /// <summary>
        /// 添加角色权限，tenantId==null 权限为系统所有权
        /// </summary>
        private void AddRolePermission(int roleId, int? tenantId = 0)
        {
            // The query runs only when the loop below enumerates it, so it reads the functions
            // present at that point.
            var sysFuns = _context.SysFunctions.Where(a => a.IsDeleted == false).OrderBy(a => a.CreationTime);
            if (tenantId == 0)
            {
                tenantId = DefaultTenantId;
            }
            var masterValue = roleId + "";
            // This is the same duplicate check as in AddUserPermission but against role grants, so
            // a role and a user with the same id never block each other.
            var granted = _context.Permissions.Where(p => p.Master == (int)PermissionMaster.Role && p.MasterValue == masterValue).Select(p => p.Name).ToList();
            foreach (var f in sysFuns)
            {
                if (granted.Contains(f.PermissionName))
                {
                    continue;
                }
                _context.Permissions.Add(new PermissionSetting()
                {
                    Name = f.PermissionName,
                    TenantId = tenantId,
                    IsGranted = true,
                    Master = (int)PermissionMaster.Role,
                    MasterValue = roleId + ""
                });
            }

            _context.SaveChanges();
        }
    }
}
