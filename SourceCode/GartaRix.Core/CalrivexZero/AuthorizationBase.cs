/*
 * Abstract audited bases for roles and users, with int keys for roles and long keys for users.
 * Both carry an optional tenant and the RoleType/UserType and AccountType codes from the system
 * dictionaries. The EF data context maps its generic role and user types, which derive from these
 * bases, to Sys_Roles and Sys_Users. Users also keep uppercase copies of the user name and email,
 * set by SetNormalizedNames.
 */
using System.ComponentModel.DataAnnotations;
using Abp.Domain.Entities.Auditing;

namespace CalrivexZero.Authorization.Base
{
    /// <summary>
    /// 角色基类
    /// </summary>
    public abstract class RoleBase : FullAuditedEntity<int>
    {
        /// <summary>
        /// Null means the role belongs to no tenant.
        /// </summary>
        public virtual int? TenantId { get; set; }

        [Required, StringLength(32)]
        public virtual string Name { get; set; }

        [Required, StringLength(64)]
        public virtual string DisplayName { get; set; }

        public virtual bool IsStatic { get; set; }

        public virtual bool IsDefault { get; set; }

        /// <summary>用户角色类型（UserRole/UserRoleType）</summary>
        public virtual int RoleType { get; set; }

        /// <summary>账号类型（Account/AccountType）</summary>
        public virtual int AccountType { get; set; }
    }

    /// <summary>
    /// 用户基类
    /// </summary>
    public abstract class UserBase : FullAuditedEntity<long>
    {
        /// <summary>
        /// Null means the user belongs to no tenant.
        /// </summary>
        public virtual int? TenantId { get; set; }

        [Required, StringLength(32)]
        public virtual string UserName { get; set; }

        /// <summary>
        /// Derived from UserName by SetNormalizedNames and not kept in sync automatically.
        /// </summary>
        [StringLength(32)]
        public virtual string NormalizedUserName { get; set; }

        [StringLength(32)]
        public virtual string Name { get; set; }

        [StringLength(256)]
        public virtual string EmailAddress { get; set; }

        [StringLength(256)]
        public virtual string NormalizedEmailAddress { get; set; }

        [StringLength(32)]
        public virtual string PhoneNumber { get; set; }

        /// <summary>
        /// Required, with a limit of 128 characters.
        /// </summary>
        [Required, StringLength(128)]
        public virtual string Password { get; set; }

        [StringLength(500)]
        public virtual string ImagePath { get; set; }

        /// <summary>用户角色类型（UserRole/UserRoleType）</summary>
        public virtual int UserType { get; set; }

        /// <summary>账号类型（Account/AccountType）</summary>
        public virtual int AccountType { get; set; }

        public virtual bool IsActive { get; set; }

        public virtual bool IsEmailConfirmed { get; set; }

        /// <summary>
        /// Call after changing UserName or EmailAddress. Invariant uppercasing turns "admin" into
        /// "ADMIN", and a null source leaves null.
        /// </summary>
        public virtual void SetNormalizedNames()
        {
            NormalizedUserName = UserName?.ToUpperInvariant();
            NormalizedEmailAddress = EmailAddress?.ToUpperInvariant();
        }
    }
}
