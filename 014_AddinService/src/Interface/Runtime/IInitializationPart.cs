/*
 * Part for the initialization stage: a priority plus PartInit, which unlike the other stage parts
 * takes no context.
 */
using AddinService.Enum;
using AddinService.Interface.Context;
using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 实验的初始化阶段Part
    /// </summary>
    public interface IInitializationPart : IPart, IDisposable
    {
        JobsPriority InitializationPriority { get; set; }
        bool PartInit(out string errorMessage);
    }
}
