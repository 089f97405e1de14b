using AddinService.Enum;
using AddinService.Interface.Context;
using System;

namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// 提供登录阶段Part
    /// </summary>
    public interface ILoginPart : IPart, IDisposable
    {
        /// <summary>
        /// 处理优先级
        /// </summary>
        JobsPriority LoginPriority { get; set; }
        /// <summary>
        /// 提供登录Part的操作
        /// </summary>
        /// <param name="context">提供程序context</param>
        /// <param name="errorString">返回错误描述,可为空</param>
        bool PartLogin(IContext context, out string errorString);
    }
}
