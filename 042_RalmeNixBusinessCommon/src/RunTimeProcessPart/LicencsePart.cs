/*
 * Initialises the licence service at login with the context's IsLicenseExpired flag, at Lowest
 * priority, and always reports success.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 注册服务
    /// license验证
    /// </summary>
    public class LicencsePart : LauchPartBase, ILoginPart
    {
        #region ILoginPart 成员

        public void Dispose()
        {
        }
        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Lowest;
            }
            set
            {
                
            }
        }

        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            // Only the flag is passed. Because this step never returns false, any consequence of
            // an expired licence is handled inside LicencseService.
            LicencseService.GetInstance().InitService(context.IsLicenseExpired);
            errorString = string.Empty;
            return true;
        }

        #endregion

    }
}
