/*
 * Seeds tenant-level configuration rows for tenant 1: the default language, service addresses,
 * upload paths and limits, page texts, and portrait and report parameters. Each entry goes through
 * AddSettingIfNotExists, which skips a name already stored for that tenant without a user. Reruns
 * therefore keep values edited since and add only new names. Rows are saved one at a time.
 */
using System.Linq;
using Abp.Localization;
using CalrivexZero.Authorization.Base.SystemInfo;
using GartaRix.EF;

namespace GartaRix.SeedData
{

    /// <summary>
    /// 创建默认配置信息
    /// </summary>
    public class DefaultSettingsCreator
    {
        private readonly GartaRixDbContext _context;

        public DefaultSettingsCreator(GartaRixDbContext context)
        {
            _context = context;
        }

        public void Create()
        {
          


            #region 默认语言
            //默认语言  zh-Hans
            AddSettingIfNotExists("默认语言", LocalizationSettingNames.DefaultLanguage, "zh-Hans", "默认语言", 0);
            #endregion

            #region 平台数据中心域名
            //WEIP
            AddSettingIfNotExists("平台数据中心域名", "WEDATACENTERIP", "http://melsafen.com:5025/", "智慧演练平台数据中心域名");
            #endregion

            #region 平台推演引擎域名
            //WEIP
            AddSettingIfNotExists("平台推演引擎域名", "WEENGINEIP", "http://melsafen.com:5026/", "智慧演练平台推演引擎域名");
            #endregion

            #region 文件存储路径设置
            //登陆页面存储的基础路径
            AddSettingIfNotExists("登陆页面背景路径", "LOGINPAGEPATH", "/Content/Image/Upload/", "登陆页面背景的基础路径", 2);
            //主页面存储的基础路径
            AddSettingIfNotExists("主页面背景路径", "HOMEPAGEPATH", "/Content/Image/Upload/", "主页面背景的基础路径", 2);
            #endregion

            #region 配置是否开启接受通知
            // Type 2 is passed here and for the two background paths. The default language passes
            // 0, and the rest keep the default type 1.
            AddSettingIfNotExists("是否开启接受通知", "RECEIVENOTIFICATIONS", "true", "是否开启接受通知（true:开启、false:禁用)", 2);
            #endregion

            #region 系统设置-是否多语言
            AddSettingIfNotExists("是否多语言", "MULTILANGUAGES", "Y", "是：Y;否：N");
            #endregion

            #region 登陆页面配置

            AddSettingIfNotExists("系统平台名称", "SYSTEMNAME", "多角色多组竞赛演练系统", null);

            #endregion
            #region 上传文件设置
            //上传的文件默认存储路劲

            AddSettingIfNotExists("文件路径", "SYSTEMDOWNLOADPATH", "Download/AttachFiles", "上传文件默认路径");

            //允许上传的文件类型

            AddSettingIfNotExists("文件类型", "SYSTEMUPLOADFILEEXT", "jpg,png,pdf,xlsx,xls,doc,docx,zip,rar,mp3,mp4", "系统允许上传的文件类型");

            //允许上传的文件大小

            AddSettingIfNotExists("单文件文件大小(单位：兆)", "SYSTEMUPLOADFILEMAXSIZE", "10", "系统允许上传的单个文件最大值（最小1M、最大100M、非法值取10M）");

            #endregion
            #region 创建用户时初始化的密码
            AddSettingIfNotExists("用户默认密码", "SYSTEMUSERPASSWORD", "111222", "新创建用户初始密码");
            #endregion
            #region 页面底部内容
            AddSettingIfNotExists("页面底部", "HTMLPAGEFOOTER", "<strong>Copyright © 2019 <a href='#'>CALRIVEX.Net</a>.</strong> All Rights Reserved.", "页面底部内容");
            #endregion

            #region 系统生成的GUID的前缀
            AddSettingIfNotExists("GUID前缀", "SystemRecordIdPrefix", "JY2", "系统生成的GUID前缀");

            #endregion

            #region 画像参数设置
            #region 前端画像设置界面参数


            AddSettingIfNotExists("画像图表颜色", "PORTRAITCOLOR", "#1E90FF,#666", "画像图表颜色");//画像图片显示颜色，多个用逗号隔开

            // The value holds two comma-separated label groups separated by a vertical bar.
            AddSettingIfNotExists("四功五力标签", "SIGONGWULITAG", "对上级,对下级,对相关单位,对媒体|协调力,决策力,掌控力,舆论引导力,研判力", "四功五力标签");

            // Two ascending thresholds between 0 and 100, as the description text requires.
            AddSettingIfNotExists("评估报告标签能力值", "REPORTTAGLEVEL", "30,70", "四功五力标签能力值。0-100内数字从小到大用,分隔。");



            #endregion
            #endregion


            #region 培训营设置界面参数

            AddSettingIfNotExists("培训营检查关联角色(全局控制)", "EVALCHECKROLE", "N", "是：Y;否：N");//检查是否关联角色

            #endregion




            #region 评估报告输出信息设置

            AddSettingIfNotExists("评估报告名称", "REPORTNAME", "智慧推演平台演练评估报告", "评估报告名称");
            AddSettingIfNotExists("评估报告公司名称", "REPORTCOMPANY", "tormelin", "评估报告公司名称");
            #endregion
        }



        /// <summary>
        /// A null tenantId becomes 1, and no call here passes one, so every row goes to tenant 1.
        /// The duplicate check covers name, tenant and a null UserId, so user-level rows with the
        /// same name do not block the insert.
        /// </summary>
        private void AddSettingIfNotExists(string displayName, string name, string value, string desc = null, int? type = 1, int? tenantId = null)
        {
            if (tenantId == null)
            {
                tenantId = 1;
            }
             if (_context.Settings.Any(s => s.Name == name && s.TenantId == tenantId && s.UserId == null))
            {
                return;
            }

            var setting = new SysSetting(tenantId,null,name, value, displayName, type);

            // A null desc falls back to the display name, so SYSTEMNAME gets 系统平台名称 as its
            // description.
            setting.Description = desc ?? displayName;

            _context.Settings.Add(setting);
            _context.SaveChanges();
        }
    }
}
