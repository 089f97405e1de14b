/*
 * Defines a repeatable attribute that tags a teaching-task add-in with its type, show type, usage
 * environment and show model. Both constructors give the same defaults for the last three (All,
 * All, Normal). They differ only in whether the type is fixed to All or passed in.
 */
using System;
using AddinService.Enum.TeachTask;

namespace AddinService.Attributes.TeachTask
{
    /// <summary>
    /// Inherited is not set, so it takes the AttributeUsage default of true and derived classes
    /// also see the contracts.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class TeachTaskContractAttribute : Attribute
    {
        /// <summary>
        /// 活动类型
        /// </summary>
        public TeachTaskType TeachTaskType { get; set; }

        /// <summary>
        /// 活动显示类型
        /// </summary>
        public TeachTaskShowType TeachTaskShowType { get; set; }

        /// <summary>
        /// 活动使用环境
        /// </summary>
        public TeachTaskUsageEnvironment TeachTaskUsageEnvironment { get; set; }

        /// <summary>
        /// 活动显示模式
        /// </summary>
        public TeachTaskShowModel TeachTaskShowModel { get; set; }

        public TeachTaskContractAttribute()
        {
            TeachTaskType = TeachTaskType.All;
            TeachTaskShowType = TeachTaskShowType.All;
            TeachTaskShowModel = TeachTaskShowModel.Normal;
            TeachTaskUsageEnvironment = TeachTaskUsageEnvironment.All;
        }

        public TeachTaskContractAttribute(TeachTaskType teachTaskType, TeachTaskShowType teachTaskShowType = TeachTaskShowType.All, TeachTaskUsageEnvironment teachTaskUsageEnvironment = TeachTaskUsageEnvironment.All, TeachTaskShowModel teachTaskShowModel = TeachTaskShowModel.Normal)
        {
            TeachTaskType = teachTaskType;
            TeachTaskShowType = teachTaskShowType;
            TeachTaskUsageEnvironment = teachTaskUsageEnvironment;
            TeachTaskShowModel = teachTaskShowModel;
        }
    }
}
