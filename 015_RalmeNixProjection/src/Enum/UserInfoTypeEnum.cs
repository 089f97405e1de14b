using System;

namespace RalmeNix.Projection.Enum
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum UserInfoTypeEnum
    {
        /// <summary>
        /// None (-1) marks a message that could not be parsed.
        /// </summary>
        None = -1,       //不存在的消息
        Control = 0,    //老师投影翻转时的消息
        Response = 1,   //应答消息
    }
}
