/*
 * Event data for ending a class. It pairs the current IContext with a flag; the two default to
 * null and false.
 */
using System;
using AddinService.Interface.Context;

namespace AddinService.EventArgs.BusinessCommon.RunTimeProcessPart
{
    public class FinishClassEventArgs : System.EventArgs
    {
        /// <summary>
        /// 标记是不是被pad踢出来的
        /// </summary>
        public bool IsKickedByPad { get; set; }

        public IContext Context { get; set; }
    }
}
