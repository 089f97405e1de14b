namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Model.BusinessFramework;
    using RalmeNix.JsonModel.System.getVncInfo;
    using System.Collections.Generic;

    /// <summary>
    /// 显示设置服务
    /// </summary>
    public interface IDisplaySettingService
    {
        /// <summary>
        /// 写Vnc配置到Ini
        /// </summary>
        /// <param name="vnc">vnc配置对象</param>
        void WriteVncToIni(ObjVNC vnc);

        /// <summary>
        /// 读取544游戏Ip和port
        /// </summary>
        /// <returns>544游戏Ip和port</returns>
        string ReadRDGameServerIni();
        
        /// <summary>
        /// 获取显示器信息
        /// </summary>
        /// <returns>显示器信息</returns>
        IEnumerable<ScreenDisplayModel> EnumDisplay();
    }
}
