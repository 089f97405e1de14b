using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetClassRoomTaskList
{
    /// <summary>
    /// 查询班级课堂任务响应包
    /// </summary>
    [Portal(ProtalName = "getClassRoomTaskList")]
    public class GetClassRoomTaskListResq : IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 任务总数
        /// </summary>
        public int totalRecord { get; set; }

        /// <summary>
        /// 教师关联的课堂记录集合
        /// </summary>
        public List<CourseRecordInfo> courseRecordOfTeacherList { get; set; }
    }
    /// <summary>
    /// 课堂记录
    /// </summary>
    public class CourseRecordInfo
    {
        /// <summary>
        /// 课堂记录id
        /// </summary>
        public string courseRecordId { get; set; }

        /// <summary>
        /// 课堂记录名称
        /// </summary>
        public string courseRecordName { get; set; }

        /// <summary>
        /// 课堂记录类型
        /// </summary>
        public string courseRecordType { get; set; }

        /// <summary>
        /// 课堂记录状态
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 内容关联id
        /// </summary>
        public string contentId { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        public string encryptStatus { get; set; }

        /// <summary>
        /// 内容关联key
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 资源更新后可能变化的路径
        /// </summary>
        public string filePath { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 课堂记录班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 课堂记录科目ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 课堂记录科目名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string finishTime { get; set; }

        /// <summary>
        /// 是否有时间限制
        /// 是：有时间限制
        /// 否：无时间限制
        /// </summary>
        public string isTimeLimit { get; set; }

        /// <summary>
        /// 派发时间
        /// </summary>
        public string timereleasetime { get; set; }

        /// <summary>
        /// 参与人数
        /// </summary>
        public int joinCount { get; set; }

        /// <summary>
        /// 提交人数
        /// </summary>
        public int submitCount { get; set; }
    }
}
