/*
 * Paper template kinds; each description string is the member's own numeric value written as text.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 模板类型
    /// </summary>
    public enum TemplateType
    {
        [EnumDescriptionAttribute("1")] Objectivity = 1,
        [EnumDescriptionAttribute("2")] Subjectivity = 2
    }
}
