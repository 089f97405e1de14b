namespace AddinService.Interface.BusinessCommon
{
    using System;

    /// <summary>
    /// 系统时间服务
    /// </summary>
    public interface ISystemTimeService
    {
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns>当前时间</returns>
        DateTime GetNow();
    }
}
