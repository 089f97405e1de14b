namespace AddinService.Interface.Resource.Other
{
    /// <summary>
    ///     资源中可能包含有媒体资料,框架提供播放进度条
    ///     媒体播放状态变化由框架控制.
    /// </summary>
    public interface IMedia
    {
        /// <summary>
        /// Resumes playback after Pause.
        /// </summary>
        void Resum();
        void Pause();

        /// <summary>
        ///     点击播放按钮触发播放状态变换
        ///     框架提供根据标题提供相应的媒体gui的进度条
        ///     插件提供进度条内容
        /// </summary>
        void SetBigPlayEnable(bool enable);

    }
}
