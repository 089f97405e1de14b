using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    /// <summary>
    /// 包含的班级信息
    /// </summary>
    public class ClassList
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public String classId { set; get; }
        /// <summary>
        /// 班级名称
        /// </summary>
        public String className { set; get; }

        /// <summary>
        /// 是否定时发布
        /// </summary>
        public String isTimeRelease { set; get; }

        /// <summary>
        /// 是否限时
        /// </summary>
        public String isTimeLimit { set; get; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public String finishTime { set; get; }
        /// <summary>
        /// 状态：-2：停用  -1:已删除 0:创建 1:已发布 2:已结束
        /// </summary>
        public String status { set; get; }
        /// <summary>
        /// 是否分组
        /// </summary>
        public String isGroup { set; get; }
        /// <summary>
        /// 发布时间
        /// </summary>
        public String publishTime { set; get; }

        /// <summary>
        /// 设置按定时发布的时间（时间戳）
        /// </summary>
        public String timeReleaseTime { set; get; }
        /// <summary>
        /// 是否可以重新提交（1可以）
        /// </summary>
        public String canReSubmit { set; get; }
        /// <summary>
        /// 评论打标表【t_eval] isEval:是否允许打标（评论）；0：不允许 1：允许
        /// </summary>
        public String isAllowEval { set; get; }
        /// <summary>
        /// 允许评论状态
        /// </summary>
        public enum AllowEvalEnum
        {
            /// <summary>
            /// 允许评论
            /// </summary>
            [EnumDescription("1")]
            AllowEval,
            /// <summary>
            /// 不允许评论
            /// </summary>
            [EnumDescription("0")]
            NotAllowEval
        }
        /// <summary>
        /// 班级发布状态
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// 停用
            /// </summary>
            [EnumDescription("-2")]
            NotUsed,
            /// <summary>
            /// 已删除
            /// </summary>
            [EnumDescription("-1")]
            Deleted,
            /// <summary>
            /// 创建早(暂存):
            /// </summary>
            [EnumDescription("0")]
            Create,
            /// <summary>
            /// 发布: 
            /// </summary>
            [EnumDescription("1")]
            Published,
            /// <summary>
            /// 已结束
            /// </summary>
            [EnumDescription("2")]
            Ended
        }
        /// <summary>
        /// 重新提交
        /// </summary>
        public enum canResubmitEnum
        {
            /// <summary>
            /// 重新提交
            /// </summary>
            [EnumDescription("1")]
            canResubmit,
            /// <summary>
            /// 不重新提交
            /// </summary>
            [EnumDescription("0")]
            NotResubmit
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public Boolean IsChecked { set; get; }
    }
}
