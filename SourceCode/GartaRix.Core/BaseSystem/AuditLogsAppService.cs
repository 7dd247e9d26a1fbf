/*
 * Builds dropdown options from the distinct service names recorded in audit log rows.
 */
using System.Linq;
using Abp.Dependency;
using Abp.Domain.Repositories;
using CalrivexZero.Authorization.Base.SystemInfo;

namespace GartaRix.BaseSystem.AuditLog
{
    public interface IAuditLogsAppService
    {
        /// <summary>日志中出现过的服务名称（&lt;option&gt; 字符串）</summary>
        string GetLogServiceSelectListStrs();
    }

    public class AuditLogsAppService : IAuditLogsAppService, ITransientDependency
    {
        private readonly IRepository<SysLog, long> _logRepository;

        public AuditLogsAppService(IRepository<SysLog, long> logRepository)
        {
            _logRepository = logRepository;
        }

        public string GetLogServiceSelectListStrs()
        {
            // Rows with no service name are excluded, and the rest are deduplicated and sorted
            // alphabetically. Each name serves as both the option value and the text.
            var names = _logRepository.GetAll().Where(l => l.ServiceName != null).Select(l => l.ServiceName).Distinct().OrderBy(n => n).ToList();
            return Query.QueryAppService.Options(names.Select(n => (n, n)));
        }
    }
}
