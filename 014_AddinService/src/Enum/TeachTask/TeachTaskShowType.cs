using System;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务显示类型
    /// </summary>
    public enum TeachTaskShowType
    {
        /// <summary>
        /// Numbering starts at 1, so Edit is 2, Browse 3, Result 4 and ResultForRecode 5. Adding a
        /// member in the middle shifts every later value.
        /// </summary>
        All = 1,
        /// <summary>
        /// 编辑
        /// </summary>
        Edit,
        /// <summary>
        /// 浏览
        /// </summary>
        Browse,
        /// <summary>
        /// 结果
        /// </summary>
        Result,
        /// <summary>
        /// 结果_带有上传按钮
        /// </summary>
        ResultForRecode
    }
}
