/*
 * Hands out the three teacher center services, each built on first use.
 */
using AddinService.Interface.TeachCenter;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.TeacherCenter.Service;

namespace RalmeNix.TeacherCenter
{
    public class TeacherCenterServiceFactory : ITeacherCenterServiceFactory
    {
        /// <summary>
        /// Static, so every factory instance, including each one built by the lambda registered in
        /// AddIn.Start, shares the same three service objects.
        /// </summary>
        private static IStartFinishClassService _startFinishClassService;
        private static IFloatWindowService _floatWindowService;
        private static IPollingService _pollingService;
        /// <summary>
        /// 授课开关
        /// </summary>
        public IStartFinishClassService StartFinishClassService
        {
            get { return _startFinishClassService ?? (_startFinishClassService = new StartFinishClassService()); }
        }

        public IFloatWindowService FloatWindowService
        {
            // The float window service made here is the one TeacherContext refreshes when the
            // teach condition changes.
            get { return _floatWindowService ?? (_floatWindowService = new TeachFloatWindowService()); }
        }

        public IPollingService PollingService
        {
            get { return _pollingService ?? (_pollingService = new TeachPollingService()); }
        }
    }
}
