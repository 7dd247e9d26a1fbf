// Stand-in for ASP.NET Boilerplate's entity bases (Abp.Domain.Entities, Abp.Domain.Entities.Auditing, Abp.Timing).
using System;

namespace Abp.Timing
{
    public static class Clock
    {
        /// <summary>
        /// Always local DateTime.Now; ABP's Clock goes through a replaceable Provider.
        /// </summary>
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

    /// <summary>软删除</summary>
    public interface ISoftDelete
    {
        bool IsDeleted { get; set; }
    }
}

namespace Abp.Domain.Entities.Auditing
{
    public abstract class CreationAuditedEntity<TPrimaryKey> : Entity<TPrimaryKey>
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
}
