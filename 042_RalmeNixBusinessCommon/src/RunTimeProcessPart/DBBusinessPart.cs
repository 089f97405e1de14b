using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class DBBusinessPart : LauchPartBase, ILoadingPart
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

        public void Dispose()
        {
        }
    }
}
