/*
 * Maps the user-side authorization tables: role memberships, external login keys, user claims,
 * login attempt records and extra accounts, plus role claims and permission settings granted to a
 * user or a role. Every entity here has a nullable TenantId. Most entities link by plain UserId or
 * RoleId numbers and have no navigation properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;

namespace CalrivexZero.Authorization.Base.Users
{
    [Table("Sys_UserRoles")]
    public class UserRole : CreationAuditedEntity<long>
    {
        public UserRole()
        {
        }

        public UserRole(int? tenantId, long userId, int roleId)
        {
            TenantId = tenantId;
            UserId = userId;
            RoleId = roleId;
        }

        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        public virtual int RoleId { get; set; }
    }

    [Table("Sys_UserLogins")]
    public class UserLogin : Entity<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        [Required, StringLength(128)]
        public virtual string LoginProvider { get; set; }

        [Required, StringLength(256)]
        public virtual string ProviderKey { get; set; }
    }

    [Table("Sys_UserClaims")]
    public class UserClaim : CreationAuditedEntity<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        [StringLength(256)]
        public virtual string ClaimType { get; set; }

        public virtual string ClaimValue { get; set; }
    }

    [Table("Sys_UserLoginAttempts")]
    public class UserLoginAttempt : Entity<long>
    {
        public virtual int? TenantId { get; set; }

        [StringLength(64)]
        public virtual string TenancyName { get; set; }

        public virtual long? UserId { get; set; }

        [StringLength(256)]
        public virtual string UserNameOrEmailAddress { get; set; }

        [StringLength(64)]
        public virtual string ClientIpAddress { get; set; }

        [StringLength(512)]
        public virtual string BrowserInfo { get; set; }

        public virtual int Result { get; set; }

        /// <summary>
        /// Defaults to the local server time at the moment the object is built, not when it is
        /// saved.
        /// </summary>
        public virtual DateTime CreationTime { get; set; } = DateTime.Now;
    }

    [Table("Sys_UserAccounts")]
    public class UserAccount : FullAuditedEntity<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        [StringLength(32)]
        public virtual string UserName { get; set; }

        [StringLength(256)]
        public virtual string EmailAddress { get; set; }
    }
}

namespace CalrivexZero.Authorization.Base.Roles
{
    [Table("Sys_RoleClaims")]
    public class RoleClaim : CreationAuditedEntity<long>
    {
        public virtual int? TenantId { get; set; }

        public virtual int RoleId { get; set; }

        [StringLength(256)]
        public virtual string ClaimType { get; set; }

        public virtual string ClaimValue { get; set; }
    }
}

namespace CalrivexZero.Authorization.Base.Permissions
{
    /// <summary>授权对象类型</summary>
    public enum PermissionMaster
    {
        /// <summary>
        /// These numbers are stored in PermissionSetting.Master as ints, so renumbering them
        /// changes the meaning of existing rows.
        /// </summary>
        User = 1,
        Role = 2
    }

    /// <summary>
    /// 权限设置（用户或角色）
    /// </summary>
    [Table("Sys_Permissions")]
    public class PermissionSetting : CreationAuditedEntity<long>
    {
        public virtual int? TenantId { get; set; }

        /// <summary>
        /// Name is the permission key, up to 500 characters; IsGranted stores whether it is granted
        /// or denied for that user or role.
        /// </summary>
        [Required, StringLength(500)]
        public virtual string Name { get; set; }

        public virtual bool IsGranted { get; set; }

        /// <summary>PermissionMaster</summary>
        public virtual int Master { get; set; }

        /// <summary>
        /// MasterValue holds the user's or role's key as text of up to 128 characters; Master says
        /// which kind, 1 for User and 2 for Role.
        /// </summary>
        [StringLength(128)]
        public virtual string MasterValue { get; set; }
    }
}
