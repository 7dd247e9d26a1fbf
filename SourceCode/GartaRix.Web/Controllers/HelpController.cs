/*
 * Serves a help page: the Index action loads every SysHelp record from the injected repository,
 * sorts them by Sequence, and renders the list in the default view for users holding the
 * Pages.UserHelpInfo permission.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Abp.Domain.Repositories;
using System.Threading.Tasks;
using Abp.Auditing;
using Abp.Web.Mvc.Authorization;
using GartaRix.BaseInfo;

namespace GartaRix.Controllers
{
    [DisableAuditing]
    [AbpMvcAuthorize("Pages.UserHelpInfo")]
    [CalrivexZero.Auditing.AuditLog("ϵͳ����")]
    public class HelpController : CalrivexControllerBase
    {
        public HelpController(IRepository<SysHelp> helpRepository) : base(null)
        {
            this.HelpRepository = helpRepository;
        }

        private IRepository<SysHelp> HelpRepository { get; }

        #region ����ҳ��
        [AbpMvcAuthorize("Pages.UserHelpInfo")]
        [CalrivexZero.Auditing.AuditLog("ϵͳ����")]
        public async Task<ActionResult> Index()
        {
            // All rows are fetched first and then sorted in memory. The sort is ascending and
            // stable, so sequences 3, 1, 2 display as 1, 2, 3, and records with equal Sequence
            // values keep the order the repository returned.
            List<SysHelp> helps = (await HelpRepository.GetAllListAsync()).OrderBy(a => a.Sequence).ToList();

            return View(helps);
        }
        #endregion
    }
}
