/*
 * Passes 260 and 204 to the FullScreenConverterBase constructor and adds no members of its own.
 */
using System.Windows;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// 运行状态转化为上的图片信息转换器
    /// </summary>
    public class RunningStateToFullImageHeightConverter : FullScreenConverterBase
    {
        public RunningStateToFullImageHeightConverter()
            : base(260, 204)
        {
        }
    }
}
