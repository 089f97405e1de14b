/*
 * Part for the finish stage. It carries a settable FinishClassPriority, and PartFinishClass
 * receives the program context and returns success, with any error text in the out string.
 */
using AddinService.Enum;
using AddinService.Interface.Context;
using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 提供实验结束Part
    /// </summary>
    public interface IFinishClassPart : IPart, IDisposable
    {
        /// <summary>
        /// Settable, so the stage priority can be changed after the part is created.
        /// </summary>
        JobsPriority FinishClassPriority { get; set; }
        /// <summary>
        /// 提供实验运行时Part完成实验主动退出后的收尾动作
        /// </summary>
        /// <param name="context">提供程序context</param>
        /// <param name="errorMessage">返回错误的描述文字,可为空</param>
        bool PartFinishClass(IContext context, out string errorMessage);
    }
}
