/*
 * Rebuilds the Sys_States lookup table, which maps a table name, a column name and a stored code
 * value to a display text and a group name. Create empties the table through TruncateTable and
 * then adds each entry through one of two CreateState overloads. The overloads differ only in
 * whether the code arrives as an int or a string. Every entry gets a fresh GUID in StateNo and is
 * saved on its own, so each entry costs a separate database round trip.
 */
using System;
using System.Linq;
using GartaRix.BaseInfo;
using GartaRix.EF;

namespace GartaRix.SeedData
{
    /// <summary>
    /// 默认状态
    /// </summary>
    public class DefaultStatesCreator
    {
        private readonly GartaRixDbContext _context;

        /// <summary>
        /// 初始化默认状态对象
        /// </summary>
        public DefaultStatesCreator(GartaRixDbContext context)
        {
            _context = context;
        }
        
        /// <summary>
        /// Truncating first makes every run replace the whole table, so an edited display text here
        /// takes effect. Without it, the existence check in CreateState would keep the old row and
        /// skip the new text.
        /// </summary>
        public void Create()
        {
            _context.TruncateTable("[dbo].[Sys_States]");
            //培训营状态
            CreateState("培训营状态", "Camp", "State", 1, "新建");
            // Codes are scoped by table and column, so one number can carry different texts: 2
            // here is not the 2 under CampGroup, and the error code is 8 here but 4 there.
            CreateState("培训营状态", "Camp", "State", 2, "已审核");
            CreateState("培训营状态", "Camp", "State", 3, "运行中");
            CreateState("培训营状态", "Camp", "State", 8, "错误");
            CreateState("培训营状态", "Camp", "State", 9, "结束");

            //培训营分组状态
            CreateState("培训营分组状态", "CampGroup", "State", 1, "新建");
            CreateState("培训营分组状态", "CampGroup", "State", 2, "运行中");
            CreateState("培训营分组状态", "CampGroup", "State", 4, "错误");
            CreateState("培训营分组状态", "CampGroup", "State", 9, "结束");

            //电话问答题目类型
            CreateState("电话问答题目类型", "PhoneQuestion", "Type", 1, "问答题");
            CreateState("电话问答题目类型", "PhoneQuestion", "Type", 2, "选择题");
            CreateState("电话问答题目类型", "PhoneQuestion", "Type", 3, "多选题");

            //电话问答答案类型
            CreateState("电话问答答案类型", "PhoneAnswer", "Type", 1, "正确");
            CreateState("电话问答答案类型", "PhoneAnswer", "Type", 2, "错误");
            
            //画像预置信息
            CreateState("画像预置信息", "PortraitRemark", "Type", 1, "情景信息");
            CreateState("画像预置信息", "PortraitRemark", "Type", 2, "四功信息");
            CreateState("画像预置信息", "PortraitRemark", "Type", 3, "五力信息");
            CreateState("画像预置信息", "PortraitRemark", "Type", 4, "成绩与不足信息");

            // 用户激活类型
            CreateState("激活状态", "Active", "Status", "false", "未激活");
            // These codes are the lowercase strings "false" and "true" and go through the string
            // overload, so they are stored exactly as written.
            CreateState("激活状态", "Active", "Status", "true", "激活");
            // 性别
            CreateState("性别", "Gender", "Type", 1, "男");
            CreateState("性别", "Gender", "Type", 2, "女");

            // 用户角色类型
            CreateState("用户角色类型", "UserRole", "UserRoleType", 0, "超级管理员");
            CreateState("用户角色类型", "UserRole", "UserRoleType", 1, "系统用户");
            CreateState("用户角色类型", "UserRole", "UserRoleType", 2, "高级用户");
            CreateState("用户角色类型", "UserRole", "UserRoleType", 3, "普通用户");

            // 账号类型
            CreateState("账号类型", "Account", "AccountType", 1, "系统用户");
            CreateState("账号类型", "Account", "AccountType", 2, "来宾用户");

            //菜单类型
            CreateState("菜单类型", "Function", "FunctionType", 1, "目录");
            CreateState("菜单类型", "Function", "FunctionType", 2, "菜单");
            CreateState("菜单类型", "Function", "FunctionType", 3, "按钮");
            CreateState("菜单类型", "Function", "FunctionType", 9, "不显示");

            //帮助类别
            CreateState("帮助类别", "SysHelp", "Classification", "0", "系统帮助");
            
        }

        private void CreateState(string name, string t, string c, string v, String d)
        {
            // An entry whose table, column and code value already exist is skipped, so a repeated
            // triple keeps its first display text.
            if (_context.SysStates.Any(s => s.TableName == t && s.ColumnName == c && s.CodeValue == v))
            {
                return;
            }
            _context.SysStates.Add(new SysState { StateNo = Guid.NewGuid().ToString("N"), StateName = name, TableName = t, ColumnName = c, CodeValue = v, DisplayValue = d });
            _context.SaveChanges();
        }

        private void CreateState(string name, string t, string c, int v, string d)
        {
            // The int becomes text through v + "" in both the check and the insert. For example, 9
            // becomes "9", so int and string codes land in the same string CodeValue column and
            // compare equal.
            if (_context.SysStates.Any(s => s.TableName == t && s.ColumnName == c && s.CodeValue == v + ""))
            {
                return;
            }
            _context.SysStates.Add(new SysState { StateNo = Guid.NewGuid().ToString("N"), StateName = name, TableName = t, ColumnName = c, CodeValue = v + "", DisplayValue = d });
            _context.SaveChanges();
        }
    }
}
