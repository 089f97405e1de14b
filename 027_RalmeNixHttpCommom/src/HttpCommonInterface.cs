/*
 * Defines the shared contract and enums for the HTTP request layer: a request kind, a priority
 * level and a worker state. The three enums use separate numeric ranges (1–7, 10–12, 100–104), so
 * no value is shared between them.
 */
using System;

namespace RalmeNix.HttpCommom
{
    interface IHttpBaseInterface
    {
        NetType GetNetType();
        void DoWork();
        /// <summary>
        /// Unlike DoWork, this returns success as a bool and hands back the text result and any
        /// caught exception through out parameters.
        /// </summary>
        bool SyncDoWork(out string retVal, out System.Exception ex);
    }

    /// <summary>
    /// 网路请求类型
    /// </summary>
    public enum NetType
    {
        HttpBase = 1,
        /// <summary>
        /// Members after HttpBase number on implicitly, so HttpJson is 2 and WebResource is 7.
        /// </summary>
        HttpJson,  // Http形式的Json请求
        HttpUpload,//上载
        HttpDownload,//下载
        HttpWeb,//浏览器普通网页刷新
        HttpWebDownload,//浏览器进行下载
        WebResource,//网络资源搜索请求(按普通网页请求处理)
    }
    /// <summary>
    /// 优先级
    /// </summary>
    public enum NetPriority
    {
        PriorityHigh = 10,
        PriorityNormal = 11,
        PriorityLow = 12,
    }
    /// <summary>
    /// 处理线程的状态
    /// </summary>
    public enum WorkState
    {
        Init = 100,
        Wait = 101,
        Run = 102,
        Puase = 103,
        Complete = 104
    }
}
