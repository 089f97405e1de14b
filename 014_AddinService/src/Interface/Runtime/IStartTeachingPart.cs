/*
 * Part for the teaching-start stage. PartStartTeaching takes StartTeachingEventArgs and reports
 * failure as a RuntimeErrorInfo object, not the string the other stage parts use.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Enum;
using AddinService.Model.Runtime;
using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 实验启动阶段,提供Part
    /// </summary>
    public interface IStartTeachingPart : IPart, IDisposable
    {
        /// <summary>
        /// 默认为OTHER级
        /// </summary>
        JobsPriority StartTeachingPriority { get; set; }
        bool PartStartTeaching(StartTeachingEventArgs args, out RuntimeErrorInfo error);
    }
}
