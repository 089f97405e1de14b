/*
 * Runs DataFileService during initialization at a fixed Higher priority, because the setter
 * discards assigned values, and always reports success.
 */
using AddinService.Enum;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class DataFilePart : LauchPartBase
    {
        /// <summary>
        ///  依次加载：数据库 -》 Json数据文件
        /// </summary>
        public JobsPriority InitializationPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        public bool PartInit(out string errorMessage)
        {
            // Failures inside Run are neither caught nor reported here; only an exception would
            // stop this step.
            DataFileService.Run();


            errorMessage = string.Empty;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
