using AddinService.Interface.BusinessFramework;
using System;

namespace AddinService.Model.BusinessModel
{
    /// <summary>
    /// 同步任务表，本地库SyncTask.db
    /// </summary>
    public class SyncTask : IWebHeader
    {
        /// <summary>
        /// 序列
        /// </summary>
        public Int64 QueueNo { get; set; }
        /// <summary>
        /// 请求类型
        /// </summary>
        public Int32 ReqType { get; set; }
        /// <summary>
        /// 请求发生的时候
        /// </summary>
        public DateTime ReqTimeStamp { get; set; }
        /// <summary>
        /// 计策类所在的类型
        /// </summary>
        public string TargetInstance { get; set; }
        /// <summary>
        /// 计策类所在的方法
        /// </summary>
        public string MethodBase { get; set; }
        /// <summary>
        /// 方法中调用的参数
        /// </summary>
        public string Arguments { get; set; }
        /// <summary>
        /// 方法返回值
        /// </summary>
        public string ReturnValue { get; set; }
        /// <summary>
        /// 请求的json
        /// </summary>
        public string ReqJson { get; set; }
        /// <summary>
        /// 请求的业务类型
        /// </summary>
        public string ReqModeType { get; set; }
        /// <summary>
        /// 返回的业务类型
        /// </summary>
        public string RespModeType { get; set; }
        /// <summary>
        /// 前序ID
        /// </summary>
        public string BeforeSyncId { get; set; }
        /// <summary>
        /// 课本ID
        /// </summary>
        public string BookId { get; set; }
        /// <summary>
        /// 目录ID
        /// </summary>
        public string CatalogId { get; set; }
        ///备课ID
        public string PreparelogId { get; set; }
        /// <summary>
        /// 教案ID
        /// </summary>
        public string ScheduleId { get; set; }
        /// <summary>
        /// 课时ID
        /// </summary>
        public string CourseHourId { get; set; }
        /// <summary>
        /// 用户帐号
        /// </summary>
        public string UserAccoount { get; set; }

        /// <summary>
        /// 子类类型：资源/课程表
        /// </summary>
        public string SubContentType { get; set; }

        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryTimes { get; set; }

        /// <summary>
        /// 需要下载的资源文件后缀名称
        /// </summary>
        public string Extension { get; set; }


        /// <summary>
        /// 需要下载的资源文件名(带后缀名)
        /// </summary>
        public string ResourceName { get; set; }


        /// <summary>
        /// 资源信息，
        /// 1、HotFileInfo
        /// 2、HotFileInfo[]
        /// 3、CoursewareInfo
        /// </summary>
        public object ResourceCache { get; set; }


        /// <summary>
        /// 用于临时储存json，替换当前同步队列中json使用
        /// </summary>
        public string OldJson { get; set; }


        /// <summary>
        /// 获取同步队列的Key
        /// </summary>
        public static string GetKey(SyncTask business)
        {
            // The queue key is the plain concatenation of four fields with no separator. Different
            // values can therefore produce the same key, for example "ab"+"c" and "a"+"bc", and a
            // null field adds nothing.
            return business.ReqModeType + business.BeforeSyncId + business.SubContentType + business.UserAccoount;
        }
    }
}
