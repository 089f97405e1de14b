/*
 * Lists resource list categories with string codes. The integer values 0 to 14 follow declaration
 * order, not code order. For example, Animation has value 2 but its code ends in 003, while
 * AudioVideo has value 3 and its code ends in 002.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.ResourceOperate.getResourceList
{
    /// <summary>
    /// 资源类型
    /// </summary>
    public enum ResourceType
    {
        //全部
        [EnumDescription("all")]
        All,
        //备课包
        [EnumDescription("CNBJTW0100000000001")]
        PrepareLog,
        //动画
        [EnumDescription("CNBJTW0100000000003")]
        Animation,
        //音视频
        [EnumDescription("CNBJTW0100000000002")]
        AudioVideo,
        //试卷
        [EnumDescription("CNBJTW0100000000006")]
        Paper,
        //电子教材
        [EnumDescription("CNBJTW0100000000000")]
        EBook,
        //图片
        [EnumDescription("CNBJTW0100000000004")]
        Image,
        //文档
        [EnumDescription("CNBJTW0100000000005")]
        Text,
        //游戏习题
        [EnumDescription("CNBJTW0100000000007")]
        GameExercises,
        //课件
        [EnumDescription("CNBJTW0100000000010")]
        Courseware,
        //其他
        [EnumDescription("CNBJTW0100000009999")]
        Other,
        /// <summary>
        /// Recent, Resource and Storage take values 11 to 13, with codes ending 011 to 013. TEST,
        /// further down, aliases Paper and shares its value 4 and its code.
        /// </summary>
        [EnumDescription("CNBJTW0100000000011")]
        Recent,
        [EnumDescription("CNBJTW0100000000012")]
        Resource,
        [EnumDescription("CNBJTW0100000000013")]
        Storage,
        // The resource centre's synchronised tests tab (001) lists the test papers.
        [EnumDescription("CNBJTW0100000000006")]
        TEST = Paper
    }
}
