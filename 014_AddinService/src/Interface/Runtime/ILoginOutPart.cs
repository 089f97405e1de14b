/*
 * Part for the logout stage: a priority and PartLoginOut, which takes the context and returns
 * success and error text.
 */
using System;
using AddinService.Enum;
using AddinService.Interface.Context;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 登出处理Part
    /// </summary>
    public interface ILoginOutPart: IPart, IDisposable
    {
        JobsPriority LoginOutPriority { get; set; }
        bool PartLoginOut(IContext context, out string errorMessage);
    }
}
