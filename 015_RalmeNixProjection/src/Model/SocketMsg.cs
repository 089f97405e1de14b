/*
 * Defines a per-socket receive state with a fixed 1024-byte buffer, the message record of type,
 * size and payload, and helpers that turn payloads into text for logging.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace RalmeNix.Projection.Model
{
    /// <summary>
    /// 状态共享
    /// </summary>
    class StateObject
    {
        public Socket WorkSocket { get; set; }          // 客户端的通信套接字
        public const int BufferSize = 1024;             //缓冲区的大小
        public byte[] Buffer = new byte[BufferSize];    //异步套接字通信的缓存
    }

    /// <summary>
    /// socket消息体
    /// </summary>
    public class SocketMsg
    {
        public int Type { get; set; }               //消息类型
        public byte[] Content { get; set; }         //消息内容
        public int Size { get; set; }               //消息大小

        /// <summary>
        /// Content is decoded with the system default code page and a null msg yields "null"; for
        /// example Type 5, Size 3, Content "abc" gives "msg.type = 5 Size = 3 msg.content = abc".
        /// </summary>
        public static string ToString(SocketMsg msg)
        {
            string content = "null";

            if (null == msg)
            {
                return content;
            }

            if (null != msg.Content)
            {
                content = Encoding.Default.GetString(msg.Content);
            }

            return "msg.type = " + msg.Type + " Size = " + msg.Size + " msg.content = " + content;
        }

        public static string BytesToString(byte[] content)
        {
            if (null == content)
            {
                return null;
            }

            return Encoding.Default.GetString(content);
        }
    }
}
