/*
 * Holds the type, show type, usage environment and part of a teaching task as shown in the
 * presentation layer, with no behaviour of its own.
 */
using AddinService.Enum.TeachTask;

namespace AddinService.Model.TeachTaskPlayer
{
    /// <summary>
    /// 教学任务在演示层中的媒体信息
    /// </summary>
    public class TeachTaskMetaData
    {
        public TeachTaskType TeachTaskType { get; set; }
        public TeachTaskShowType TeachTaskShowType { get; set; }
        public TeachTaskUsageEnvironment TeachTaskUsageEnvironment { get; set; }

        public TeachTaskPart TeachTaskPart { get; set; }
    }
}
