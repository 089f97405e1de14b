/*
 * Requests XMPP info through BusinessService and reuses the first successful response on later
 * calls; exceptions are logged with their stack trace and the cached value is returned.
 */
using System;
using RalmeNix.JsonModel.System.getXmppInfo;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class XmppBiz
    {
        //身份信息缓存类，在程序运行期内保持唯一
        public static GetXmppInfoRsp GetXmppInfoReq(bool newClass = false)
        {
            // Passing true clears the cache first, so if that fetch then fails, null is returned
            // rather than the previous value. Otherwise, while the cache is null, every call
            // retries the request.
            if (newClass)
                _xmppinfo = null;
            try
            {
                if (_xmppinfo != null)
                    return _xmppinfo;

                var business =
                    new Services.BusinessService<GetXmppInfoReq, GetXmppInfoRsp>();
                var request = new GetXmppInfoReq();
                GetXmppInfoRsp resp;
                if (business.GetJsonData(request, out resp, true))
                {
                    _xmppinfo = resp;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "获取xmpp信息错误", ex.StackTrace);
            }

            return _xmppinfo;
        }

        #region 实例字段

        private static GetXmppInfoRsp _xmppinfo;

        #endregion 实例字段
    }
}
