using RalmeNix.JsonModel.WebSearch;
using System;

namespace AddinService.Interface.ResourceFlow.Service
{
    /// <summary>
    /// 前台的网络资料处理接口
    /// </summary>
    public interface IWebResourceService
    {
        /// <summary>
        /// 网络资料的操作
        /// </summary>
        /// <param name="resourceInfo">资料信息（包括downloadUrl和remarks）</param>
        /// <param name="operateType">操作类，查看等</param>
        /// <param name="operateCompletedCallBack"> (bool result(是否成功), string localPath(本地路径), int operateType, Object resourceInfo)</param>
        /// <param name="operateDownLoadCallback"> (float percent, long rate, long kb)</param>
        /// <param name="operateProcessCallBack"> (float percent, long rate, long kb)</param>
        void OperateWebSource(SearchApiResp resourceInfo, int operateType, Action<bool, string, int, object> operateCompletedCallBack, Action<float, long, long> operateDownLoadCallback, Action<float, long, long> operateProcessCallBack);
    }
}
