/*
 * View models for the shared layout: top-bar and side-bar user areas, side menu, language picker,
 * theme panel, toolbar buttons, search form and camp picker. Most are plain property bags.
 * PageTitle, TopBarUserAreaViewModel and ToolMenuViewModel copy their values once in the
 * constructor and expose them read-only. Later changes to the source session or function therefore
 * do not show up in them.
 */
using System.Collections.Generic;
using Abp.Application.Navigation;
using Abp.Localization;
using CalrivexZero.Runtime.Session;
using GartaRix.BaseInfo;
using GartaRix.BaseSystem.Configuration.Ui;
using GartaRix.BaseSystem.Sessions.Dto;

namespace GartaRix.Models
{
    /// <summary>页面标题（图标、名称）</summary>
    public class PageTitle
    {
        public PageTitle(string icon, string title)
        {
            Icon = icon;
            Title = title;
        }

        public string Icon { get; }

        public string Title { get; }
    }
}

namespace GartaRix.Models.Layout
{
    public class TopBarUserAreaViewModel
    {
        /// <summary>
        /// Takes a snapshot of the session's user name and real name; a null session throws here.
        /// </summary>
        public TopBarUserAreaViewModel(ICalrivexSession session)
        {
            UserName = session.UserName;
            RealName = session.RealName;
        }

        public string UserName { get; }

        public string RealName { get; }
    }

    public class SideBarNavViewModel
    {
        public UserMenu MainMenu { get; set; }

        public string ActiveMenuItemName { get; set; }

        /// <summary>当前菜单及其上级的权限名</summary>
        public List<string> ActiveNames { get; set; } = new List<string>();

        /// <summary>
        /// Unlike ActiveNames, this list starts as null, so either the controller sets it or views
        /// must check for null.
        /// </summary>
        public List<PageTitle> PageTitles { get; set; }
    }

    public class SideBarUserAreaViewModel
    {
        public GetCurrentLoginInformationsOutput LoginInformations { get; set; }

        public bool IsMultiTenancyEnabled { get; set; }
    }

    public class LanguageSelectionViewModel
    {
        public LanguageInfo CurrentLanguage { get; set; }

        public List<LanguageInfo> Languages { get; set; }

        public string CurrentUrl { get; set; }
    }

    public class RightSideBarViewModel
    {
        public UiThemeInfo CurrentTheme { get; set; }
    }

    /// <summary>页面工具栏按钮</summary>
    public class ToolMenuViewModel
    {
        /// <summary>
        /// Copies five fields from the function. DisplayName stays null and is settable, so the
        /// caller has to fill it.
        /// </summary>
        public ToolMenuViewModel(SysFunction function)
        {
            PermissionName = function.PermissionName;
            Icon = function.Icon;
            Class = function.Class;
            Script = function.Script;
            Url = function.Url;
        }

        public string DisplayName { get; set; }

        public string PermissionName { get; }

        public string Icon { get; }

        public string Class { get; }

        public string Script { get; }

        public string Url { get; }
    }
}

namespace GartaRix.Views.Shared.SearchForm
{
    /// <summary>页面查询表单（工具栏中显示）</summary>
    public class SearchFormViewModel
    {
    }
}

namespace GartaRix.Views.Shared.Camp
{
    /// <summary>选择培训营页面（_Select）</summary>
    public class SelectCampModel
    {
        public string PageUrl { get; set; }

        public string PageTitle { get; set; }

        public bool HasGroup { get; set; }

        /// <summary>培训营选项（&lt;option&gt; 字符串）</summary>
        public string CampSelect { get; set; }
    }
}
