/*
 * Abstract base for the HTTP request types. It holds the target URLs, the JSON body, the timeouts,
 * the proxy and headers, the check and cancel flags, the work state, and the three callbacks the
 * subclasses fire. A caller sets these through SetParam or the properties and then runs either
 * DoWork or SyncDoWork. DoWork reports through the callbacks and WorkState, while SyncDoWork
 * returns through out parameters. Subclasses supply Check, SetHttpInfo and both work methods.
 */
using System;
using System.Net;
using RalmeNix.HttpCommom.Language;

namespace RalmeNix.HttpCommom
{
    internal abstract class HttpBase : IHttpBaseInterface
    {
        protected WebHeaderCollection WebHeaders;
        protected IWebProxy WebProxy;

        /// <summary>
        /// 业务时间更新回调
        /// </summary>
        public Action<string> BussinessTimeUpdate { get; set; }

        /// <summary>
        /// 传输进度回调
        /// </summary>
        public Action<float, long, long> OnDataProcess { get; set; }

        /// <summary>
        /// 完成回调
        /// </summary>
        public Action<bool, string, Exception> OnDataComplete { get; set; }

        public NetPriority NetPriority { get; set; }
        public WorkState WorkState { get; set; }
        public string ServerUrl { get; set; }
        public string LocalUrl { get; set; }
        public string JsonBody { get; set; }

        /// <summary>
        /// 传输检查控制
        /// </summary>
        public bool BCheck { get; set; }

        /// <summary>
        /// 中断请求
        /// </summary>
        public bool BCutHttp { get; set; }
        public string StrHttpMethod { get; set; }
        public int Timeout { get; set; }
        public int ReadWriteTimeout { get; set; }
        /// <summary>
        /// Size in bytes of the read buffer that the downloaders fill on each Read call.
        /// </summary>
        public readonly int FileBuffSize = 4096;

        /// <summary>
        /// Recomputed on every read: the value NetWorkUtils returns for the first network card,
        /// followed by the local time to the millisecond (17 digits, yyyyMMddHHmmssfff).
        /// </summary>
        public string FID
        {
            get
            {
                return MelroRex.LaunchUtils.NetWorkUtils.GetFirstNetWorkCardMac() +
                    DateTime.Now.ToString("yyyyMMddHHmmssfff");
            }
        }

        /// <summary>
        /// 连接限制条件
        /// </summary>
        protected bool CanLinkServer = true;

        /// <summary>
        /// Defaults are POST, checks on, cancel off, and 10000 ms for both timeouts. Subclass
        /// constructors then override Timeout and NetPriority as needed.
        /// </summary>
        protected HttpBase(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer)
        {
            WebHeaders = headers;
            WebProxy = webProxy;
            NetPriority = NetPriority.PriorityNormal;
            WorkState = WorkState.Init;
            StrHttpMethod = "POST";
            BCheck = true;
            BCutHttp = false;
            Timeout = 10000;
            ReadWriteTimeout = 10000;
            CanLinkServer = canLinkServer;
        }

        /// <summary>
        /// Leaves WebHeaders and WebProxy null and ReadWriteTimeout at 0. CanLinkServer keeps its
        /// initializer value of true.
        /// </summary>
        protected HttpBase()
        {
            NetPriority = NetPriority.PriorityNormal;
            WorkState = WorkState.Init;
            StrHttpMethod = "POST";
            BCheck = true;
            BCutHttp = false;
            Timeout = 10000;
        }

        public virtual NetType GetNetType()
        {
            return NetType.HttpBase;
        }

        /// <summary>
        /// Only assigns. Because localUrl and jsonBody default to null, omitting them clears any
        /// earlier values.
        /// </summary>
        public virtual void SetParam(string serverUrl, string localUrl = null, string jsonBody = null)
        {
            ServerUrl = serverUrl;
            LocalUrl = localUrl;
            JsonBody = jsonBody;
        }

        protected abstract bool Check();

        protected abstract void SetHttpInfo(ref HttpWebRequest request);

        public abstract void DoWork();

        /// <summary>
        /// 同步执行请求
        /// </summary>
        public abstract bool SyncDoWork(out string returnMsg, out Exception ex);
    }
}
