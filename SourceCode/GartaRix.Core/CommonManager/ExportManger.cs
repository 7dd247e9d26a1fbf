/*
 * Exports one training camp as a SQL script. The camp, its groups, and the groups' score, log,
 * role and portrait rows are read. Each row becomes an INSERT statement built by reflection over
 * its Table attribute and scalar properties, and all statements go into a UTF-8 file under
 * Download/ExportSql, whose site-relative path is returned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Repositories;
using GartaRix.TrainingCamp;

namespace GartaRix.CommonManager.Export
{
    /// <summary>
    /// 导出培训营数据为 SQL 脚本
    /// </summary>
    public class ExportManger : ITransientDependency
    {
        private readonly IRepository<CampInfo, string> _campRepository;
        private readonly IRepository<CampGroupInfo, string> _groupRepository;
        private readonly IRepository<GroupScoreInfo> _scoreRepository;
        private readonly IRepository<GroupLogInfo> _logRepository;
        private readonly IRepository<GroupRoleInfo> _roleRepository;
        private readonly IRepository<GroupPortraitInfo> _portraitRepository;

        public ExportManger(IRepository<CampInfo, string> campRepository, IRepository<CampGroupInfo, string> groupRepository,
            IRepository<GroupScoreInfo> scoreRepository, IRepository<GroupLogInfo> logRepository,
            IRepository<GroupRoleInfo> roleRepository, IRepository<GroupPortraitInfo> portraitRepository)
        {
            _campRepository = campRepository;
            _groupRepository = groupRepository;
            _scoreRepository = scoreRepository;
            _logRepository = logRepository;
            _roleRepository = roleRepository;
            _portraitRepository = portraitRepository;
        }

        /// <summary>
        /// 培训营、小组及小组的得分、日志、角色、画像写为 INSERT 语句，返回文件相对网站的路径
        /// </summary>
        public async Task<string> ExportSql(string campNo)
        {
            var camp = await _campRepository.GetAll().FirstOrDefaultAsync(c => c.Id == campNo);
            if (camp == null)
            {
                // An unknown camp number stops the export with a user-visible message before any
                // file is written.
                throw new Abp.UI.UserFriendlyException("未查询到编号为" + campNo + "的培训营！");
            }
            var groups = await _groupRepository.GetAll().Where(g => g.CampNo == campNo).ToListAsync();
            // The group ids filter all four child queries; a camp with no groups gives an empty
            // list, so only the camp row is written.
            var groupNos = groups.Select(g => g.Id).ToList();
            var sql = new StringBuilder();
            // Rows are appended parents first: the camp, then the groups, then each child table.
            Insert(sql, new[] { camp });
            Insert(sql, groups);
            Insert(sql, await _scoreRepository.GetAll().Where(s => groupNos.Contains(s.GroupNo)).ToListAsync());
            Insert(sql, await _logRepository.GetAll().Where(l => groupNos.Contains(l.GroupNo)).ToListAsync());
            Insert(sql, await _roleRepository.GetAll().Where(r => groupNos.Contains(r.CampGroupNo)).ToListAsync());
            Insert(sql, await _portraitRepository.GetAll().Where(p => groupNos.Contains(p.GroupNo)).ToListAsync());

            // The file name is the camp number plus a timestamp to the second, so two exports of
            // one camp within the same second write to the same file.
            var path = "/Download/ExportSql/" + campNo + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".sql";
            // Trailing separators are trimmed from the base directory because path already starts
            // with "/".
            var file = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') + path;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, sql.ToString(), Encoding.UTF8);
            return path;
        }

        private static void Insert<T>(StringBuilder sql, IEnumerable<T> rows)
        {
            // T must carry a TableAttribute, otherwise reading Name throws; the name goes inside
            // square brackets as it is.
            var table = typeof(T).GetCustomAttribute<TableAttribute>().Name;
            // Only writable scalar properties become columns, so navigation and collection
            // properties are skipped; an empty rows sequence appends nothing.
            var columns = typeof(T).GetProperties().Where(p => p.CanWrite && IsScalar(p.PropertyType)).ToList();
            foreach (var row in rows)
            {
                sql.Append("INSERT INTO [dbo].[").Append(table).Append("] (")
                    .Append(string.Join(", ", columns.Select(c => "[" + c.Name + "]"))).Append(") VALUES (")
                    .Append(string.Join(", ", columns.Select(c => Literal(c.GetValue(row))))).Append(");\r\n");
            }
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable types are unwrapped first, so int? counts like int; enum-typed properties
            // aren't primitive and are left out.
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid);
        }

        private static string Literal(object value)
        {
            switch (value)
            {
                case null:
                    return "NULL";
                case string s:
                    // Strings become Unicode literals with single quotes doubled; for example,
                    // it's becomes N'it''s'.
                    return "N'" + s.Replace("'", "''") + "'";
                case DateTime d:
                    return "'" + d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
                case bool b:
                    return b ? "1" : "0";
                case Guid g:
                    return "'" + g + "'";
                default:
                    // Numbers are formatted with the invariant culture, so 3.5m becomes 3.5
                    // whatever the server's culture is.
                    return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
