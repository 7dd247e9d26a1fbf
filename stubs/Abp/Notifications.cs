// Stand-in for ASP.NET Boilerplate's notification entities (Abp.Notifications) and the names that the seed reads
// (Abp.Localization, Abp.MultiTenancy).
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;

namespace Abp.Notifications
{
    public enum NotificationSeverity : byte
    {
        /// <summary>
        /// Only Info is defined here; ABP's enum also has Success, Warn, Error and Fatal.
        /// </summary>
        Info = 0
    }

    /// <summary>通知定义</summary>
    [Table("Sys_Notifications")]
    public class NotificationInfo : CreationAuditedEntity<Guid>
    {
        [Required, StringLength(96)]
        public virtual string NotificationName { get; set; }

        public virtual string Data { get; set; }

        public virtual NotificationSeverity Severity { get; set; }
    }

    [Table("Sys_NotificationTenants")]
    public class TenantNotificationInfo : CreationAuditedEntity<Guid>
    {
        public virtual int? TenantId { get; set; }

        [Required, StringLength(96)]
        public virtual string NotificationName { get; set; }

        public virtual string Data { get; set; }

        public virtual NotificationSeverity Severity { get; set; }
    }

    [Table("Sys_NotificationUsers")]
    public class UserNotificationInfo : Entity<Guid>
    {
        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        public virtual Guid TenantNotificationId { get; set; }

        /// <summary>
        /// This is a plain int here, where ABP uses its UserNotificationState enum (Unread 0, Read
        /// 1).
        /// </summary>
        public virtual int State { get; set; }

        public virtual DateTime CreationTime { get; set; } = DateTime.Now;
    }

    [Table("Sys_NotificationSubscriptions")]
    public class NotificationSubscriptionInfo : CreationAuditedEntity<Guid>
    {
        public virtual int? TenantId { get; set; }

        public virtual long UserId { get; set; }

        [StringLength(96)]
        public virtual string NotificationName { get; set; }

        [StringLength(250)]
        public virtual string EntityTypeName { get; set; }

        [StringLength(96)]
        public virtual string EntityId { get; set; }
    }
}

namespace Abp.Localization
{
    public static class LocalizationSettingNames
    {
        public const string DefaultLanguage = "Abp.Localization.DefaultLanguageName";
    }
}

namespace Abp.MultiTenancy
{
    public enum MultiTenancySides
    {
        Tenant = 1,
        Host = 2
    }
}
