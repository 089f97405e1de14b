/*
 * Event data for a loading update, pairing tip text with an integer progress value; nothing limits
 * Progress to a range.
 */
using System;

namespace AddinService.EventArgs.BusinessCommon.RunTimeProcessPart
{
    public class LoadingTipChangedArgs : System.EventArgs
    {
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tip { get; set; }

        /// <summary>
        /// 进度
        /// </summary>
        public int Progress { get; set; }
    }
}
