/*
 * Maps three system tables: per-type id generation counters; named settings that may carry a
 * tenant and a user number; and audit log rows that record a service call's method, parameters,
 * timing, client and exception.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities;
using Abp.Domain.Entities.Auditing;

namespace CalrivexZero.Authorization.Base.SystemInfo
{
    /// <summary>
    /// 系统ID生成信息
    /// </summary>
    [Table("Sys_AppGuids")]
    public class SysAppGuid : Entity<int>
    {
        public virtual short IdType { get; set; }

        public virtual int LastId { get; set; }

        public virtual short Step { get; set; }
    }

    /// <summary>
    /// 系统配置信息
    /// </summary>
    [Table("Sys_Settings")]
    public class SysSetting : CreationAuditedEntity<long>
    {
        public SysSetting()
        {
        }

        /// <summary>
        /// Sets every column except Description; the creation audit fields are left for ABP's
        /// auditing to fill.
        /// </summary>
        public SysSetting(int? tenantId, long? userId, string name, string value, string displayName, int? type)
        {
            TenantId = tenantId;
            UserId = userId;
            Name = name;
            Value = value;
            DisplayName = displayName;
            Type = type;
        }

        public virtual int? TenantId { get; set; }

        public virtual long? UserId { get; set; }

        [Required, StringLength(256)]
        public virtual string Name { get; set; }

        /// <summary>
        /// Value is capped at 2000 characters, so a longer setting value fails Entity Framework's
        /// validation on save.
        /// </summary>
        [StringLength(2000)]
        public virtual string Value { get; set; }

        [StringLength(256)]
        public virtual string DisplayName { get; set; }

        public virtual int? Type { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }
    }

    /// <summary>
    /// 系统操作日志
    /// </summary>
    [Table("Sys_AuditLogs")]
    public class SysLog : Entity<long>
    {
        /// <summary>
        /// Unlike the settings table, TenantId here isn't nullable, so every log row carries a
        /// tenant number.
        /// </summary>
        public virtual int TenantId { get; set; }

        public virtual long? UserId { get; set; }

        [StringLength(256)]
        public virtual string ServiceName { get; set; }

        [StringLength(256)]
        public virtual string MethodName { get; set; }

        /// <summary>
        /// Parameters is capped at 1024 characters and Exception at 2000, so longer text fails
        /// validation on save.
        /// </summary>
        [StringLength(1024)]
        public virtual string Parameters { get; set; }

        public virtual DateTime ExecutionTime { get; set; }

        public virtual int ExecutionDuration { get; set; }

        [StringLength(64)]
        public virtual string ClientIpAddress { get; set; }

        [StringLength(512)]
        public virtual string BrowserInfo { get; set; }

        [StringLength(2000)]
        public virtual string Exception { get; set; }
    }
}
