/*
 * Audited entity classes for system tables: attachments, dictionary states, function menus and
 * help entries. SysState rows become dropdown options when they are filtered by TableName and
 * ColumnName. SysFunction rows are read by the permission manager, which builds a dotted
 * permission tree from PermissionName. The main menu uses FunctionType, Url, Icon, Sort and
 * NeedAuth from those rows. All four classes keep full audit fields and map to the tables named in
 * their Table attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Abp.Domain.Entities.Auditing;

namespace GartaRix.BaseInfo
{
    /// <summary>
    /// 附件信息
    /// </summary>
    [Table("Sys_AttachFiles")]
    public class SysAttachFile : FullAuditedEntity<int>
    {
        /// <summary>
        /// Only the attachment entity carries a tenant id; the other entities in this file have
        /// none.
        /// </summary>
        public virtual int TenantId { get; set; }

        [StringLength(32)]
        public virtual string AttachNo { get; set; }

        [StringLength(100)]
        public virtual string FileTitle { get; set; }

        [StringLength(100)]
        public virtual string FileName { get; set; }

        [StringLength(1000)]
        public virtual string FilePath { get; set; }

        [StringLength(10)]
        public virtual string FileExt { get; set; }

        [StringLength(50)]
        public virtual string TableName { get; set; }

        [StringLength(50)]
        public virtual string ColumnName { get; set; }

        [StringLength(50)]
        public virtual string SourceKey { get; set; }

        [StringLength(500)]
        public virtual string Description { get; set; }
    }

    /// <summary>
    /// 系统字典（状态）
    /// </summary>
    [Table("Sys_States")]
    public class SysState : FullAuditedEntity<int>
    {
        [StringLength(32)]
        public virtual string StateNo { get; set; }

        [StringLength(50)]
        public virtual string StateName { get; set; }

        /// <summary>
        /// TableName and ColumnName together pick out one dictionary. For example, "Camp"/"State"
        /// is the list of camp states used for dropdowns.
        /// </summary>
        [StringLength(50)]
        public virtual string TableName { get; set; }

        [StringLength(50)]
        public virtual string ColumnName { get; set; }

        /// <summary>
        /// Becomes the option value; the QueryAppService camp-state overload that takes a states
        /// array filters on this value.
        /// </summary>
        [StringLength(50)]
        public virtual string CodeValue { get; set; }

        /// <summary>
        /// Becomes the visible option text. Options are listed in Id order, so insertion order sets
        /// display order.
        /// </summary>
        [StringLength(100)]
        public virtual string DisplayValue { get; set; }
    }

    /// <summary>
    /// 系统功能菜单
    /// </summary>
    [Table("Sys_Functions")]
    public class SysFunction : FullAuditedEntity<int>
    {
        [Required, StringLength(50)]
        public virtual string FunctionNo { get; set; }

        [StringLength(50)]
        public virtual string ParentNo { get; set; }

        [StringLength(50)]
        public virtual string FunctionName { get; set; }

        /// <summary>
        /// A dotted name whose prefix before the last dot names the parent permission. For example,
        /// "Pages.Camp.List" hangs under "Pages.Camp". Rows with an empty value produce no
        /// permission and no menu item.
        /// </summary>
        [StringLength(500)]
        public virtual string PermissionName { get; set; }

        /// <summary>1:目录 2:菜单 3:按钮 9:不显示</summary>
        public virtual int FunctionType { get; set; }

        [StringLength(50)]
        public virtual string Controller { get; set; }

        [StringLength(50)]
        public virtual string Action { get; set; }

        /// <summary>
        /// Stored without a leading slash; the menu builder adds "/" for FunctionType 2 only.
        /// </summary>
        [StringLength(200)]
        public virtual string Url { get; set; }

        [StringLength(50)]
        public virtual string Icon { get; set; }

        [StringLength(100)]
        public virtual string Class { get; set; }

        [StringLength(100)]
        public virtual string Script { get; set; }

        /// <summary>
        /// Orders siblings when the tree is built and becomes the menu item's Order.
        /// </summary>
        public virtual int Sort { get; set; }

        /// <summary>
        /// Rows are processed in ascending Depth, so a parent must have a lower Depth than its
        /// children. Otherwise the parent is not yet in the dictionary and the child gets no
        /// parent.
        /// </summary>
        public virtual int Depth { get; set; }

        /// <summary>
        /// When false, a directory or menu shows for every user, with no grant needed.
        /// </summary>
        public virtual bool NeedAuth { get; set; }
    }

    /// <summary>
    /// 系统帮助
    /// </summary>
    [Table("Sys_SysHelps")]
    public class SysHelp : FullAuditedEntity<int>
    {
        /// <summary>帮助类别（SysHelp/Classification）</summary>
        [StringLength(50)]
        public virtual string Classification { get; set; }

        [StringLength(50)]
        public virtual string FunctionNo { get; set; }

        [StringLength(100)]
        public virtual string HelpTitle { get; set; }

        [StringLength(100)]
        public virtual string HelpKeyWords { get; set; }

        public virtual string HelpContent { get; set; }

        public virtual int Sequence { get; set; }
    }
}
