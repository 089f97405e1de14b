using System.Collections.Generic;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Interface.Cache
{
    /// <summary>
    /// 缓存更新接口
    /// </summary>
    internal interface IUpdateCache
    {
        /// <summary>
        /// 获取详细接口的响应
        /// </summary>
        /// <param name="syncTask"></param>
        /// <returns></returns>
        List<IRespBase> GetDetailResp(SyncTask syncTask);

        /// <summary>
        /// 更新缓存数据
        /// </summary>
        /// <param name="detailResp">详细接口的返回</param>
        /// <param name="resourceId">本地ID</param>
        /// <param name="subContentType"></param>
        /// <param name="portalName"></param>
        /// <param name="newResourceId"></param>
        /// <param name="newResourceCode"></param>
        void Update(object detailResp, string resourceId, string subContentType, string portalName,
            string newResourceId = null, string newResourceCode = null);
    }
}
