using System.Windows.Interop;
using RalmeNix.Aiplayer;

namespace RalmeNix.Aiplayer.View
{
    /// <summary>
    /// 视频状态
    /// </summary>
    public enum MediaStatus
    {
        /// <summary>
        /// Default value of the enum, so an uninitialized MediaStatus field reads as None rather
        /// than Stopped until a state is actually assigned.
        /// </summary>
        None,
        /// <summary>
        /// 停止
        /// </summary>
        Stopped,
        /// <summary>
        /// 暂停
        /// </summary>
        Paused,
        /// <summary>
        /// 播放中
        /// </summary>
        Running
    }
    /// <summary>
    /// 打开播放
    /// </summary>
    public delegate void OpenPlayerDelegate(AudioPlayControl ele);
    /// <summary>
    /// 结束播放
    /// </summary>
    public delegate void PlayEndDelegate(AudioPlayControl ele);
}
