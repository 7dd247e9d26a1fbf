/*
 * Rebuilds the menu and permission tree in Sys_Functions on every run and regenerates two source
 * files from it. Create truncates the table and inserts the root node. Camp, Basic and System then
 * add catalogs, menus and buttons through wrapper methods that all end in CreateFunctions.
 * CreateFunctions saves a row when none with the same number and parent exists, and it derives the
 * dotted permission name and depth from the parent row. Because a child looks its parent up in the
 * database, parents must be created first. Each call also appends to the PermissionStr and LangStr
 * buffers, which Write turns into the PermissionNames class and a section of the localization XML
 * under the SourceCode folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Abp.MultiTenancy;
using CalrivexZero.Authorization.Base;
using CalrivexZero.Authorization.Base.SystemInfo;
using CalrivexZero.EntityFramework;
using GartaRix.Authorization;
using GartaRix.BaseInfo;
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 默认系统功能配置
    /// </summary>
    public class DefaultFunctionsCreator
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// Constant names already written to LangStr, so each name gets one localization entry even
        /// if CreateFunctions reaches it again.
        /// </summary>
        private List<string> LangList { get; set; }

        /// <summary>
        /// Localization XML lines collected by CreateFunctions. It starts with two line breaks so
        /// the block that WriteLang splices in begins on a fresh line after the start marker.
        /// </summary>
        private string LangStr { get; set; }  
        
        /// <summary>
        /// C# const declarations, one line per CreateFunctions call, which WritePermission wraps
        /// into the PermissionNames class.
        /// </summary>
        private string PermissionStr { get; set; }

        public DefaultFunctionsCreator(GartaRixDbContext context)
        {
            _context = context;
            LangStr = "\r\n\r\n";
            PermissionStr = "";
            LangList=new List<string>();
        }
        

        /// <summary>
        /// 菜单设置
        /// 相关目录及文档批量对应修改
        /// </summary>
        public void Create()
        {
            //清空表，重新生成
            _context.Database.ExecuteSqlCommand("TRUNCATE TABLE [dbo].[Sys_Functions]");
            
            #region 【 以下为测试类系统菜单配置 】

            //基础菜单
            CreateFunctions("HTSystem", "后台管理系统", "0", 1, "Index", "Home", "", "fas fa-home", 0, "", "", false, "Pages", 0);

            #region 演练培训训练营
            // The sections run after the root row because each catalog names HTSystem as its
            // parent, and CreateFunctions throws when a parent number has no row. The root itself
            // passes path Pages and depth 0, so its permission name is Pages. Since the table was
            // just truncated, the existence check only matches rows added earlier in this run.
            Camp();
            #endregion

            #region 基础信息管理
            Basic();
            #endregion

            #region 系统管理
            System();
            #endregion

            #endregion  

            // Write runs last because it consumes the text gathered by every CreateFunctions call
            // above. An exception in any section stops the run before either file is touched.
            Write();
        }


        #region 演练培训训练营
        /// <summary>
        /// Builds the TrainMg catalog (sort 10) and its menus. It needs the HTSystem row, so it
        /// only works after the root is in place. Permission names follow the parent chain: CampMg
        /// becomes Pages.TrainMg.CampMg at depth 2, and its Query button becomes
        /// Pages.TrainMg.CampMg.Query at depth 3.
        /// </summary>
        public void Camp()
        {
            //目录
            CreateCatalog("TrainMg", "HTSystem", "演练培训实施", 10, "fa fa-cogs");

            #region 【演练培训营管理】
            CreateMenu("CampMg", "TrainMg", "演练培训营管理", 1, "Camp", "Train");
            // CampMg's CRUD buttons use the Camp API segment, so Create gets
            // /api/services/app/Camp/Create and the name 添加工程.
            CreateBtn_Curd("CampMg", "工程","Camp");
            // These buttons pass their own script and route, so Group goes to
            // /api/services/app/Camp/Group rather than the default CampMg/Group.
            CreateBtn_Other("Group", "CampMg", "分组管理", 4, "iconfont icon-user-group", "btnGroup", "Camp/Group");
            CreateBtn_Other("Attach", "CampMg", "附件配置/电话", 6, "iconfont icon-paperclip", "btnAttach", "Camp/AttachFile");
            // Question, RunMg and DetailMg are stored as hidden type 9 rows with empty script and
            // URL. They still get permission constants and localization entries.
            CreateBtn_NotShow("Question", "CampMg", "配置电话提问", 6, "iconfont icon-news", "", "");
            CreateBtn_Other("Tag", "CampMg", "标签配置", 7, "iconfont icon-tag", "btnTag", "Camp/BehaviorTag");
            CreateBtn_Other("Role", "CampMg", "角色预案", 8, "iconfont icon-process", "btnRole", "Camp/RoleGroup");
            CreateBtn_NotShow("RunMg", "CampMg", "运行管理", 9, "iconfont icon-training", "", "");
            CreateBtn_NotShow("DetailMg", "CampMg", "运行详情", 10,  "iconfont icon-news", "", "");
            #endregion

            #region 【演练培训训练营对应训练组管理】

            // GroupMg is a hidden menu. Because CreateMenu_NotShow is called directly, its URL
            // stays the empty default instead of becoming Train/Group.
            CreateMenu_NotShow("GroupMg", "TrainMg", "演练培训营分组管理", 1, "Group", "Train");
            CreateBtn_Curd("GroupMg", "分组", "CampGroup");
            #endregion

            #region [演练培训实施管理]
            // EvalMg gets only a menu row, with the URL Train/Eval built from its controller and
            // action, and no buttons.
            CreateMenu("EvalMg", "TrainMg", "演练培训营演练实施", 2, "Eval", "Train");
            #endregion

            #region [演练培训营画像管理]
            CreateMenu("PortraitMg", "TrainMg", "演练培训营画像", 3, "Portrait", "Train");
            // PortraitMg gets a hidden Query at sort 0 and a Generate button. The defaults give
            // Generate the script btnGenerate, the icon far fa-plus-square and the URL
            // /api/services/app/PortraitMg/Generate.
            CreateBtn_Query("PortraitMg", 0);
            CreateBtn_Other("Generate", "PortraitMg", "生成画像", 1);
            #endregion

        }
        #endregion

        #region 基础信息管理
        /// <summary>
        /// Builds the BasicMg catalog (sort 20) with five menus. Each menu gets the Query, Create,
        /// Update and Delete set, whose API URLs use the third argument, e.g.
        /// /api/services/app/TrainingRole/Update.
        /// </summary>
        public void Basic()
        {
            //目录
            CreateCatalog("BasicMg", "HTSystem", "基础信息管理", 20, "fa fa-cogs");

            #region 【演练角色管理】
            CreateMenu("TrainingRoleMg", "BasicMg", "演练角色管理", 1, "Role", "Basic");
            CreateBtn_Curd("TrainingRoleMg", "角色","TrainingRole");
            #endregion

            #region 【演练角色组预案管理】
            CreateMenu("GroupRoleMg", "BasicMg", "演练角色组预案管理", 2, "GroupRole", "Basic");
            CreateBtn_Curd("GroupRoleMg", "预案","TrainingRoleGroup");
            #endregion

            #region 【画像信息管理】
            CreateMenu("PortraitRemarkMg", "BasicMg", "画像预置信息管理", 3, "PortraitRemark", "Basic");
            CreateBtn_Curd("PortraitRemarkMg", "信息", "PortraitRemark");
            #endregion

            #region 【学员提示语管理】
            CreateMenu("StudentHelpMg", "BasicMg", "学员提示信息管理", 4, "StudentHelp", "Basic");
            CreateBtn_Curd("StudentHelpMg", "提示","StudentHelp");
            #endregion

            #region 【电话提问管理】
            CreateMenu("PhoneQuestionMg", "BasicMg", "电话提问信息管理", 5, "PhoneQuestion", "Basic");
            CreateBtn_Curd("PhoneQuestionMg", "提问", "PhoneQuestion");
            #endregion

        }

        #endregion

        #region 系统管理

        /// <summary>
        /// Builds the SystemMg catalog (sort 100), then two entries placed directly under HTSystem
        /// with sorts 101 and 102, so they sort after the three catalogs.
        /// </summary>
        private void System()
        {
            //目录
            CreateCatalog("SystemMg", "HTSystem", "系统信息维护", 100, "fa fa-cogs");

            #region 【租户管理】
            // TenantMg passes host as its script argument and keeps the default icon. Its URL is
            // BaseSystem/SysTenants.
            CreateMenu("TenantMg", "SystemMg", "租户信息管理", 0, "SysTenants", "BaseSystem", "host");
            CreateBtn_Curd("TenantMg", "租户","Tenants");
            #endregion

            #region 【角色管理】
            CreateMenu("RoleMg", "SystemMg", "角色信息管理", 1, "SysRoles", "BaseSystem", "", "fa fa-users");
            CreateBtn_Curd("RoleMg", "角色", "Roles");
            // Auth is created under both RoleMg and UserMg. The lookup in CreateFunctions matches
            // number and parent together, so two rows are stored, Pages.SystemMg.RoleMg.Auth and
            // Pages.SystemMg.UserMg.Auth, each with the default script btnAuth.
            CreateBtn_Other("Auth", "RoleMg", "角色授权", 4, "fa fa-cog", null, "Roles/Auth");
            #endregion

            #region 【用户管理】
            CreateMenu("UserMg", "SystemMg", "用户信息管理", 2, "SysUsers", "BaseSystem", "", "fa fa-user");
            CreateBtn_Curd("UserMg", "用户","Users");
            CreateBtn_Other("Auth", "UserMg", "用户授权", 4, "fa fa-cog", null, "Users/Auth");
            CreateBtn_Other("ResetPassword", "UserMg", "重置密码", 5, "fa fa-lock", "btnResetPwd", "Users/ResetPassword");
            CreateBtn_Other("ResetLock", "UserMg", "解除锁定", 5, "fa fa-unlock", "btnResetLock", "Users/ResetLock");
            #endregion

            #region 【系统字典管理】
            CreateMenu("StateMg", "SystemMg", "系统字典信息管理", 3, "SysStates", "BaseSystem", "", "fa fa-book");
            CreateBtn_Curd("StateMg", "字典","States");
            #endregion

            #region 【系统配置管理】
            CreateMenu("SettingMg", "SystemMg", "系统配置信息管理", 4, "SysSettings", "BaseSystem", "", "fa fa-cog");
            // SettingMg gets only Query and Update, and Update points at
            // /api/services/app/Settings/Update.
            CreateBtn_Query("SettingMg", 0);
            CreateBtn_Update("配置", "SettingMg", 2, "Settings");
            #endregion

            #region 【系统帮助管理】
            CreateMenu("HelpMg", "SystemMg", "系统帮助信息管理", 5, "SysHelps", "BaseSystem", "", "fa fa-question");
            CreateBtn_Curd("HelpMg", "帮助","Helps");
            #endregion

            #region 【菜单管理】
            CreateMenu("FunctionMg", "SystemMg", "功能菜单管理", 6, "SysFunctions", "BaseSystem", "", "fa fa-server");
            CreateBtn_Curd("FunctionMg", "菜单","Functions");
            CreateBtn_Other("MoveUp", "FunctionMg", "上移菜单", 4, "fa fa-arrow-up", "btnMoveUp", "Functions/MoveUp");
            CreateBtn_Other("MoveDown", "FunctionMg", "下移菜单", 5, "fa fa-arrow-down", "btnMoveDown", "Functions/MoveDown");
            CreateBtn_Other("Refresh", "FunctionMg", "刷新菜单", 6, "fa fa-retweet", "btnRefresh", "Functions/Refresh");
            #endregion

            #region 【日志管理】
            CreateMenu("LogMg", "SystemMg", "系统日志管理", 7, "SysLogs", "BaseSystem", "", "fa fa-list-alt");
            CreateBtn_Query("LogMg", 0);
            #endregion

            #region 【添加用户系统帮助信息】
            //添加用户系统帮助信息
            CreateMenu("UserHelpInfo", "HTSystem", "系统帮助信息", 101, "Index", "Help", "", "fa fa-question");
            #endregion
            #region 【用户系统配置功能添加】

            // isShow false routes this menu through CreateMenu_NotShow as type 9. With url null
            // and empty controller and action, CreateMenu sets its URL to "/".
            CreateMenu("UserSysSetting", "HTSystem", "用户配置", 102, "", "", "", "fa fa-cogs", "", null, true, false);
            // These four buttons pass isShow false, so they are stored hidden but keep their
            // /api/services/app/Settings/... URLs and _Admin_ scripts.
            CreateBtn_Other("LoginImage", "UserSysSetting", "配置登陆页背景", 1, "fa fa-cog", "_Admin_btnLoginImage", "Settings/LoginImage"
            , false);
            CreateBtn_Other("HomeImage", "UserSysSetting", "配置主页背景", 2, "fa fa-cog", "_Admin_btnHomeImage", "Settings/HomeImage", false);
            CreateBtn_Other("RefreshCache", "UserSysSetting", "刷新缓存", 3, "fa fa-recycle", "_Admin_btnCache", "Settings/CacheRefresh", false);
            CreateBtn_Other("RefreshLang", "UserSysSetting", "刷新语言包", 4, "fa fa-recycle", "_Admin_btnLang", "Settings/LangRefresh", false);
            #endregion

        }
        #endregion


        #region 创建按钮及菜单统一方法

        /// <summary>
        /// 创建按钮Curd
        /// </summary>
        /// <param name="parentNo"></param>
        /// <param name="funName"></param>
        private void CreateBtn_Curd(string parentNo,string funName, string url = null)
        {
           // Fixed sorts 0 to 3: a hidden Query, then Create, Update and Delete named 添加, 修改 and
           // 删除 plus funName. A null url makes each API path use parentNo instead.
           CreateBtn_Query(parentNo, 0);
           CreateBtn_Create(funName, parentNo,1, url);
           CreateBtn_Update(funName, parentNo, 2, url);
           CreateBtn_Delete(funName, parentNo, 3, url);
        }
        /// <summary>
        /// 其他按钮
        /// </summary>
        /// <param name="funNo"></param>
        /// <param name="parentNo"></param>
        /// <param name="funName"></param>
        /// <param name="sort"></param>
        /// <param name="icon"></param>
        /// <param name="script"></param>
        /// <param name="url"></param>
        /// <param name="isShow">True:展示 False：不展示</param>
        /// <param name="isApiUrl"></param>
        private void CreateBtn_Other(string funNo,string parentNo,string funName,int sort, string icon = "far fa-plus-square", string script = null, string url = null, bool isShow=true, bool isApiUrl = true)
        {
            // Defaults come from funNo and parentNo: Generate under PortraitMg yields the script
            // btnGenerate and the URL PortraitMg/Generate. When isApiUrl is true, the prefix
            // /api/services/app/ is added to explicit URLs as well as derived ones.
            script = script ?? "btn" + funNo;
            url = url ?? parentNo + "/" + funNo;
            url = isApiUrl ? "/api/services/app/" + url : url;
            // isShow chooses between a type 3 button row and a hidden type 9 row. Both receive the
            // same URL and script.
            if (isShow)
            {
                CreateBtn(funNo, parentNo, funName, sort, url, icon, script);
            }
            else
            {
                CreateBtn_NotShow(funNo, parentNo, funName, sort, icon, script, url);
            }
        }

        /// <summary>
        /// Shown catalogs are stored as type 1 with empty action, controller and URL, and hidden
        /// ones as type 9. Parameter s becomes the script and c the CSS class.
        /// </summary>
        private void CreateCatalog(string funNo, string parentNo, string funName, int sort, string icon = "fa fa-indent", string s = "", string c = "",
            bool auth = true, bool isShow=true)
        {
            if (isShow)
            {
                CreateFunctions(funNo, funName, parentNo, 1, "", "", "", icon, sort, c, s, auth);
            }
            else
            {
                CreateCatalog_NotShow(funNo, parentNo, funName, sort, icon, c, s, auth);
            }
        }

        private void CreateMenu(string funNo, string parentNo,  string funName,
            int sort, string action, string controller, string s = "", string icon = "fa fa-bullseye",
            string c = "",string url=null, bool auth = true, bool isShow=true)
        {
            // A null url becomes controller/action, e.g. Train/Camp for CampMg. An explicit empty
            // string is kept as given.
            url = url ?? controller + "/" + action;
            if (isShow)
            {
                // Shown menus are stored as type 2.
                CreateFunctions(funNo, funName, parentNo, 2, action, controller, url, icon, sort, c, s, auth);
            }
            else
            {
                CreateMenu_NotShow(funNo, parentNo, funName, sort, action, controller, s, icon, c, url, auth);
            }

        }

        #endregion

        #region 创建页面功能按钮统一方法

        /// <summary>
        /// 创建按钮
        /// </summary>
        /// <param name="parentNo"></param>
        private void CreateBtn_Query(string parentNo, int sort)
        {
                // Query rows are hidden (type 9), with an empty URL, the script btnQuery and the
                // icon fa fa-eye. Every caller in this class passes sort 0.
                CreateBtn_NotShow("Query", parentNo, "查看页面", sort, "fa fa-eye", "btnQuery", "");
        }
        /// <summary>
        /// 创建按钮-Create
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="parentNo"></param>
        private void CreateBtn_Create(string funName, string parentNo, int sort, string url=null)
        {
            // Without url, the API segment is the parent number. The calls in this class all pass
            // a segment, e.g. Camp gives /api/services/app/Camp/Create. The script here is
            // _btnCreate, while the sibling buttons use btnUpdate and btnDelete.
            url = url ?? parentNo;
            CreateBtn("Create", parentNo, "添加" + funName, sort, "/api/services/app/" + url + "/Create", "far fa-plus-square", "_btnCreate");
        }

        /// <summary>
        /// 创建按钮-Update
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="parentNo"></param>
        private void CreateBtn_Update(string funName,string parentNo, int sort, string url = null)
        {
            url = url ?? parentNo;
            CreateBtn("Update", parentNo, "修改" + funName, sort, "/api/services/app/" + url + "/Update", "far fa-edit", "btnUpdate");
        }

        /// <summary>
        /// 创建按钮-delete
        /// </summary>
        /// <param name="funName"></param>
        /// <param name="parentNo"></param>
        private void CreateBtn_Delete(string funName,string parentNo, int sort, string url = null)
        {
            url = url ?? parentNo;
            CreateBtn("Delete", parentNo, "删除" + funName, sort, "/api/services/app/" + url + "/Delete", "far fa-minus-square", "btnDelete");
        }

        /// <summary>
        /// Shown buttons are type 3 rows with the class btn btn-default and, by default, empty
        /// action and controller. The caller supplies the full URL.
        /// </summary>
        private void CreateBtn(string funNo, string parentNo, string funName, int sort, string url, string icon, string s, string c = "btn btn-default",string action="",string controller="", bool auth = true)
        {
            CreateFunctions(funNo, funName, parentNo, 3, action, controller, url, icon, sort, c, s, auth);
        }

        #endregion

        #region 创建不展示到页面的菜单

        /// <summary>
        /// 创建不显示菜单
        /// </summary>
        /// <param name="funNo"></param>
        /// <param name="parentNo"></param>
        /// <param name="funName"></param>
        /// <param name="icon"></param>
        /// <param name="auth"></param>
        private void CreateCatalog_NotShow(string funNo, string parentNo, string funName, int sort,string icon, string c = "", string s = "", bool auth = true)
        {
            // Hidden catalog: type 9 with empty action, controller and URL.
            CreateFunctions(funNo, funName, parentNo, 9, "", "", "", icon, sort, c, s, auth);
        }

        private void CreateMenu_NotShow(string funNo, string parentNo, string funName,
            int sort, string action, string controller, string s="", string icon = "fa fa-bullseye",
            string c = "", string url = "",  bool auth = true)
        {
            // Unlike CreateMenu, this method derives no URL. The empty default stays empty, and
            // only a null reaching CreateFunctions would be rebuilt as controller/action.
            CreateFunctions(funNo, funName, parentNo, 9, action, controller, url, icon, sort, c, s, auth);
        }

        /// <summary>
        /// 创建不显示菜单
        /// </summary>
        private void CreateBtn_NotShow(string funNo, string parentNo, string funName, int sort, string icon, string s, string url, string c = "btn btn-default",string action="",string controller="", bool auth = true)
         {
            // Hidden buttons share type 9 with hidden menus and catalogs and differ only in the
            // values passed in.
            CreateFunctions(funNo, funName, parentNo, 9, action,controller ,url, icon, sort, c, s, auth);
        }

        #endregion

        #region 菜单创建方法

        /// <summary>
        /// With an empty path, the permission name and depth come from the first row whose number
        /// equals parentNo: a parent Pages.TrainMg at depth 1 gives Pages.TrainMg.CampMg at depth
        /// 2. A non-empty path is used directly, with commas turned into dots, and the depth is the
        /// one passed in or 0.
        /// </summary>
        private void CreateFunctions(
            string funNo,
            string funName,
            string parentNo,
            int funType,
            string action,
            string controller,
            string url,
            string icon,
            int sort,
            string class1,
            string script, bool auth = true, string path = "", int? depth = null)
        {
            // Matching on both number and parent lets one number, such as Query or Auth, appear
            // under several parents.
            var parMenu = _context.SysFunctions.FirstOrDefault(e =>e.FunctionNo==funNo && e.ParentNo == parentNo);
            if (parMenu == null)
            {
                string permissionName = path.Replace(",", ".");
                // If no row has FunctionNo equal to parentNo, the method throws with the function
                // name, number and parent, so every parent must already be saved.
                if (string.IsNullOrEmpty(path))
                {
                    var menu1 = _context.SysFunctions.FirstOrDefault(f => f.FunctionNo == parentNo);
                    if (menu1 != null)
                    {
                        permissionName = menu1.PermissionName + "." + funNo;
                        // A depth passed by the caller takes precedence over the parent's depth
                        // plus one.
                        depth = depth ?? menu1.Depth + 1;
                    }
                    else
                    {
                        throw new Exception("未查询到父菜单【" + funName + "-No:" + funNo + "-ParentNo:" + parentNo + "】");
                    }
                }
                // Only a null url is rebuilt from controller and action. Empty strings from the
                // wrappers are stored unchanged.
                url = url ?? controller + "/" + action;

                parMenu = new SysFunction
                {
                    FunctionNo = funNo,
                    ParentNo = parentNo,
                    FunctionName = funName,
                    PermissionName = permissionName,
                    FunctionType = funType,
                    Controller = controller,
                    Action = action,
                    Icon = icon,
                    Sort = sort,
                    Depth = depth.GetValueOrDefault(),
                    Class = class1,
                    Script = script,
                    Url = url,
                    NeedAuth = auth
                };
                _context.SysFunctions.Add(parMenu);
                // Saving each row immediately makes it visible to later parent lookups in the same
                // run.
                _context.SaveChanges();
            }

            //设置功能代码
            string funConst = parMenu.PermissionName.Replace(".", "");
            // funConst removes the dots, so Pages.TrainMg.CampMg becomes PagesTrainMgCampMg. A
            // line is appended on every call, including when the row already existed.
            this.PermissionStr += "             public const string " + funConst + " = \"" + parMenu.PermissionName + "\";\r\n";

            // LangList keeps one localization entry per constant. The entry's value is the stored
            // row's FunctionName, which can differ from funName when the row already existed.
            if (!LangList.Contains(funConst))
            {
                LangList.Add(funConst);
                LangStr += "    <text name=\"" + funConst + "\" value=\"" + parMenu.FunctionName + "\" />\r\n";
            }
        }

        #endregion

        #region 资源写入处理

        /// <summary>
        /// 系统功能资源配置写入
        /// </summary>
        private void Write()
        {
            // Permissions are written before the localization file, so a failure in WriteLang
            // leaves the new PermissionNames.cs in place.
            this.WritePermission();
            this.WriteLang();
        }

        /// <summary>
        /// 功能代码写入文件
        /// </summary>
        private void WritePermission()
        {
            if (string.IsNullOrEmpty(this.PermissionStr))
            {
                return;
            }
            try
            {
                // The const lines from PermissionStr are wrapped in a static PermissionNames class
                // in the GartaRix.Authorization namespace, and this text replaces the whole file.
                String classStr = "namespace GartaRix.Authorization\r\n"
                    + "{\r\n"
                    + "    public static class PermissionNames\r\n"
                    + "    {\r\n" + this.PermissionStr
                    + "    }\r\n"
                    + "}\r\n";
                string path = Path.Combine(GetBasePath(), "GartaRix.Core", "Authorization", "PermissionNames.cs");
                // FileMode.Truncate empties the existing file and throws if it is missing, which
                // the catch below reports with a Permission: prefix.
                new FileStream(path, FileMode.Truncate, FileAccess.ReadWrite).Close();
                //开始写入
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite))
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                    // Encoding.UTF8.GetBytes emits no byte order mark, so the file holds just the
                    // UTF-8 text.
                    var buff = Encoding.UTF8.GetBytes(classStr);
                    fileStream.Write(buff, 0, buff.Length);
                    fileStream.Flush();
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception whose message is Permission:
                // followed by the original message.
                throw new Exception("Permission:" + ex.Message);
            }
        }

        /// <summary>
        /// 功能代码写入文件
        /// </summary>
        private void WriteLang()
        {
            if (string.IsNullOrEmpty(this.LangStr))
            {
                return;
            }
            // This trailing break, together with the two at the start of LangStr, puts the
            // generated entries on their own lines between the markers.
            this.LangStr += "\r\n";
            try
            {
                string path = Path.Combine(GetBasePath(), "GartaRix.Web", "Localization", "SourceFiles", "Calrivex-zh-Hans.xml");

                string content;
                using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                    var buff = new byte[fileStream.Length];
                    fileStream.Read(buff, 0, buff.Length);
                    content = Encoding.UTF8.GetString(buff);
                    const string strStart = @"<!--FUNCTION AND MENU NAME START-->";
                    const string strEnd = @"<!--FUNCTION AND MENU NAME END-->";

                    if (!string.IsNullOrEmpty(content) && content.Contains(strStart) &&
                        content.Contains(strEnd))
                    {
                        // Only the text between the end of the start marker and the beginning of
                        // the end marker is replaced. A file reading START old END becomes START +
                        // LangStr + END, and everything outside the markers stays.
                        int intStart = content.IndexOf(strStart, 0, StringComparison.Ordinal) + strStart.Length;
                        // The end marker is searched for after the start marker. If it appears
                        // only before it, IndexOf returns -1 and Substring throws, and the catch
                        // reports this with the Lang: prefix.
                        int intEnd = content.IndexOf(strEnd, intStart, StringComparison.Ordinal);
                        content = content.Substring(0, intStart) + this.LangStr + content.Substring(intEnd);
                    }
                    else
                    {
                        // Missing markers end the run here, so the file is never rewritten without
                        // them.
                        throw new Exception("Lang:语言配置信息没有生成！");
                    }
                }

                if (!string.IsNullOrEmpty(content))
                {
                    // The file is emptied with FileMode.Truncate and then written from the
                    // beginning in append mode.
                    new FileStream(path, FileMode.Truncate, FileAccess.ReadWrite).Close();
                    //开始写入
                    using (FileStream fileStream = new FileStream(path, FileMode.Append, FileAccess.Write))
                    {
                        var buff = Encoding.UTF8.GetBytes(content);
                        fileStream.Seek(0, SeekOrigin.Begin);
                        fileStream.Write(buff, 0, buff.Length);
                        fileStream.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown with Lang: before the original message.
                throw new Exception("Lang:" + ex.Message);
            }
        }

        #endregion


        #region 获取资源路径
        /// <summary>
        /// Cuts the application base directory at its last separator-plus-SourceCode segment, e.g.
        /// C:\repo\SourceCode\GartaRix.Web\bin\ gives C:\repo\SourceCode\. Without such a segment,
        /// LastIndexOf returns -1 and Substring throws, so the seeder must run from a build output
        /// inside that folder.
        /// </summary>
        private string GetBasePath()
        {
            var str = AppDomain.CurrentDomain.BaseDirectory;
            var basePath = Path.Combine(str.Substring(0, str.LastIndexOf(Path.DirectorySeparatorChar + "SourceCode", StringComparison.Ordinal)),
                "SourceCode" + Path.DirectorySeparatorChar);
            return basePath;
        }

        #endregion
    }
}
