/*
 * Runs memory-leak detection for the length of a login session: login creates a
 * MemoryDetectService and starts it, and logout stops it. The two calls share the instance only
 * through the _memoryDetectService field.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessFramework.Services;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    ///<summary>
    ///登录组件
    /// 内存泄漏检测
    ///</summary>
    class LaunchMemoryDetectPart : LauchPartBase, ILoginPart, ILoginOutPart
    {

        /// <summary>
        /// Holds the most recent service. A second login without a logout replaces it, so only the
        /// newest instance can be stopped here, and logout does not clear the field.
        /// </summary>
        private MemoryDetectService _memoryDetectService;

        #region ILoginPart 成员

        public JobsPriority LoginPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
              
            }
        }

        public bool PartLogin(AddinService.Interface.Context.IContext context,out string errorString)
        {
            errorString = string.Empty;
                _memoryDetectService = new MemoryDetectService();
            _memoryDetectService.StartDetect();
                
            return true;
        }

        #endregion

        #region ILoginOutPart 成员

        public JobsPriority LoginOutPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            errorMessage = string.Empty;
            // The field is null only when logout comes before any login; in that case nothing is
            // stopped.
            if (_memoryDetectService != null)
            {
                _memoryDetectService.StopDetect();
            }
            return true;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
