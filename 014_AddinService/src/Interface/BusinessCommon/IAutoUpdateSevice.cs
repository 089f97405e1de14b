namespace AddinService.Interface.BusinessCommon
{
    using System;

    /// <summary>
    /// 系统自动更新
    /// </summary>
    public interface IAutoUpdateSevice
    {
        /// <summary>
        /// 系统自动更新
        /// </summary>
        /// <param name="runComplete">自动更新完成后的回调过程</param>
        void Start(Action<Boolean> runComplete);
    }
}
