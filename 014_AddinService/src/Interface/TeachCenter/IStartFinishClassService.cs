/*
 * Starts and ends a class. StartTeaching takes the same StartTeachingEventArgs that
 * IStartTeachingPart receives, and FinishClass takes no arguments.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;

namespace AddinService.Interface.TeachCenter
{
    public interface IStartFinishClassService
    {
        /// <summary>
        /// 开始上课(由DLL层调用)
        /// </summary>
        void StartTeaching(StartTeachingEventArgs args);

        /// <summary>
        /// 结束上课(由DLL层调用)
        /// </summary>
        void FinishClass();
    }
}
