/*
 * Passes 170 and 136 to the FullScreenConverterBase constructor and adds no members of its own.
 */
using System.Windows;

namespace RalmeNix.TeacherCenter.Converters
{
    /// <summary>
    /// 运行状态转化为上的图片信息转换器
    /// </summary>
    public class RunningStateToImageHeightConverter : FullScreenConverterBase
    {
        public RunningStateToImageHeightConverter()
            : base(170, 136)
        {
        }
    }
}
