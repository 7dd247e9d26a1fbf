/*
 * Concrete tenant entity; the two-argument constructor sets both names and marks the new tenant
 * active.
 */
using CalrivexZero.MultiTenancy;

namespace GartaRix.MultiTenancy
{
    /// <summary>
    /// 租户
    /// </summary>
    public class Tenant : TenantBase
    {
        public Tenant()
        {
        }

        public Tenant(string tenancyName, string name)
        {
            TenancyName = tenancyName;
            Name = name;
            IsActive = true;
        }
    }
}
