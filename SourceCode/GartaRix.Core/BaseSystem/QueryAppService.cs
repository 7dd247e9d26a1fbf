/*
 * Produces HTML option lists for page dropdowns and reads camp, group and score data. The
 * dictionary lists come from SysState rows picked by table and column name. The other lists come
 * from the help, question and camp tables. Every list goes through the shared Options helper,
 * which HTML-encodes values and text, and the audit log service reuses that helper. Group queries
 * return DTOs: one is mapped by the object mapper and one has per-group score sums computed in
 * memory.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.ObjectMapping;
using GartaRix.BaseInfo;
using GartaRix.BasicInfo;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCamp.Dto;
using GartaRix.TrainingCampGroup.Dto;

namespace GartaRix.BaseSystem.Query
{
    /// <summary>
    /// 页面下拉选项（&lt;option&gt; 字符串）和训练营查询
    /// </summary>
    public class QueryAppService : ITransientDependency
    {
        /// <summary>
        /// Dictionary rows that back every Get...TypeSelectStr and Get...StateSelectStr method.
        /// </summary>
        private readonly IRepository<SysState> _stateRepository;
        private readonly IRepository<CampInfo, string> _campRepository;
        private readonly IRepository<CampGroupInfo, string> _groupRepository;
        private readonly IRepository<GroupScoreInfo> _scoreRepository;
        private readonly IRepository<StudentHelpInfo, string> _helpRepository;
        private readonly IRepository<PhoneQuestionInfo, string> _questionRepository;
        private readonly IObjectMapper _objectMapper;

        public QueryAppService(IRepository<SysState> stateRepository, IRepository<CampInfo, string> campRepository,
            IRepository<CampGroupInfo, string> groupRepository, IRepository<GroupScoreInfo> scoreRepository,
            IRepository<StudentHelpInfo, string> helpRepository, IRepository<PhoneQuestionInfo, string> questionRepository,
            IObjectMapper objectMapper)
        {
            _stateRepository = stateRepository;
            _campRepository = campRepository;
            _groupRepository = groupRepository;
            _scoreRepository = scoreRepository;
            _helpRepository = helpRepository;
            _questionRepository = questionRepository;
            _objectMapper = objectMapper;
        }

        #region 字典选项

        public Task<string> GetPortraitRemarkTypeSelectStr()
        {
            return GetStateSelectStr("PortraitRemark", "Type");
        }

        public Task<string> GetQuestionTypeSelectStr()
        {
            return GetStateSelectStr("PhoneQuestion", "Type");
        }

        public Task<string> GetAnswerTypeSelectStr()
        {
            return GetStateSelectStr("PhoneAnswer", "Type");
        }

        public Task<string> GetCampStateSelectStr()
        {
            return GetStateSelectStr("Camp", "State");
        }

        /// <summary>培训营状态中的指定几个</summary>
        public Task<string> GetCampStateSelectStr(string[] states)
        {
            // Keeps only the listed code values, in Id order. A value with no matching row is
            // silently absent.
            return GetStateSelectStr("Camp", "State", states);
        }

        public Task<string> GetCampGroupStateSelectStr()
        {
            return GetStateSelectStr("CampGroup", "State");
        }

        /// <summary>
        /// Loads the whole dictionary for the table and column pair, ordered by Id, then filters by
        /// values in memory. A null values keeps all rows. For example, values ["1","3"] keeps only
        /// codes 1 and 3, in Id order, and an empty array yields an empty string.
        /// </summary>
        private async Task<string> GetStateSelectStr(string table, string column, string[] values = null)
        {
            var states = await _stateRepository.GetAll().Where(s => s.TableName == table && s.ColumnName == column).OrderBy(s => s.Id).ToListAsync();
            return Options(states.Where(s => values == null || values.Contains(s.CodeValue)).Select(s => (s.CodeValue, s.DisplayValue)));
        }

        #endregion

        #region 基础信息选项

        public async Task<string> GetStuHelpSelectStr()
        {
            // Options use the string key as the value and the name as the text, ordered by Sort.
            var helps = await _helpRepository.GetAll().OrderBy(h => h.Sort).ToListAsync();
            return Options(helps.Select(h => (h.Id, h.Name)));
        }

        public async Task<string> GetQuestionsSelectStr()
        {
            // Ordered by creation time, oldest first, with the question text as the option text.
            var questions = await _questionRepository.GetAll().OrderBy(q => q.CreationTime).ToListAsync();
            return Options(questions.Select(q => (q.Id, q.Question)));
        }

        #endregion

        #region 训练营

        /// <summary>状态为 states 之一的培训营</summary>
        public async Task<string> GetCampSelectStr(params int[] states)
        {
            // States are matched with an IN-style Contains, and camps are listed newest first. If
            // no states are passed, no camp matches and the result is an empty string.
            var camps = await _campRepository.GetAll().Where(c => states.Contains(c.CampState)).OrderByDescending(c => c.CreationTime).ToListAsync();
            return Options(camps.Select(c => (c.Id, c.Name)));
        }

        /// <summary>培训营的小组</summary>
        public async Task<List<CampGroupDto>> GetCampGroups(string campNo)
        {
            // The camp navigation is eager-loaded before mapping, so the mapper has it available
            // for CampGroupDto. Groups are ordered by Sort.
            var groups = await _groupRepository.GetAllIncluding(g => g.CampInfo).Where(g => g.CampNo == campNo).OrderBy(g => g.Sort).ToListAsync();
            return groups.Select(g => _objectMapper.Map<CampGroupDto>(g)).ToList();
        }

        /// <summary>培训营各小组的得分</summary>
        public async Task<List<GroupScoreDto>> GetScoreInfo(string campNo)
        {
            // Groups and scores come from two queries. Score rows for all the camp's groups are
            // loaded at once and then summed per group in memory.
            var groups = await _groupRepository.GetAll().Where(g => g.CampNo == campNo).OrderBy(g => g.Sort).ToListAsync();
            var groupNos = groups.Select(g => g.Id).ToList();
            var scores = await _scoreRepository.GetAll().Where(s => groupNos.Contains(s.GroupNo)).ToListAsync();
            // Each total sums only that group's rows, and a group with no score rows gets 0. For
            // example, rows with Score 3 and 5 give Score 8.
            return groups.Select(g => new GroupScoreDto
            {
                GroupNo = g.Id,
                GroupName = g.GroupName,
                CampGroupState = g.CampGroupState,
                Score = scores.Where(s => s.GroupNo == g.Id).Sum(s => s.Score),
                AudienceScore = scores.Where(s => s.GroupNo == g.Id).Sum(s => s.AudienceScore),
                PhoneScore = scores.Where(s => s.GroupNo == g.Id).Sum(s => s.PhoneScore)
            }).ToList();
        }

        #endregion

        /// <summary>&lt;option&gt; 字符串</summary>
        internal static string Options(IEnumerable<(string Value, string Text)> items)
        {
            // Both the value and the text are HTML-encoded. For example, ("1","A&B") gives <option
            // value="1">A&amp;B</option>. An empty sequence gives an empty string.
            return string.Concat(items.Select(i => "<option value=\"" + HttpUtility.HtmlEncode(i.Value) + "\">" + HttpUtility.HtmlEncode(i.Text) + "</option>"));
        }
    }
}
