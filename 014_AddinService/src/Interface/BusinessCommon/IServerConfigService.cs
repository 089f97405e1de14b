namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Model.BusinessModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 服务器配置服务
    /// </summary>
    public interface IServerConfigService
    {
        /// <summary>
        /// 保存自动登录信息
        /// </summary>
        /// <param name="portalUrl">ip</param>
        void SaveAutoLoginSetting(string portalUrl);

        /// <summary>
        /// 保存服务器配置
        /// </summary>
        /// <param name="ip">ip</param>
        /// <param name="port">端口</param>
        /// <param name="needClear">是否需要清理等待读取的文件夹</param>
        void SaveLocalServerCongfig(string ip, string port, bool needClear);

        /// <summary>
        /// 获取十二资源平台配置信息对象集合
        /// </summary>
        /// <returns>十二资源平台配置信息对象集合</returns>
        List<PortalSetitingInfo> GetPortalSetitingInfos();

        /// <summary>
        /// 保存十二资源平台配置信息对象集合
        /// </summary>
        /// <param name="setitingInfos">十二资源平台配置信息对象集合</param>
        void SaveSetitingInfos(List<PortalSetitingInfo> setitingInfos);

        /// <summary>
        /// 清理配置
        /// </summary>
        void ClearSetting();

        /// <summary>
        /// 尝试连接服务器
        /// </summary>
        /// <param name="isUpdateConfig">如果是连接成功，是否更新配置信息</param>
        /// <param name="callBack">回掉方法</param>
        void TryTryLinkServer(bool isUpdateConfig = false, Action<bool> callBack = null);

        /// <summary>
        /// 开始链接心跳
        /// </summary>
        void StartLinkHeartBeat();

        /// <summary>
        /// 结束链接心跳
        /// </summary>
        void EndLinkHeartBeat();

        /// <summary>
        /// 开始授课
        /// </summary>
        void StartClass();

        /// <summary>
        /// 下课
        /// </summary>
        void FinishClass();

        /// <summary>
        /// 尝试连接特定服务器地址
        /// </summary>
        /// <param name="url">需要链接的地址</param>
        /// <param name="timeOut">链接超时时间 ms 为单位</param>
        /// <returns>成功true 失败false</returns>
        bool TryLinkServerUrl(string url, int timeOut);

        /// <summary>
        /// 获取引导页LOGO路径
        /// </summary>
        /// <returns></returns>
        string GetCustomLogoPath();

        /// <summary>
        /// 更新Logo图片
        /// </summary>
        void DownAndCacheLogo(string remotePath, string localPath);
    }
}
