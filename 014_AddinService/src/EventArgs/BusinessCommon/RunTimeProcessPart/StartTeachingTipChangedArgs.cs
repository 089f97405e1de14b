/*
 * Event data holding a single tip string, with no other state.
 */
using System;

namespace AddinService.EventArgs.BusinessCommon.RunTimeProcessPart
{
    public class StartTeachingTipChangedArgs : System.EventArgs
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tip { get; set; }
    }
}
