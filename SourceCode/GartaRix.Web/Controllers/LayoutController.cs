/*
 * Serves the shared layout pieces as child-action partial views: user areas, navigation sidebars,
 * language pickers, theme sidebars and a per-page tool menu. Each action builds a view model from
 * session, navigation, setting, language or permission services and returns a named partial. The
 * navigation actions resolve the active permission and walk up its parent chain through
 * GetActiveNames to get the highlighted names and breadcrumb titles. ToolMenu lists granted child
 * permissions whose function records qualify as tool buttons. Function records come from a
 * permission's FUN property, a cache or the repository.
 */
using Abp.Application.Navigation;
using Abp.Authorization;
using Abp.Configuration;
using Abp.Configuration.Startup;
using Abp.Domain.Repositories;
using Abp.Localization;
using Abp.Runtime.Caching;
using Abp.Runtime.Session;
using Abp.Threading;
using CalrivexZero.Runtime.Session;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using GartaRix.BaseInfo;
using GartaRix.BaseSystem.Configuration.Ui;
using GartaRix.BaseSystem.Sessions;
using GartaRix.Models;
using GartaRix.Models.Layout;
using GartaRix.Views.Shared.SearchForm;

namespace GartaRix.Controllers
{
    public class LayoutController : CalrivexControllerBase
    {
        private readonly IUserNavigationManager _userNavigationManager;
        private readonly ISessionAppService _sessionAppService;
        private readonly IMultiTenancyConfig _multiTenancyConfig;
        private readonly ILanguageManager _languageManager;

        /// <summary>
        /// Source of SysFunction records, matched to permissions by PermissionName; ToolMenu and
        /// GetActiveNames read from it.
        /// </summary>
        private IRepository<SysFunction> FunctionRepository { get; }

        /// <summary>
        /// Passes null to the base, so CacheManager, which GetActiveNames uses, has to be assigned
        /// afterwards through its public setter.
        /// </summary>
        public LayoutController(
            IUserNavigationManager userNavigationManager,
            ISessionAppService sessionAppService, IMultiTenancyConfig multiTenancyConfig,
            ILanguageManager languageManager, IRepository<SysFunction> functionRepository
        ) : base(null)
        {
            _userNavigationManager = userNavigationManager;
            _sessionAppService = sessionAppService;
            _multiTenancyConfig = multiTenancyConfig;
            _languageManager = languageManager;
            FunctionRepository = functionRepository;
        }

        /// <summary>
        /// ChildActionOnly means the action is reached only through a child action call from a
        /// view, never by direct URL; the same holds for every action here.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult TopBarUserArea()
        {
            var model = new TopBarUserAreaViewModel(AbpSession);
            return PartialView("_TopBarUserArea", model);
        }


        [ChildActionOnly]
        public PartialViewResult SideBarNav(string activeMenu = "")
        {
            // Child actions return synchronously, so the async menu lookup for the current
            // session's user is run to completion here.
            var sidebarNavViewModel = new SideBarNavViewModel
            {
                MainMenu = AsyncHelper.RunSync(() => _userNavigationManager.GetMenuAsync("MainMenu", AbpSession.ToUserIdentifier())),
                ActiveMenuItemName = activeMenu,
                PageTitles = new List<PageTitle>()
            };

            // With no active menu, ActiveNames stays unset and PageTitles stays empty.
            if (!string.IsNullOrEmpty(activeMenu))
            {
                var activePermission = PermissionManager.GetPermission(activeMenu);
                var names = GetActiveNames(activePermission);

                sidebarNavViewModel.ActiveNames = names.Item1;
                // GetActiveNames returns both lists leaf-first, and only the titles are reversed:
                // for A.B.C with parents A.B and A, ActiveNames is [A.B.C, A.B, A] and PageTitles
                // runs A, A.B, A.B.C.
                names.Item2.Reverse();
                sidebarNavViewModel.PageTitles = names.Item2;
            }

            return PartialView("_SideBarNav", sidebarNavViewModel);
        }

        [ChildActionOnly]
        public PartialViewResult SideBarUserArea()
        {
            // Login information is fetched synchronously from the session service, and the
            // multi-tenancy flag comes from startup configuration.
            var model = new SideBarUserAreaViewModel
            {
                LoginInformations = AsyncHelper.RunSync(() => _sessionAppService.GetCurrentLoginInformations()),
                IsMultiTenancyEnabled = _multiTenancyConfig.IsEnabled
            };

            return PartialView("_SideBarUserArea", model);
        }

        [ChildActionOnly]
        public PartialViewResult LanguageSelection()
        {
            // Only languages that are not disabled are listed, and CurrentUrl carries the current
            // request path into the view.
            var model = new LanguageSelectionViewModel
            {
                CurrentLanguage = _languageManager.CurrentLanguage,
                Languages = _languageManager.GetLanguages().ToList().Where(l => !l.IsDisabled).ToList().Where(l => !l.IsDisabled).ToList(),
                CurrentUrl = Request.Path
            };

            return PartialView("_LanguageSelection", model);
        }

        [ChildActionOnly]
        public PartialViewResult RightSideBar()
        {
            // The App.UiTheme setting is matched against each theme's CssClass, and CurrentTheme
            // is null when nothing matches.
            var themeName = SettingManager.GetSettingValue("App.UiTheme");

            RightSideBarViewModel model = new RightSideBarViewModel()
            {
                CurrentTheme = UiThemes.All.FirstOrDefault(t => t.CssClass == themeName),
            };

            return PartialView("_RightSideBar", model);
        }

        [ChildActionOnly]
        public PartialViewResult UserMenu(string sidebar)
        {
            TopBarUserAreaViewModel model = new TopBarUserAreaViewModel(AbpSession);
            // A null or empty sidebar selects the header variant; any other value selects the
            // sidebar variant.
            if (string.IsNullOrEmpty(sidebar))
                return PartialView("_UserMenuHeader", model);
            else
                return PartialView("_UserMenuSidebar", model);
        }

        [ChildActionOnly]
        public PartialViewResult LanguageChange()
        {
            // Builds the same model as LanguageSelection and renders a different partial.
            LanguageSelectionViewModel model = new LanguageSelectionViewModel
            {
                CurrentLanguage = _languageManager.CurrentLanguage,
                Languages = _languageManager.GetLanguages().ToList().Where(l => !l.IsDisabled).ToList().Where(l => !l.IsDisabled).ToList(),
                CurrentUrl = Request.Path
            };
            return PartialView("_LanguageChange", model);
        }

        [ChildActionOnly]
        public PartialViewResult ToolMenu(string activeMenu = "", object searchForm = null)
        {
            List<ToolMenuViewModel> result = new List<ToolMenuViewModel>();
            ViewBag.ActiveMenu = activeMenu;
            // A null searchForm casts to null; an object of another type throws on the cast, which
            // is caught and also leaves null.
            try { ViewBag.SearchFrom = (SearchFormViewModel)searchForm; } catch { ViewBag.SearchFrom = null; }
            // An empty activeMenu yields an empty tool menu, and so does a name with no registered
            // permission.
            if (string.IsNullOrEmpty(activeMenu)) return PartialView("_ToolMenu", result);
            var parent = PermissionManager.GetPermissionOrNull(activeMenu);
            if (parent != null)
            {
                var userName = AbpSession.GetUserName();
                // Only direct children of the active permission are considered, and only those
                // granted to the current user, with one repository lookup per granted child.
                foreach (Permission child in parent.Children)
                {
                    if (PermissionChecker.IsGranted(child.Name))
                    {
                        SysFunction fun = AsyncHelper.RunSync(() => FunctionRepository.FirstOrDefaultAsync(a => a.PermissionName == child.Name));
                        // A child is kept when its function exists, has FunctionType 3 and a
                        // Script other than none in any letter case. A null Script passes, while a
                        // Script starting with admin or _admin passes only for the four listed
                        // user names.
                        if (fun != null && fun.FunctionType == 3 && fun.Script?.ToLower() != "none" && (fun.Script == null || (!fun.Script.ToLower().StartsWith("admin") && !fun.Script.ToLower().StartsWith("_admin") || (userName == "administrator" || userName == "systemHost" || userName == "admin" || userName == "system"))))
                        {
                            // The display name is localized from the permission name with its dots
                            // removed, so Pages.Users.Create becomes the key PagesUsersCreate; a
                            // null name uses the key none.
                            ToolMenuViewModel toolMenu = new ToolMenuViewModel(fun)
                            {
                                DisplayName = L(fun.PermissionName?.Replace(".", "") ?? "none")
                            };
                            result.Add(toolMenu);
                        }
                    }
                }
            }
            return PartialView("_ToolMenu", result);
        }

        /// <summary>
        /// Builds the same model as SideBarNav and differs only in the partial view it renders.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult NavSideBar(string activeMenu = "")
        {
            var sidebarNavViewModel = new SideBarNavViewModel
            {
                MainMenu = AsyncHelper.RunSync(() => _userNavigationManager.GetMenuAsync("MainMenu", AbpSession.ToUserIdentifier())),
                ActiveMenuItemName = activeMenu,
                PageTitles = new List<PageTitle>()
            };

            if (!string.IsNullOrEmpty(activeMenu))
            {
                var activePermission = PermissionManager.GetPermission(activeMenu);
                var names = GetActiveNames(activePermission);

                sidebarNavViewModel.ActiveNames = names.Item1;
                names.Item2.Reverse();
                sidebarNavViewModel.PageTitles = names.Item2;
            }
            return PartialView("_NavSidebar", sidebarNavViewModel);
        }

        /// <summary>
        /// Uses the same theme lookup as RightSideBar, rendered into a different partial.
        /// </summary>
        [ChildActionOnly]
        public PartialViewResult ControlSideBar()
        {
            var themeName = SettingManager.GetSettingValue("App.UiTheme");

            RightSideBarViewModel model = new RightSideBarViewModel()
            {
                CurrentTheme = UiThemes.All.FirstOrDefault(t => t.CssClass == themeName),
            };
            return PartialView("_ControlSideBar", model);
        }

        /// <summary>
        /// Recurses up the Parent chain, so both lists start with the given permission and then
        /// hold each ancestor up to the root.
        /// </summary>
        private (List<string>, List<PageTitle>) GetActiveNames(Permission permission)
        {
            var names = new List<string> { permission.Name };
            // The function comes from the permission's FUN property when present. Otherwise it
            // comes from FunctionCache keyed by permission name, whose factory queries the
            // repository on a miss.
            var fun = permission.Properties.ContainsKey("FUN") ? (SysFunction)permission.Properties["FUN"]
                              : CacheManager.GetCache("FunctionCache").Get(permission.Name, () => FunctionRepository.FirstOrDefault(a => a.PermissionName == permission.Name));
            // A missing function gives an empty icon, and the title key is the permission name
            // without its dots.
            var titles = new List<PageTitle>() { new PageTitle(fun?.Icon ?? "", L(fun?.PermissionName?.Replace(".", "")) ?? "") };

            if (permission.Parent != null)
            {
                var (parentNames, parentTitles) = GetActiveNames(permission.Parent);
                names.AddRange(parentNames);
                titles.AddRange(parentTitles);
            }
            return (names, titles);
        }
    }
}
