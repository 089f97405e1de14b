using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.ResourceOperate.getTeachingActivityList
{
    /// <summary>
    /// 活动类型
    /// </summary>
    public enum ActivityEnum
    {
        //课前预习
        [EnumDescription("0")]
        BeforeLeaning,
        //课后作业
        [EnumDescription("1")]
        HomeWork,
        //课堂活动         
        [EnumDescription("2")]
        ClassRoom
    }

}
