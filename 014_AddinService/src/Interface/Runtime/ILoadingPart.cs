/*
 * Part for the loading stage: a tip string, a priority, and PartLoading, which returns success and
 * error text.
 */
using AddinService.Enum;
using AddinService.Interface.Context;
using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 实验加载阶段Part
    /// </summary>
    public interface ILoadingPart : IPart, IDisposable
    {
        string LoadingTip { get; set; }
        JobsPriority LoadingPriority { get; set; }
        bool PartLoading(IContext context, out string errorMessage);
    }
}
