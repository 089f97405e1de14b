using System;
using System.Collections.Generic;
using System.Globalization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.LessonPackage.GetTeachRecordList
{
    /// <summary>
    /// 查询教学记录列表响应包
    /// </summary>
    [Portal(ProtalName = "getTeachRecordList")]
    public class GetTeachRecordListResp : IRespBase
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
        /// 历史备课包列表
        /// </summary>
        public List<TeachingRecord> teachingRecordList { get; set; }
    }
    /// <summary>
    /// 历史备课包
    /// </summary>
    public class TeachingRecord
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教材章节目录id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 目录名称
        /// </summary>
        public string catalogName { get; set; }

        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
        /// <summary>
        /// 年级
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        /// 需清空的数据是否备课包中的内容
        /// </summary>
        public string isCleared { get; set; }

        /// <summary>
        /// 课程表id
        /// </summary>
        public string scheduleId { get; set; }
 
        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 备课包名称
        /// </summary>
        public string lessonPackageName { get; set; }

        /// <summary>
        /// 学科或专业
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科或专业名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 授课日程日期时间
        /// </summary>
        public string teachingTime { get; set; }

        /// <summary>
        /// 授课日程日期（yyyy-MM-dd格式）
        /// </summary>
        public string teachingTime_date
        {
            // Computed from teachingTime on every read and has no setter. An unparsable or null
            // teachingTime gives "" rather than throwing, so bindings show an empty cell.
            get
            {
                DateTime d;
                // TryParse uses the current culture, so the same server string can parse
                // differently on machines with other regional settings. For example, "2023-09-04
                // 08:00:00" becomes "2023-09-04".
                return DateTime.TryParse(teachingTime, out d) ? d.ToString("yyyy-MM-dd") : "";
            }
        }

        /// <summary>
        /// 授课日程日期星期几
        /// </summary>
        public string teachingTime_week
        {
            // Also derived from teachingTime, and it uses the same fallback of "" on a failed
            // parse.
            get
            {
                DateTime d;
                // The day name comes from the current culture, so the text follows the machine
                // language rather than the server. For example, a Monday shows as "Monday" or
                // "星期一".
                return DateTime.TryParse(teachingTime, out d) ? 
                    CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(d.DayOfWeek) : "";
            }
        }
    }
}
