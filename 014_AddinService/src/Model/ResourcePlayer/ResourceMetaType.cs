/*
 * Groups four enum settings that describe how a resource is treated: a hot type, a format type, a
 * show type and a usage environment, each a plain auto-property with no change notice.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace AddinService.Model.ResourcePlayer
{
    public class ResourceMetaType
    {
        public HotType TypeHot { get; set; }

        /// <summary>
        /// 课程类型。可用变量 CompareType(比较)，FollowType(跟读)，HearType(听写)
        /// </summary>
        public FormatType TypeFormat { get; set; }
        /// <summary>
        /// 显示类型。随堂练习中默认为 整题show
        /// </summary>
        public ResourceShowType ShowType { get; set; }
        public ResourceEnvironment UageEnvironment { get; set; }
    }
}
