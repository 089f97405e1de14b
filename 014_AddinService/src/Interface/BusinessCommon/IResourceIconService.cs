using System;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.UIResources.Enums;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 资源图标接口
    /// </summary>
    public interface IResourceIconService
    {
        /// <summary>
        /// 得到Icon的路径
        /// </summary>
        /// <param name="fileType">格式类型</param>
        /// <returns>Icon的路径</returns>
        string GetImageIconByFormateType(FormatType fileType);

        /// <summary>
        /// 得到Image的路径
        /// </summary>
        /// <param name="fileType">格式类型</param>
        /// <returns>Image的路径</returns>
        string GetImageByFormateType(FormatType fileType, ResourceEnvironment environment = ResourceEnvironment.PrepareCenter);
        /// <summary>
        /// 根据
        /// </summary>
        /// <param name="hotType"></param>
        /// <param name="formatType"></param>
        /// <returns></returns>
        IconTypes GetIconPathForCS(HotType hotType, FormatType formatType);
        
        /// <summary>
        /// 从资源类型中获得
        /// </summary>
        /// <param name="subContentType"></param>
        /// <param name="formatName"></param>
        /// <returns></returns>
        String GetCurPathFromType(String subContentType, String formatName);
        /// <summary>
        /// 从资源类型中获得
        /// </summary>
        /// <param name="formatName"></param>
        void  SetCurPathFromType(String formatName);
        /// <summary>
        /// 比军文件类型对应的图标
        /// </summary>
        /// <param name="formatName"></param>
        /// <returns></returns>
        void SetCurPathFromType(String subContentType, String formatName);

    }
}
