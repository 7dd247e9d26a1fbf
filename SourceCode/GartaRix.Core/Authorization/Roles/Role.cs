/*
 * Role entity built on RoleBase. The three-argument constructor sets the tenant, name and display
 * name, and leaves the other RoleBase fields at their defaults.
 */
using CalrivexZero.Authorization.Base;

namespace GartaRix.Authorization.Roles
{
    /// <summary>
    /// 角色
    /// </summary>
    public class Role : RoleBase
    {
        public Role()
        {
        }

        public Role(int? tenantId, string name, string displayName)
        {
            TenantId = tenantId;
            Name = name;
            DisplayName = displayName;
        }
    }
}
