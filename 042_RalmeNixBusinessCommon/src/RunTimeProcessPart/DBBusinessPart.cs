using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessFramework.Local.Submit;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class DBBusinessPart : LauchPartBase, ILoadingPart, ILoginPart, ILoginOutPart
    {
        #region ILoadingPart
        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// A database init failure is only logged. Loading continues and reports success.
        /// </summary>
        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            //初始化数据库
            if (!DBService.InitUserDB())
                Log.Write(Log.LogType.Error, "初始化数据库失败");
            errorMessage = string.Empty;
            return true;
            
        }


        #endregion

        #region ILoginPart, ILoginOutPart
        public JobsPriority LoginPriority
        {
            get { return JobsPriority.Normal; }
            set { }
        }

        public JobsPriority LoginOutPriority
        {
            get { return JobsPriority.Normal; }
            set { }
        }

        /// <summary>
        /// Starts the upload queue of the signed-in user: the requests saved in this database while
        /// offline (and those queued later) are sent once the server answers.
        /// </summary>
        public bool PartLogin(AddinService.Interface.Context.IContext context, out string errorString)
        {
            SubmitService.Instance.Start();
            errorString = string.Empty;
            return true;
        }

        /// <summary>
        /// Stops the queue's thread, waiting or not for the server; what is left stays saved for the next login.
        /// </summary>
        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            SubmitService.Instance.Stop();
            SubmitService.Instance.Dispose();
            errorMessage = string.Empty;
            return true;
        }
        #endregion

        public void Dispose()
        {
        }
    }
}
