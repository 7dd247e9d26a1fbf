/*
 * Defines the Entity Framework context for the application: each IDbSet property adds an entity
 * type to the model and gives repositories a queryable table, alongside the Tenant, Role and User
 * model inherited from CalrivexZeroDbContext. Four constructors choose the connection source, and
 * OnModelCreating runs the base model setup before turning off cascade deletes across the model.
 */
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using CalrivexZero.EntityFramework;
using GartaRix.MultiTenancy;
using GartaRix.Authorization.Roles;
using GartaRix.Authorization.Users;
using GartaRix.BasicInfo;
using GartaRix.TrainingCamp;
using TempInfo = GartaRix.BasicInfo.TempInfo;

namespace GartaRix.EF
{
    /// <summary>
    /// The Tenant, Role and User types close the generic base, so those entities live in the same
    /// context and database as the sets declared here.
    /// </summary>
    public class GartaRixDbContext : CalrivexZeroDbContext<Tenant, Role, User>
    {
        /* Define a DbSet for each entity of the application */
        /// <summary>
        /// 角色信息
        /// </summary>
        public IDbSet<TrainingRoleInfo> TrainingRoleInfos { get; set; }

        public IDbSet<TrainingRoleGroupInfo> TrainingRoleGroupInfos { get; set; }

        public IDbSet<TrainingGroupRelateRoleInfo> TrainingGroupRelateRoleInfos { get; set; }

        /// <summary>
        /// 卡片信息
        /// </summary>
        public IDbSet<TempInfo> TempInfos { get; set; }

        /// <summary>
        /// 学员求助信息
        /// </summary>
        public IDbSet<StudentHelpInfo> StudentHelpInfos { get; set; }

        /// <summary>
        /// 画像标签信息
        /// </summary>
        public IDbSet<PortraitRemarkInfo> PortraitRemarkInfos { get; set; }

        /// <summary>
        /// 话务问题信息
        /// </summary>
        public IDbSet<PhoneQuestionInfo> PhoneQuestionInfos { get; set; }

        /// <summary>
        /// 话务答案信息
        /// </summary>
        public IDbSet<PhoneAnswerInfo> PhoneAnswerInfos { get; set; }

        /// <summary>
        /// 训练营信息
        /// </summary>
        public IDbSet<CampInfo> CampInfos { get; set; }

        /// <summary>
        /// 训练营求助问题配置
        /// </summary>
        public IDbSet<CampHelpInfo> CampHelpInfos { get; set; }

        /// <summary>
        /// 训练营小组配置
        /// </summary>
        public IDbSet<CampGroupInfo> CampGroupInfos { get; set; }

        /// <summary>
        /// 训练营小组分数记录
        /// </summary>
        public IDbSet<GroupScoreInfo> GroupScoreInfos { get; set; }

        /// <summary>
        /// 训练营小组操作记录日志
        /// </summary>
        public IDbSet<GroupLogInfo> GroupLogInfos { get; set; }

        /// <summary>
        /// 训练营小组角色卡片记录
        /// </summary>
        public IDbSet<GroupRoleInfo> GroupRoleInfos { get; set; }

        /// <summary>
        /// 训练营场景配置信息表
        /// </summary>
        public IDbSet<CampSceneMapInfo> CampSceneMapInfos { get; set; }

        /// <summary>
        /// 训练营场景配置关联角色表
        /// </summary>
        public IDbSet<CampRelateGroupRoleInfo> CampRelateGroupRoleInfos { get; set; }

        /// <summary>
        /// 训练营小组角色画像
        /// </summary>
        public IDbSet<GroupPortraitInfo> GroupPortraitInfos { get; set; }

        #region 基础数据

        /// <summary>
        /// These four sets give their types in full from GartaRix.BaseInfo, a namespace that is not
        /// imported and differs from the imported GartaRix.BasicInfo.
        /// </summary>
        public IDbSet<GartaRix.BaseInfo.SysAttachFile> SysAttachFiles { get; set; }

        public IDbSet<GartaRix.BaseInfo.SysState> SysStates { get; set; }

        public IDbSet<GartaRix.BaseInfo.SysFunction> SysFunctions { get; set; }

        public IDbSet<GartaRix.BaseInfo.SysHelp> SysHelps { get; set; }    
        #endregion
        
        

        /// <summary>
        /// Passes the name Default to the base as the connection string name.
        /// </summary>
        public GartaRixDbContext()
            : base("Default")
        {

        }

        /// <summary>
        /// Accepts either a connection string name or a full connection string.
        /// </summary>
        public GartaRixDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
            
        }

        /// <summary>
        /// Same as the next constructor with contextOwnsConnection set to false, so the caller
        /// stays responsible for closing the connection.
        /// </summary>
        public GartaRixDbContext(DbConnection existingConnection)
            : base(existingConnection, false)
        {
            
        }

        public GartaRixDbContext(DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
            
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The base model setup must still run here, or its configuration would be lost.
            base.OnModelCreating(modelBuilder);
            // With both cascade-delete conventions removed, deleting a principal row no longer
            // deletes its dependents in the database; callers must remove or reassign dependent
            // rows first, or the delete fails on the foreign key.
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>(); 
            modelBuilder.Conventions.Remove<ManyToManyCascadeDeleteConvention>(); 
        }
    }
}
