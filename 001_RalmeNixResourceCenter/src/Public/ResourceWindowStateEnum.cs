/*
 * Three window states (removing, adding or other), stored as 0, 1 and 2.
 */
namespace RalmeNix.ResourceCenter.Public
{

    public enum ResourceWindowStateEnum
    {
        RemoveWindow = 0,//移除窗口
        AddWindow = 1,
        Other = 2,
    }

}
