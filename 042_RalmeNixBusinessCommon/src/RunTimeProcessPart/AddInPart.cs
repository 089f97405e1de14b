/*
 * Loads the add-in assemblies from the Addin folder under the application base directory as one
 * step of the launch loading sequence. It sets a localized tip and always reports success.
 */
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.Language;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using System;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// dss 插件加载
    /// </summary>
    class AddInPart : LauchPartBase, ILoadingPart
    {
        /// <summary>
        /// BaseDirectory usually ends with a separator, so for example C:\App\ plus Addin gives
        /// C:\App\Addin. The path is computed once per instance.
        /// </summary>
        readonly string _addinPath = AppDomain.CurrentDomain.BaseDirectory + "Addin";
        #region ILoadingPart 成员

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

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            LoadingTip = LanguageFactory.LanguageKeys.BusinessLaunchCommon_LoadAddins;
            // Problems inside the loader are not turned into a false result here; only an
            // exception would stop this step.
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(_addinPath,false); 

            errorMessage = string.Empty;
            return true;
        }

        #endregion

        public void Dispose()
        {
        }
   
    }
}
