/*
 * Defines two attributes for tagging resource add-ins. ResourceContractAttribute may appear
 * several times on one target and is inherited, so one class can declare several contracts, for
 * example one per PartType. WinformAttribute appears at most once and carries only the hosting
 * flag. The two ResourceContract constructors leave different defaults, and any property can still
 * be set afterwards by a named argument in the attribute usage.
 */
using System;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceCenter;

namespace AddinService.Attributes.Resource
{
    /// <summary>
    /// 资源包的使用规则定义 
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class ResourceContractAttribute : Attribute
    {
        /// <summary>
        /// 资源包的使用环境
        /// </summary>
        public ResourceEnvironment UsageEnvironment { get; set; }

        /// <summary>
        /// 资源包的热度类型,预览,资源，类目,BUID_IN_HOT
        /// </summary>
        public HotType TypeHot { get; set; }

        /// <summary>
        /// 资源包的文件类型，视频，图片，ZIP,生活化案例，预案等等
        /// </summary>
        public FormatType TypeFile { get; set; }

        /// <summary>
        /// 资源插件的组成部分
        /// </summary>
        public ComposePartType PartType { get; set; }

        /// <summary>
        /// 由IDE编写工具内部标出，是为预览还是为编辑模式
        /// </summary>
        public ResourceShowType ShowType { get; set; }

        /// <summary>
        /// 资源是否需要显示画笔 (某种类型的资源Addin可以设定为：都不需要，检测时需要，一直需要)
        /// </summary>
        public bool IsNeedDrawingBoard { get; set; }

        /// <summary>
        /// 资源包的关联类型（UI显示类型）
        /// ALL ,彩云，PCV，XF，备教场景or授课场景
        /// </summary>
        public ResourceJoint Joint { get; set; }

        /// <summary>
        /// 资源中的自主权，控制是否中断推送流程，以进行自定义方式控制推送信息格式。
        /// </summary>
        public bool NonPush { get; set; }

        /// <summary>
        /// 外部资源包对应的资源类型（内容包类型）
        /// </summary>
        public ResourceCenterJoint SupportResouceType { get; set; }

        /// <summary>
        /// 是否为媒体转换类型
        /// </summary>
        public bool IsTransport { get; set; }
        
        /// <summary>
        ///  为可视化视图资源提供支持
        /// </summary>
        /// <param name="typeHot"></param>
        /// <param name="typeFile"></param>
        /// <param name="usageEnvironment"></param>
        /// <param name="partType"></param>
        /// <param name="showType"></param>
        /// <param name="isNeedDrawingBoard"></param>
        /// <param name="joint"></param>
        /// <param name="isTransport"></param>
        public ResourceContractAttribute(HotType typeHot, FormatType typeFile,
            ResourceEnvironment usageEnvironment, ComposePartType partType, 
            ResourceShowType showType = ResourceShowType.Edit, 
            bool isNeedDrawingBoard = true, ResourceJoint joint = ResourceJoint.All, bool isTransport = false)
        {
            // ShowType defaults to Edit and Joint to All, so [ResourceContract(hot, file, env,
            // part)] gives an editable contract for every joint with IsNeedDrawingBoard true.
            TypeHot = typeHot;
            TypeFile = typeFile;
            UsageEnvironment = usageEnvironment;
            PartType = partType;
            ShowType = showType;
            IsNeedDrawingBoard = isNeedDrawingBoard;
            Joint = joint;
            // SupportResouceType and NonPush have no parameter here. They are always All and false
            // after this constructor, and only named arguments such as NonPush = true change them.
            SupportResouceType = ResourceCenterJoint.All;
            NonPush = false;
            IsTransport = isTransport;
        }

        /// <summary>
        /// Used when the attribute is applied with no positional arguments. TypeHot and PartType
        /// stay at their zero members, HotType.None and ComposePartType.None. UsageEnvironment and
        /// ShowType stay at their zero values, so ShowType does not get the Edit default that the
        /// other constructor gives.
        /// </summary>
        public ResourceContractAttribute()
        {
            IsNeedDrawingBoard = true;
            Joint = ResourceJoint.All;
            // TypeFile is All here, while the other constructor requires it.
            TypeFile = FormatType.All;
            SupportResouceType = ResourceCenterJoint.All;
            NonPush = false;
            IsTransport = false;
        }
    }

    /// <summary>
    /// 为winform附加性质（IWINFOM）
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class WinformAttribute : Attribute
    {
        /// <summary>
        /// 是否为WinForm可嵌入 资源
        /// 暂时只有PPT触控支持
        /// </summary>
        public bool IsWinFormHostable { get; set; }
        /// <summary>
        /// Without an argument the flag is false, so [Winform] alone marks a type as not hostable.
        /// </summary>
        public WinformAttribute(bool isWinFormHostable = false)
        {
            IsWinFormHostable = isWinFormHostable;
        }
    }
}
