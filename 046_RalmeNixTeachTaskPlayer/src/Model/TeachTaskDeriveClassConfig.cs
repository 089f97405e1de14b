/*
 * Plain configuration holders: a list of entries, each tying a long Key to a type's full name and
 * the name of its factory interface.
 */
using System.Collections.Generic;

namespace RalmeNix.TeachTaskPlayer.Model
{
    public class TeachTaskDeriveClassModel
    {

        /// <summary>
        /// 两个字节标识教学任务类型，两个字节标识教学任务使用场景
        /// </summary>
        public long Key { get; set; }

        /// <summary>
        /// 类名
        /// </summary>
        public string TeachTaskDeriveTypeFullName { get; set; }

        /// <summary>
        /// 派生类对应的工厂类名
        /// </summary>
        public string ServiceFactoryIntefaceName { get; set; }

    }

    /// <summary>
    /// Root object that wraps the whole list of derived-class entries.
    /// </summary>
    public class TeachTaskDeriveClassConfig
    {
        #region 存储加载教学任务派生类配置项

        #region 属性

        /// <summary>
        /// 类列表
        /// </summary>
        public List<TeachTaskDeriveClassModel> TeachTaskDeriveClassList { get; set; }

        #endregion

        #endregion
    }
}
