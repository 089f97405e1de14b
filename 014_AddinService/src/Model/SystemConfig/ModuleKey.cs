using MelroRex.LaunchUtils;

namespace AddinService.Model.SystemConfig
{
    /// <summary>
    /// Prefixes P_ and A_ form two groups; each description equals the member name.
    /// </summary>
    public enum ModuleKey
    {
        /// <summary>
        /// Values run from 0 to 11 with no gaps; inserting a member in the middle shifts every
        /// stored number after it.
        /// </summary>
        [EnumDescriptionAttribute("P_PrepareLesson")] P_PrepareLesson = 0,
        [EnumDescriptionAttribute("P_MicroCourse")] P_MicroCourse = 1,
        [EnumDescriptionAttribute("A_Topic")] A_Topic = 2,
        [EnumDescriptionAttribute("A_Paper")] A_Paper = 3,
        [EnumDescriptionAttribute("A_MindMap")] A_MindMap = 4,
        [EnumDescriptionAttribute("A_Vote")] A_Vote = 5,
        [EnumDescriptionAttribute("A_Geometry")] A_Geometry = 6,
        [EnumDescriptionAttribute("A_Formula")] A_Formula = 7,
        [EnumDescriptionAttribute("P_TeachPlan")] P_TeachPlan = 8,
        [EnumDescriptionAttribute("P_Content")] P_Content = 9,
        [EnumDescriptionAttribute("P_Production")] P_Production = 10,
        [EnumDescriptionAttribute("P_Other")] P_Other = 11
    }
}
