using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.LessonPackage.GetClassRoomTaskList;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.LessonPackage.GetTeachingRecordList
{
    /// <summary>
    /// 获取教学记录数响应包
    /// </summary>
    [Portal(ProtalName = "getTeachingRecordList")]
    public class GetTeachingRecordListResp : IRespBase
    {
        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int totalNum { get; set; }

        /// <summary>
        /// 教学记录
        /// </summary>
        public List<TeachingRecordInfo> teachingRecordList { get; set; }



    }
    /// <summary>
    /// 授课日程
    /// </summary>
    public class TeachingRecordInfo
    {
        /// <summary>
        /// 日程id
        /// </summary>
        public string scheduleid { get; set; }

        /// <summary>
        /// 年级id
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        /// 是否有相关课堂任务:0无，1有
        /// </summary>
        public string hasClassRoomTask { get; set; }

        /// <summary>
        /// 学科id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 教材章节                                  
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 授课日程对应的教材章节名称
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 授课日程时间
        /// </summary>
        public string teachingTime { get; set; }

        /// <summary>
        /// 关联的课堂记录，响应中非必须，后面无法消耗数据
        /// </summary>
        [JsonIgnore]
        public List<CourseRecordInfo> courseRecordList { get; set; }


    }
}
