/*
 * Defines the Entity Framework entities for training camps and their groups, each mapped to its
 * own Train_ table. Camps and groups use string keys with full auditing, which covers modification
 * and soft delete. The child records use int keys with creation auditing only: help links, scores,
 * logs, role cards, scene maps, role group links and portraits. Children point at a camp or group
 * through a string column such as CampNo or GroupNo. Only CampGroupInfo declares a navigation
 * property, so the other links carry no foreign key in the model and must be joined by hand in
 * queries.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities.Auditing;

namespace GartaRix.TrainingCamp
{
    /// <summary>
    /// 训练营
    /// </summary>
    [Table("Train_Camps")]
    public class CampInfo : FullAuditedEntity<string>
    {
        /// <summary>
        /// Limited to 50 characters, which both EF validation and the column length enforce.
        /// </summary>
        [StringLength(50)]
        public virtual string Name { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }

        /// <summary>Camp/State</summary>
        public virtual int CampState { get; set; }

        [StringLength(50)]
        public virtual string PackageNo { get; set; }

        /// <summary>
        /// Both times are nullable, so a camp can be stored before it has a schedule.
        /// </summary>
        public virtual DateTime? StartTime { get; set; }

        public virtual DateTime? EndTime { get; set; }

        [StringLength(500)]
        public virtual string AssessRoleNames { get; set; }

        [StringLength(200)]
        public virtual string Address { get; set; }
    }

    /// <summary>
    /// 训练营求助问题配置
    /// </summary>
    [Table("Train_CampHelps")]
    public class CampHelpInfo : CreationAuditedEntity<int>
    {
        /// <summary>
        /// Holds the Id of a CampInfo as plain text, with no navigation property.
        /// </summary>
        [StringLength(128)]
        public virtual string CampNo { get; set; }

        [StringLength(128)]
        public virtual string HelpNo { get; set; }
    }

    /// <summary>
    /// 训练营小组
    /// </summary>
    [Table("Train_CampGroups")]
    public class CampGroupInfo : FullAuditedEntity<string>
    {
        /// <summary>
        /// Foreign key column for the CampInfo navigation below. The 128 matches EF6's default
        /// length for a string key such as CampInfo.Id.
        /// </summary>
        [StringLength(128)]
        public virtual string CampNo { get; set; }

        /// <summary>
        /// Names CampNo as the key of this navigation. EF fills it when the query uses Include, as
        /// PortraitAppService does. Because it is virtual, lazy loading can also fill it where
        /// proxies are enabled.
        /// </summary>
        [ForeignKey("CampNo")]
        public virtual CampInfo CampInfo { get; set; }

        [StringLength(50)]
        public virtual string GroupName { get; set; }

        /// <summary>CampGroup/State</summary>
        public virtual int CampGroupState { get; set; }

        public virtual int Sort { get; set; }

        /// <summary>
        /// Has no StringLength, so EF maps it to an nvarchar(max) column.
        /// </summary>
        public virtual string RunningInfo { get; set; }
    }

    /// <summary>
    /// 训练营小组分数
    /// </summary>
    [Table("Train_CampGroupScores")]
    public class GroupScoreInfo : CreationAuditedEntity<int>
    {
        /// <summary>
        /// Holds a CampGroupInfo Id. A group may have several score rows, and PortraitAppService
        /// adds them up.
        /// </summary>
        [StringLength(128)]
        public virtual string GroupNo { get; set; }

        /// <summary>
        /// EF6 maps decimal to decimal(18,2) by default, so all three scores keep two decimal
        /// places.
        /// </summary>
        public virtual decimal Score { get; set; }

        public virtual decimal AudienceScore { get; set; }

        public virtual decimal PhoneScore { get; set; }
    }

    /// <summary>
    /// 训练营小组操作记录
    /// </summary>
    [Table("Train_CampGroupLogs")]
    public class GroupLogInfo : CreationAuditedEntity<int>
    {
        [StringLength(128)]
        public virtual string GroupNo { get; set; }

        [StringLength(128)]
        public virtual string RoleNo { get; set; }

        public virtual int LogType { get; set; }

        [StringLength(1000)]
        public virtual string LogContent { get; set; }

        [StringLength(500)]
        public virtual string ExtendInfo1 { get; set; }

        [StringLength(500)]
        public virtual string ExtendInfo2 { get; set; }

        [StringLength(500)]
        public virtual string ExtendInfo3 { get; set; }

        [StringLength(500)]
        public virtual string ExtendInfo4 { get; set; }

        [StringLength(500)]
        public virtual string Remark { get; set; }
    }

    /// <summary>
    /// 训练营小组角色卡片
    /// </summary>
    [Table("Train_CampGroupRoles")]
    public class GroupRoleInfo : CreationAuditedEntity<int>
    {
        /// <summary>
        /// These two link columns have no StringLength and become nvarchar(max), unlike the
        /// 128-character key links elsewhere.
        /// </summary>
        public virtual string TrainingRoleNo { get; set; }

        public virtual string CampGroupNo { get; set; }

        [StringLength(200)]
        public virtual string RoleGroupNos { get; set; }

        [StringLength(500)]
        public virtual string CustomRoles { get; set; }
    }

    /// <summary>
    /// 训练营场景配置
    /// </summary>
    [Table("Train_CampSceneMaps")]
    public class CampSceneMapInfo : CreationAuditedEntity<int>
    {
        [StringLength(128)]
        public virtual string CampNo { get; set; }

        [StringLength(100)]
        public virtual string SceneName { get; set; }

        /// <summary>
        /// Has no length limit, so it is stored as nvarchar(max).
        /// </summary>
        public virtual string PhoneQuestionNo { get; set; }
    }

    /// <summary>
    /// 训练营关联的角色组预案
    /// </summary>
    [Table("Train_CampRoleGroups")]
    public class CampRelateGroupRoleInfo : CreationAuditedEntity<int>
    {
        [StringLength(128)]
        public virtual string CampNo { get; set; }

        [StringLength(128)]
        public virtual string RoleGroupNo { get; set; }
    }

    /// <summary>
    /// 训练营小组角色画像
    /// </summary>
    [Table("Train_GroupPortraits")]
    public class GroupPortraitInfo : CreationAuditedEntity<int>
    {
        /// <summary>
        /// PortraitAppService reads a group's portraits by this column and orders them by
        /// RemarkType.
        /// </summary>
        [StringLength(128)]
        public virtual string GroupNo { get; set; }

        [StringLength(128)]
        public virtual string TrainingRoleNo { get; set; }

        /// <summary>PortraitRemark/Type</summary>
        public virtual int RemarkType { get; set; }

        /// <summary>
        /// Unbounded text, matching the nvarchar(max) Content column that the migration creates.
        /// </summary>
        public virtual string Content { get; set; }
    }
}
