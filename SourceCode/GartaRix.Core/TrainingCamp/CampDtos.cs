/*
 * Holds the camp state enumeration and the read shapes for one group's drill report. AutoMapper
 * fills CampDto and CampGroupDto from the CampInfo and CampGroupInfo entities. GroupScoreDto is
 * filled by hand with summed scores, and GroupReportDto bundles all three with the group's
 * portrait rows. The state fields are plain ints, so the enumeration only names the stored
 * numbers.
 */
using System.Collections.Generic;
using Abp.AutoMapper;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCamp.Dto;
using GartaRix.TrainingCampGroup.Dto;

namespace GartaRix.TrainingCamp
{
    /// <summary>
    /// 培训营状态（Camp/State）
    /// </summary>
    public enum CampState
    {
        /// <summary>新建（未审核）</summary>
        UnAuthorize = 1,

        /// <summary>已审核</summary>
        Auditing = 2,

        /// <summary>运行中</summary>
        Training = 3,

        /// <summary>演练总结</summary>
        Conclude = 4,

        /// <summary>结束</summary>
        TrainHasFinished = 9
    }
}

namespace GartaRix.TrainingCamp.Dto
{
    [AutoMapFrom(typeof(CampInfo))]
    public class CampDto
    {
        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds the same int as CampInfo.CampState, one of the CampState values, such as 3 while
        /// the camp is running.
        /// </summary>
        public int CampState { get; set; }
    }

    /// <summary>小组得分</summary>
    public class GroupScoreDto
    {
        public string GroupNo { get; set; }

        public string GroupName { get; set; }

        public int CampGroupState { get; set; }

        public decimal Score { get; set; }

        public decimal AudienceScore { get; set; }

        public decimal PhoneScore { get; set; }

        /// <summary>
        /// Computed on every read and never stored: Score 80, AudienceScore 7 and PhoneScore 1 give
        /// 88.
        /// </summary>
        public decimal TotalScore => Score + AudienceScore + PhoneScore;
    }
}

namespace GartaRix.TrainingCampGroup.Dto
{
    [AutoMapFrom(typeof(CampGroupInfo))]
    public class CampGroupDto
    {
        public string Id { get; set; }

        /// <summary>
        /// AutoMapper flattening fills this from CampInfo.Name. It stays null when the group's
        /// CampInfo was not loaded.
        /// </summary>
        public string CampInfoName { get; set; }

        public string GroupName { get; set; }

        public int CampGroupState { get; set; }
    }
}

namespace GartaRix.TrainingPortrait.Dto
{
    /// <summary>
    /// 小组演练报告
    /// </summary>
    public class GroupReportDto
    {
        public CampDto Camp { get; set; }

        public CampGroupDto Group { get; set; }

        public GroupScoreDto Score { get; set; }

        /// <summary>画像（按 PortraitRemark/Type 的类别）</summary>
        public List<GroupPortraitInfo> Portraits { get; set; }
    }
}
