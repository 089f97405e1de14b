using System;

namespace RalmeNix.JsonModel.Enum
{
    /// <summary>
    /// 资源操作类型
    /// </summary>
    public enum ResourceOperateType
    {
        // 无操作
        None = 0,
        // 添加
        Add = 1,
        // 删除
        Delete = 2,
        // 更改
        Modify = 3,
        // 查询
        Query = 4,
        // 定时检测状态
        StateQuery = 5,

        CREATE,
        HANDOUT,
        SAVE,
        Upload,
        VOID
    }
}
