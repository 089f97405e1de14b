using System.Net.Sockets;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;

namespace RalmeNix.Projection.Handler
{
    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="rotateType"></param>
    public delegate void RotateProjectionCallback(int rotateType);

    /// <summary>
    /// 投影验证回调函数没有返回userName
    /// </summary>
    /// <param name="newSocket"></param>
    /// <param name="oldSocket"></param>
    /// <param name="msg">消息</param>
    /// <returns></returns>
    public delegate int VerifyUserInfoCallBack(Socket newSocket, out Socket oldSocket, SocketMsg msg);

    /// <summary>
    /// 投影验证回调函数
    /// </summary>
    /// <param name="newSocket"></param>
    /// <param name="oldSocket"></param>
    /// <param name="msg"></param>
    /// <param name="userName">返回userName</param>
    /// <param name="screenPosition">screenPosition,位置用于平板中分辨谁的投影。true：客户端的投影,false：服务器端投影</param>
    /// <returns></returns>
    public delegate VerifyResultEnum VerifyUserInfoCallBackAndGetUserName(Socket newSocket, out Socket oldSocket,
        SocketMsg msg, out string userName, out int screenPosition);
}
