// Stand-in for ASP.NET Boilerplate's entity bases (Abp.Domain.Entities, Abp.Domain.Entities.Auditing, Abp.Timing).
using System;

namespace Abp.Timing
{
    public static class Clock
    {
        public static DateTime Now => DateTime.Now;
    }
}

namespace Abp.Domain.Entities
{
    public interface IEntity<TPrimaryKey>
    {
        TPrimaryKey Id { get; set; }
    }

    public abstract class Entity<TPrimaryKey> : IEntity<TPrimaryKey>
    {
        public virtual TPrimaryKey Id { get; set; }
    }

    public abstract class Entity : Entity<int>
    {
    }

    /// <summary>软删除</summary>
    public interface ISoftDelete
    {
        bool IsDeleted { get; set; }
    }

    public interface IMayHaveTenant
    {
        int? TenantId { get; set; }
    }

    public interface IMustHaveTenant
    {
        int TenantId { get; set; }
    }
}

namespace Abp.Domain.Entities.Auditing
{
    public interface IHasCreationTime
    {
        DateTime CreationTime { get; set; }
    }

    public abstract class CreationAuditedEntity<TPrimaryKey> : Entity<TPrimaryKey>, IHasCreationTime
    {
        protected CreationAuditedEntity()
        {
            CreationTime = Timing.Clock.Now;
        }

        public virtual DateTime CreationTime { get; set; }

        public virtual long? CreatorUserId { get; set; }
    }

    public abstract class FullAuditedEntity<TPrimaryKey> : CreationAuditedEntity<TPrimaryKey>, ISoftDelete
    {
        public virtual DateTime? LastModificationTime { get; set; }

        public virtual long? LastModifierUserId { get; set; }

        public virtual bool IsDeleted { get; set; }

        public virtual long? DeleterUserId { get; set; }

        public virtual DateTime? DeletionTime { get; set; }
    }

    public abstract class FullAuditedEntity : FullAuditedEntity<int>
    {
    }
}
