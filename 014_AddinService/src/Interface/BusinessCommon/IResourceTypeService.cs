using System;
using System.Collections.Generic;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.Resource;
using AddinService.Enum.TeachTask;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 资源类型服务
    /// </summary>
    public interface IResourceTypeService
    {
        /// <summary>
        /// 通过subContentType获取在资源中心下载的时的filestyle
        /// </summary>
        /// <param name="subContentType"></param>
        /// <returns></returns>
        String SubContentTypeToResourceType(String subContentType);

        /// <summary>
        /// Maps a resource type back to a subContentType. It also takes the current subContentType,
        /// so the result can depend on more than resourcesType alone.
        /// </summary>
        String ResourcesTypeToSubContentType(String resourcesType,String subContentType);
        /// <summary>
        /// 获取资源内部结构类型
        /// 
        /// 与DownLoadResourceInfoAll 的属性subContentType对应
        /// </summary>
        /// <param name="subContentType"></param>
        /// <returns></returns>
        HotType GetHotTypeBySubContentType(String subContentType);

        /// <summary>
        /// 获取资源Subcontenttype通过HotType
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        List<String> GetSubContentTypeListByHotType(ResourceCenterJoint resourceCenterJoint);

        /// <summary>
        /// Gives a single subContentType for a HotType. GetSubContentTypeListByHotType takes
        /// ResourceCenterJoint flags instead and can return several.
        /// </summary>
        String GetSubContentTypeByHotType(HotType hotType);
        /// <summary>
        /// 预习资源类型转化为资源类型
        /// </summary>
        /// <param name="hotType"></param>
        /// <returns></returns>
        HotType FromPrepareLessonHotConverHotType(String hotType);

        /// <summary>
        /// 获取文件类型通过扩展名
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        FormatType GetFormatTypeByExt(String ext);
        /// <summary>
        /// 获取文件类型通过文件路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        FormatType GetFormatTypeByPath(String path);
        /// <summary>
        /// 内置类型转化
        /// </summary>
        /// <param name="stBuildintype"></param>
        /// <returns></returns>
        FormatType BuildinHotCovertToFileType(string strHotType);

        /// <summary>
        /// 获取资源的分类根据任务类型
        /// </summary>
        /// <param name="taskTypes">任务类型集合</param>
        /// <returns>资源分类</returns>
        ResourceCenterJoint GetResourceCenterJointByTaskType(List<TeachTaskType> taskTypes);
    }
}
