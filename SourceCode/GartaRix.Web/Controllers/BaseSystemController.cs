/*
 * Serves the pages of the system management area, mostly by filling ViewBag with dropdown data
 * before returning the view. Option lists come from StatesManager through a category/type pair,
 * and the role and menu repositories supply the role picker and help-page menu. Each page action
 * sits behind its own permission under Pages.SystemMg and is tagged with an audit label.
 * KindEditorUploadFile handles the rich-text editor's file uploads. It reads its size limit,
 * allowed extensions and target folder from settings and always answers with an error flag of 0 or
 * 1.
 */
using Abp.Auditing;
using Abp.Domain.Repositories;
using Abp.Runtime.Caching;
using Abp.Timing;
using Abp.Web.Models;
using Abp.Web.Mvc.Authorization;
using Abp.Web.Security.AntiForgery;
using CalrivexZero.Auditing;
using CalrivexZero.ToolCommon.LogHelpers;
using CalrivexZero.ToolCommon.StringModel;
using CalrivexZero.ToolCommon.ToolString;
using GartaRix.Authorization.Accounts;
using GartaRix.Authorization.Roles;
using GartaRix.Authorization.Users;
using GartaRix.BaseInfo;
using GartaRix.BaseSystem.AuditLog;
using GartaRix.BaseSystem.Sessions.Dto;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using Castle.Core.Logging;
using System.IO;

namespace GartaRix.Controllers
{
    /// <summary>
    /// 系统信息显示
    /// </summary>
    [DisableAuditing]
    [AuditLog("系统信息管理", "")]
    [AbpMvcAuthorize("Pages.SystemMg")]
    public class BaseSystemController : CalrivexControllerBase
    {
        /// <summary>
        /// ctor
        /// </summary>
        public BaseSystemController(ICacheManager cacheManager, IRepository<Role> roleRepository, IRepository<SysFunction> functionRepository,
            IAuditLogsAppService logsAppService) : base(null)
        {
            // Dependencies are kept in read-only properties; CacheManager is assigned here as
            // well, though none of the actions shown reads it.
            RoleRepository = roleRepository;
            FunctionRepository = functionRepository;
            LogsAppService = logsAppService;
            CacheManager = cacheManager;
        }

        private IRepository<Role> RoleRepository { get; }

        private IRepository<SysFunction> FunctionRepository { get; }
        private IAuditLogsAppService LogsAppService { get; }

        #region SYSTENANT

        /// <summary>
        /// 系统租户
        /// </summary>
        /// <returns></returns>
        [AbpMvcAuthorize("Pages.SystemMg.TenantMg")]
        [AuditLog("系统租户", "")]
        public async Task<ActionResult> SysTenants()
        {
            // Tenant management is offered only to host-side sessions; a tenant session stops here
            // through ThrowError before any data is loaded.
            if (AbpSession.MultiTenancySide != Abp.MultiTenancy.MultiTenancySides.Host)
                ThrowError("NoPermissionOperation", true);

            ViewBag.IsActive = await StatesManager.GetSelectListAsync("Active", "Status");
            return View();
        }
        #endregion

        #region SYSROLES

        /// <summary>
        /// 系统角色
        /// </summary>
        /// <returns></returns>
        [AbpMvcAuthorize("Pages.SystemMg.RoleMg")]
        [AuditLog("系统角色", "")]
        public async Task<ActionResult> SysRoles()
        {
            UserLoginInfoDto user = AbpSession.GetCurrentUser();

            ViewBag.IsActive = await StatesManager.GetSelectListAsync("Active", "Status");
            ViewBag.RoleType = await StatesManager.GetSelectListAsync("UserRole", "UserRoleType");
            List<SelectListItem> accountTypes = await StatesManager.GetSelectListAsync("Account", "AccountType");

            ViewBag.AccountType = accountTypes;
            // Finds the label for the current user's account type by matching its string form
            // against the option values, and falls back to an empty string when no option matches.
            ViewBag.AccountTypeName = accountTypes.FirstOrDefault(a => a.Value == (user.AccountType.ToString() ?? ""))?.Text ?? "";

            ViewBag.CurrentUser = user;
            return View();
        }

        #endregion

        #region SYSUSERS
        /// <summary>
        /// 系统用户
        /// </summary>
        /// <returns></returns>
        [AbpMvcAuthorize("Pages.SystemMg.UserMg")]
        [AuditLog("系统用户", "")]
        public async Task<ActionResult> SysUsers()
        {
            UserLoginInfoDto user = AbpSession.GetCurrentUser();

            ViewBag.IsActive = await StatesManager.GetSelectListAsync("Active", "Status");
            ViewBag.UserType = await StatesManager.GetSelectListAsync("UserRole", "UserRoleType");
            List<SelectListItem> accountTypes = await StatesManager.GetSelectListAsync("Account", "AccountType");


            ViewBag.AccountType = accountTypes;
            ViewBag.AccountTypeName = accountTypes.FirstOrDefault(a => a.Value == (user.AccountType.ToString() ?? ""))?.Text ?? "";

            ViewBag.CurrentUser = user;

            // The role picker is built only for sessions whose UserType is 0 or 1; for other user
            // types ViewBag.Roles is never set, so the view must cope with its absence.
            if (AbpSession.UserType == 0 || AbpSession.UserType == 1)
            {
                List<SelectListItem> roles = new List<SelectListItem>();
                // A user named "admin" sees every role type; anyone else sees only roles with a
                // RoleType strictly greater than their own UserType, so UserType 1 gets roles of
                // type 2 and up. AccountType 1 sees roles of every account type; other account
                // types see only roles with the same AccountType.
                foreach (var role in RoleRepository.GetAllList(

                    a => (AbpSession.UserName == "admin" || a.RoleType > AbpSession.UserType)
                    &&
                    (AbpSession.AccountType == 1 || a.AccountType == AbpSession.AccountType)
                    ))
                {
                    roles.Add(new SelectListItem
                    {
                        Text = role.DisplayName,
                        Value = role.Name
                    });
                }
                ViewBag.Roles = roles;
            }

            return View();
        }

        #endregion

        #region SYSSTATES

        /// <summary>
        /// 系统字典
        /// </summary>
        /// <returns></returns>
        [AuditLog("系统字典", "")]
        [AbpMvcAuthorize("Pages.SystemMg.StateMg")]
        public ActionResult SysStates()
        {
            return View();
        }

        #endregion

        #region SYSSETTINGS

        /// <summary>
        /// 系统设置
        /// </summary>
        /// <returns></returns>
        [AuditLog("系统设置", "")]
        [AbpMvcAuthorize("Pages.SystemMg.SettingMg")]
        public ActionResult SysSettings()
        {
            return View();
        }

        #endregion

        #region SYSFUNCTIONS

        /// <summary>
        /// 功能菜单
        /// </summary>
        /// <returns></returns>
        [AuditLog("功能菜单", "")]
        [AbpMvcAuthorize("Pages.SystemMg.FunctionMg")]
        public async Task<ActionResult> SysFunctions()
        {
            ViewBag.FunctionType = await StatesManager.GetSelectListAsync("Function", "FunctionType");

            return View();
        }

        #endregion

        #region SYSLOGS

        /// <summary>
        /// 系统日志 
        /// </summary>
        /// <returns></returns>
        [AuditLog("系统日志", "")]
        [AbpMvcAuthorize("Pages.SystemMg.LogMg")]
        public ActionResult SysLogs()
        {
            // Supplies the list of log service names that the log page offers as a filter.
            ViewBag.ServiceNames = LogsAppService.GetLogServiceSelectListStrs();
            return View();
        }

        #endregion

        #region NOTIFICATION

        /// <summary>
        /// 系统通知
        /// </summary>
        /// <returns></returns>
        public ActionResult Notification()
        {
            return View();
        }

        #endregion

        #region 帮助中心

        /// <summary>
        /// 系统帮助
        /// </summary>
        /// <returns></returns>
        [AuditLog("系统帮助", "")]
        [AbpMvcAuthorize("Pages.SystemMg.HelpMg")]
        public async Task<ActionResult> SysHelps()
        {
            ViewBag.Classification = await StatesManager.GetSelectListAsync("SysHelp", "Classification");

            // Only functions of type 1 or 2 are offered as help targets.
            var functions = await FunctionRepository.GetAllListAsync(a => a.FunctionType == 1 || a.FunctionType == 2);

            ViewBag.FunctionMenu = "";
            foreach (var item in functions)
            {
                // Builds the option markup by hand: top-level items (ParentNo "0") become
                // disabled, selected group headers, and child items carry a parent attribute that
                // names their parent's FunctionNo.
                ViewBag.FunctionMenu += item.ParentNo == "0"
                    ? "<option value=\"" + item.FunctionNo + "\"  disabled selected>" + item.FunctionName + "</option>"
                    : "<option value=\"" + item.FunctionNo + "\" parent=\"" + item.ParentNo + "\">" + item.FunctionName + "</option>";
            }

            return View();
        }

        #endregion

        #region KindEditor上传文件

        /// <summary>
        /// KindEditor文件上传,请求方法，generate
        /// </summary>
        /// <returns></returns>
        [DisableAbpAntiForgeryTokenValidation]
        [DontWrapResult]
        public ActionResult KindEditorUploadFile()
        {
            // The maximum size in megabytes; it stays a local value because it is re-read from
            // settings on every request.
            int fileMaxSize = 0;

            try
            {
                // A missing or non-numeric setting falls back to 10 MB.
                if (!int.TryParse(JsonObjectHelper.GetValue(SettingManager, "SYSTEMUPLOADFILEMAXSIZE"), out fileMaxSize))
                    fileMaxSize = 10;
                // Clamps the limit to 1..100 MB, so a setting of 0 becomes 1 and 250 becomes 100.
                fileMaxSize = fileMaxSize < 1 ? 1 : (fileMaxSize > 100 ? 100 : fileMaxSize);

                // KindEditor posts the file under the form field name imgFile.
                HttpPostedFileBase file = Request.Files["imgFile"];
                if (file == null)
                    return Json(new
                    {
                        error = 1,
                        message = L("FileUploadNoFile")
                    });
                // The limit is in whole mebibytes and uses >=, so with 10 MB a file of exactly
                // 10485760 bytes is already rejected.
                if (file.ContentLength >= 1048576 * fileMaxSize)
                    return Json(new
                    {
                        error = 1,
                        message = string.Format(L("FileUploadMaxSize"), string.Format("{0}M", fileMaxSize))
                    });
                // The extension is compared without its dot and in lower case against the
                // comma-separated setting, so "Photo.JPG" is checked as "jpg".
                string fileExt = Path.GetExtension(file.FileName).TrimStart('.').ToLower();
                if (!JsonObjectHelper.GetValue(SettingManager, "SYSTEMUPLOADFILEEXT").Split(',').Contains(fileExt))
                    return Json(new
                    {
                        error = 1,
                        message = string.Format(L("FileUploadExt"), fileExt)
                    });

                // A 14-digit timestamp prefix keeps files that share a name from overwriting each
                // other unless they arrive in the same second.
                string fileName = $"{Clock.Now:yyyyMMddHHmmss}_{Path.GetFileName(file.FileName)}";
                // The upload root sits below the configured download path, and uploadPath is its
                // absolute form, used as the boundary for the check below.
                string filePath = $"{JsonObjectHelper.GetValue(SettingManager, "SYSTEMDOWNLOADPATH")}/KindEditorUploadFile";
                string uploadPath = Path.GetFullPath(Server.MapPath("~/" + filePath));
                // The optional dir parameter from the editor picks a subfolder below the upload
                // root.
                var dir = Request["dir"];
                if (!string.IsNullOrEmpty(dir))
                    filePath = Path.Combine(filePath, dir);
                string folderPath = Server.MapPath("~/" + filePath);
                // Rejects any dir that resolves outside the upload root. A trailing separator goes
                // on both sides, so a sibling folder whose name merely starts with the root's
                // name, such as KindEditorUploadFile2, does not pass the prefix test.
                if (!(Path.GetFullPath(folderPath) + Path.DirectorySeparatorChar).StartsWith(uploadPath + Path.DirectorySeparatorChar))
                    return Json(new
                    {
                        error = 1,
                        message = L("FileUploadException")
                    }, "text/html;charset=UTF-8");
                // The target folder is created on first use.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                file.SaveAs(Path.Combine(folderPath, fileName));

                // Success returns error 0 with the relative URL and the client's original file
                // name; this reply and the later error replies use a text/html content type.
                return Json(new
                {
                    error = 0,
                    url = Path.Combine(filePath, fileName),
                    filename = file.FileName
                }, "text/html;charset=UTF-8");
            }
            catch (Exception ex)
            {
                // Any failure, including settings that cannot be read or a failed save, is logged
                // and reported to the editor only as a generic upload error.
                LogHelper.LogError(this, ex);

                return Json(new
                {
                    error = 1,
                    message = L("FileUploadException")
                }, "text/html;charset=UTF-8");
            }
        }
        #endregion
    }
}
