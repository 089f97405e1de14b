using System;

namespace RalmeNix.Projection.Enum
{
    /// <summary>
    /// Teacher projection lifecycle: None, then Loading, then Projecting, or Failed.
    /// </summary>
    public enum ProjectionStateEnum   //投影状态（老师）
    {
        None,                    //未处于投影状态
        Loading,                 //正准备接收投影数据
        Projecting,              //投影进行中
        Failed,                   //投影失败

    }

    /// <summary>
    /// The two views the teacher can switch between.
    /// </summary>
    public enum ProjectionViewEnum  //投影视图
    {
        StudentsView,        //学生视图
        ProjectionPanel,    //投影显示视图，老师能看见学生投影
    }
}
