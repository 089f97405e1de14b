using AddinService.Model.ScreenCast;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 投屏服务
    /// </summary>
    public interface IScreenCastService
    {
        /// <summary>
        /// 获取本地投屏设置
        /// </summary>
        /// <returns>投屏设置信息</returns>
        ScreenCastSettingInfo GetLocalSettingInfo(string userId);
        /// <summary>
        /// 保存投屏配置
        /// </summary>
        /// <param name="settingInfo">投屏设置</param>
        /// <returns>结果</returns>
        bool SaveSetting(ScreenCastSettingInfo settingInfo);

        /// <summary>
        /// 开始推送
        /// </summary>
        /// <returns>开始时是否启动推送主成功，如果成功返回真，失败返回假</returns>
        bool StartTeaching(string userId);
        /// <summary>
        /// 获取当前投屏区域宽高参数
        /// </summary>
        /// <param name="userId">userId</param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        void GetCurrentScreenHeightAndWidth(string userId, out string height, out string width);
    }
}
