/*
 * Starts log synchronisation at login when the run type is anything other than Online. Each job
 * runs on its own new thread, and the step reports success whatever happens.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 日志同步服务
    /// </summary>
    class LogUpdatePart : LauchPartBase, ILoginPart
    {
        /// <summary>
        /// Replaced with a new single-item list on each login that starts jobs.
        /// </summary>
        List<IJob> Jobs;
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

        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            // Skipped entirely for Online; Offline, IntranetOnline or any other type starts the
            // job.
            if (context.RunType != RunType.Online)
            {
                var _logUpdateService = new LogUpdateService();
                Jobs = new List<IJob> { _logUpdateService };
                try
                {
                    if (Jobs != null && Jobs.Any())
                    {
                        foreach (IJob job in Jobs)
                        {

                            try
                            {
                                // These threads are foreground threads by default. Exceptions
                                // inside ExecuteJob happen on that thread, so the handlers here
                                // catch only failures to create or start it.
                                new Thread(job.ExecuteJob).Start();
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            errorString = string.Empty;
            return true;
        }

        #endregion

        public void Dispose()
        {
        }

    }
}
