/*
 * Event argument types for the release control. SubmitArgs carries the submitted ReleaseClass with
 * the IsSave and IsCancer flags, and SetCfgArgs carries a SystemCfg.
 */
using System;

namespace RalmeNix.CommonUIControl.ReleaseControl.ServiceClass
{
    public class SubmitArgs : EventArgs
    {
        /// <summary>
        /// Only code in this assembly can set the class.
        /// </summary>
        public ReleaseClass CurrentClass { get; internal set; }
        public bool IsSave { get; set; }
        public bool IsCancer { get; set; }
    }

    public class SetCfgArgs : EventArgs
    {
        public SystemCfg SystemCfg { get; set; }
    }
}
