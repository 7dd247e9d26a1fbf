/*
 * Builds one group's drill report from three repositories. It loads the group together with its
 * camp, sums the group's score rows and lists the group's portraits. IObjectMapper turns the camp
 * and group entities into DTOs, while the score DTO is filled by hand from the entity and the
 * sums. ITransientDependency makes the container give each resolve a new instance.
 */
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.ObjectMapping;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCamp.Dto;
using GartaRix.TrainingCampGroup.Dto;
using GartaRix.TrainingPortrait.Dto;

namespace GartaRix.TrainingPortrait
{
    /// <summary>
    /// 演练画像与报告
    /// </summary>
    public class PortraitAppService : ITransientDependency
    {
        private readonly IRepository<CampGroupInfo, string> _groupRepository;
        private readonly IRepository<GroupScoreInfo> _scoreRepository;
        private readonly IRepository<GroupPortraitInfo> _portraitRepository;
        private readonly IObjectMapper _objectMapper;

        public PortraitAppService(IRepository<CampGroupInfo, string> groupRepository, IRepository<GroupScoreInfo> scoreRepository,
            IRepository<GroupPortraitInfo> portraitRepository, IObjectMapper objectMapper)
        {
            _groupRepository = groupRepository;
            _scoreRepository = scoreRepository;
            _portraitRepository = portraitRepository;
            _objectMapper = objectMapper;
        }

        /// <summary>
        /// 小组的演练报告（培训营、小组、得分、画像）；没有该小组时为 null
        /// </summary>
        public async Task<GroupReportDto> GetGroupReportBase(string groupNo)
        {
            // Include loads CampInfo in the same query, so the camp mapping below needs no second
            // round trip. FirstOrDefaultAsync gives null when no group has this Id, and the method
            // then returns null.
            var group = await _groupRepository.GetAllIncluding(g => g.CampInfo).FirstOrDefaultAsync(g => g.Id == groupNo);
            if (group == null)
            {
                return null;
            }
            // Loads all of the group's score rows into memory, so the Sums run in LINQ to Objects
            // and an empty list gives 0. For example, rows 50/5/0 and 30/2/1 give Score 80,
            // AudienceScore 7 and PhoneScore 1.
            var scores = await _scoreRepository.GetAll().Where(s => s.GroupNo == groupNo).ToListAsync();
            // Portraits are returned as entities, not DTOs, and ordered by RemarkType so that rows
            // of one category sit together.
            return new GroupReportDto
            {
                Camp = _objectMapper.Map<CampDto>(group.CampInfo),
                Group = _objectMapper.Map<CampGroupDto>(group),
                Score = new GroupScoreDto
                {
                    GroupNo = group.Id,
                    GroupName = group.GroupName,
                    CampGroupState = group.CampGroupState,
                    Score = scores.Sum(s => s.Score),
                    AudienceScore = scores.Sum(s => s.AudienceScore),
                    PhoneScore = scores.Sum(s => s.PhoneScore)
                },
                Portraits = await _portraitRepository.GetAll().Where(p => p.GroupNo == groupNo).OrderBy(p => p.RemarkType).ToListAsync()
            };
        }
    }
}
