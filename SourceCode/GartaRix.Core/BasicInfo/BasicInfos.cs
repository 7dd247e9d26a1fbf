/*
 * Audited entity classes for the training drill's basic data, each mapped to a Bs_ table. The data
 * covers drill roles, role group plans and their role links, cards, student help entries, portrait
 * tags, and phone questions and answers. Several of them use string keys. The help and question
 * entities feed dropdowns in QueryAppService. The type fields hold code values from the SysState
 * dictionaries named in their comments.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities.Auditing;

namespace GartaRix.BasicInfo
{
    /// <summary>
    /// 演练角色
    /// </summary>
    [Table("Bs_TrainingRoles")]
    public class TrainingRoleInfo : FullAuditedEntity<string>
    {
        [StringLength(50)]
        public virtual string RoleName { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }

        /// <summary>
        /// Orders roles when they are listed.
        /// </summary>
        public virtual int Sort { get; set; }
    }

    /// <summary>
    /// 演练角色组预案
    /// </summary>
    [Table("Bs_TrainingRoleGroups")]
    public class TrainingRoleGroupInfo : FullAuditedEntity<string>
    {
        [StringLength(50)]
        public virtual string GroupName { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }
    }

    /// <summary>
    /// 角色组预案关联的角色
    /// </summary>
    [Table("Bs_TrainingGroupRelateRoles")]
    public class TrainingGroupRelateRoleInfo : CreationAuditedEntity<int>
    {
        /// <summary>
        /// Both link columns are 128-character strings, and only creation is audited on this table.
        /// </summary>
        [StringLength(128)]
        public virtual string RoleGroupNo { get; set; }

        [StringLength(128)]
        public virtual string TrainRoleNo { get; set; }
    }

    /// <summary>
    /// 卡片信息
    /// </summary>
    [Table("Bs_TempInfos")]
    public class TempInfo : CreationAuditedEntity<int>
    {
        [StringLength(100)]
        public virtual string Name { get; set; }

        /// <summary>
        /// Has no StringLength, so this model puts no limit on card content length.
        /// </summary>
        public virtual string Content { get; set; }
    }

    /// <summary>
    /// 学员求助信息
    /// </summary>
    [Table("Bs_StudentHelps")]
    public class StudentHelpInfo : FullAuditedEntity<string>
    {
        /// <summary>
        /// Option text in the student help dropdown; the string Id is the option value.
        /// </summary>
        [StringLength(100)]
        public virtual string Name { get; set; }

        [StringLength(1000)]
        public virtual string Content { get; set; }

        /// <summary>
        /// Sets the order of the student help dropdown.
        /// </summary>
        public virtual int Sort { get; set; }
    }

    /// <summary>
    /// 画像标签信息
    /// </summary>
    [Table("Bs_PortraitRemarks")]
    public class PortraitRemarkInfo : FullAuditedEntity<int>
    {
        /// <summary>PortraitRemark/Type</summary>
        public virtual int RemarkType { get; set; }

        [StringLength(1000)]
        public virtual string Content { get; set; }
    }

    /// <summary>
    /// 话务问题信息
    /// </summary>
    [Table("Bs_PhoneQuestions")]
    public class PhoneQuestionInfo : FullAuditedEntity<string>
    {
        /// <summary>PhoneQuestion/Type</summary>
        public virtual int QuestionType { get; set; }

        /// <summary>
        /// Used as the option text in the question dropdown, which lists questions oldest first.
        /// </summary>
        [StringLength(1000)]
        public virtual string Question { get; set; }
    }

    /// <summary>
    /// 话务答案信息
    /// </summary>
    [Table("Bs_PhoneAnswers")]
    public class PhoneAnswerInfo : FullAuditedEntity<int>
    {
        [StringLength(128)]
        public virtual string QuestionNo { get; set; }

        /// <summary>PhoneAnswer/Type</summary>
        public virtual int AnswerType { get; set; }

        /// <summary>
        /// Limited to 1000 characters, like the question text.
        /// </summary>
        [StringLength(1000)]
        public virtual string Answer { get; set; }
    }
}
