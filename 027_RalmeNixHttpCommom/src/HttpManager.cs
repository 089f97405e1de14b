/*
 * Singleton that builds request objects by NetType and queues their DoWork on its thread pool.
 * Each request's NetPriority is mapped to a work item priority; SyncAddHttp instead runs
 * SyncDoWork directly on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace RalmeNix.HttpCommom
{
    internal class HttpManager : ThreadPoolService
    {
        private static readonly HttpManager Instance = new HttpManager();

        private HttpManager()
        {
            //业务复杂，最多5个线程
            MaxThread = 5;
        }

        /// <summary>
        /// 返回Http管理
        /// </summary>
        public static HttpManager GetInstance()
        {
            // The single instance is created when the class initializes; the private constructor
            // makes this the only way in.
            return Instance;
        }

        /// <summary>
        /// 创建Http类
        /// </summary>
        public HttpBase CreateHttp(WebHeaderCollection headers, IWebProxy webProxy, bool canLinkServer, NetType netType = NetType.HttpJson, bool IsFilterJsonLog = false)
        {
            // IsFilterJsonLog reaches only HttpJson. WebResource and HttpWeb both produce HttpWeb,
            // and a NetType without a case returns null.
            HttpBase http = null;
            //webHeaders: 添加多的头信息
            switch (netType)
            {
                //--json协议支持post,get
                case NetType.HttpJson:
                    http = new HttpJson(headers, webProxy, canLinkServer, IsFilterJsonLog);
                    break;
                case NetType.HttpUpload:
                    http = new HttpUpLoad(headers, webProxy, canLinkServer);
                    break;
                case NetType.HttpDownload:
                    http = new HttpDownload(headers, webProxy, canLinkServer);
                    break;
                case NetType.HttpWebDownload:
                    http = new HttpWebDownload(headers, webProxy, canLinkServer);
                    break;
                case NetType.WebResource:
                case NetType.HttpWeb:
                    http = new HttpWeb(headers, webProxy, canLinkServer);
                    break;
            }
            return http;
        }

        /// <summary>
        /// 加入线程池下载队列
        /// </summary>
        public void AddHttp(HttpBase http)
        {
            // High maps to Highest for HttpJson and to AboveNormal for other types, so JSON calls
            // run ahead of high-priority transfers. Normal, Low and unknown values map to Normal,
            // BelowNormal and Normal.
            Amib.Threading.WorkItemPriority wPriority;
            switch (http.NetPriority)
            {
                case NetPriority.PriorityHigh:
                    wPriority = (http is HttpJson) ? Amib.Threading.WorkItemPriority.Highest : Amib.Threading.WorkItemPriority.AboveNormal;
                    break;
                case NetPriority.PriorityNormal:
                    wPriority = Amib.Threading.WorkItemPriority.Normal;
                    break;
                case NetPriority.PriorityLow:
                    wPriority = Amib.Threading.WorkItemPriority.BelowNormal;
                    break;
                default:
                    wPriority = Amib.Threading.WorkItemPriority.Normal;
                    break;

            }
            // ThreadDoWork receives http as its state and calls DoWork on a pool thread; results
            // arrive only through the object's callbacks.
            QueueWorkItem(ThreadDoWork, http, wPriority);
        }

        /// <summary>
        /// 批量加入线程池下载队列
        /// </summary>
        public void AddHttp(List<HttpBase> list)
        {
            // Locks the list instance itself, which only excludes code that locks the same list;
            // items are queued in list order, each with its own priority.
            lock (list)
            {
                foreach (var http in list)
                {
                    AddHttp(http);
                }
            }
        }

        public bool SyncAddHttp(HttpBase http, out string retVal, out Exception ex)
        {
            // Bypasses the queue and priority entirely: runs on the calling thread and blocks
            // until the request finishes.
            return http.SyncDoWork(out retVal, out ex);
        }

        private object ThreadDoWork(object name)
        {
            // A state that is not an HttpBase is ignored; the null return becomes the work item's
            // result.
            var state = name as HttpBase;
            if (state != null)
                state.DoWork();
            return null;
        }
    }
}
