using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.CommonModel;
using Newtonsoft.Json;
using RalmeNix.LaunchMVVM.Model;
using System.Globalization;

namespace RalmeNix.JsonModel.LessonPackage.GetLessonPackageList
{
    /// <summary>
    /// 获取备授课包资源列表响应包
    /// </summary>
    [Portal(ProtalName = "getLessonPackageList")]
    public class GetLessonPackageListResp : IRespBase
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
        /// 已发布的备授课包ID
        /// </summary>
        public string hisLessonPackageId { get; set; }


        /// <summary>
        /// 备授课包列表
        /// </summary>
        public List<LessonPackageInfo> lessonPackageList { get; set; }
    }
    /// <summary>
    /// 备授课包信息
    /// </summary>
    [Serializable]
    public class LessonPackageInfo : ModelBase
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 教材章节id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 是否已引用
        /// </summary>
        public string isRef { get; set; }

        /// <summary>
        /// 引用次数
        /// </summary>
        public int referTimes { get; set; }

        /// <summary>
        /// 点击量
        /// </summary>
        public int clickTimes { get; set; }

        /// <summary>
        /// 创建人id
        /// </summary>
        public string createUserId { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string createUserName { get; set; }

        /// <summary>
        /// 备课包编码
        /// </summary>
        public string lessonPackageCode { get; set; }

        /// <summary>
        /// 备课包id
        /// </summary>
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 是否含有PPT格式资源
        /// </summary>
        public string isHavePage { get; set; }

        /// <summary>
        /// 备课包名称
        /// </summary>
        public string lessonPackageName { get; set; }

        /// <summary>
        /// 共享范围
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 共享范围名称
        /// </summary>
        public string shareRangeName { get; set; }

        /// <summary>
        /// 备授课包来源
        /// </summary>
        public string sourceId { get; set; }

        /// <summary>
        /// 学科id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 是否是默认备授课
        /// </summary>
        public string isDefault { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateTime { get; set; }

        /// <summary>
        /// 更新时间（yyyy-MM-dd格式）
        /// </summary>
        public string updateTime_date
        {
            // Read-only view of updateTime for display. It returns "" when updateTime is null,
            // empty or unparsable, so it never throws.
            get
            {
                DateTime d;
                // Only the date part is kept; the time of day is dropped. Parsing follows the
                // current culture's rules.
                return DateTime.TryParse(updateTime, out d) ? d.ToString("yyyy-MM-dd") : "";
            }
        }

        /// <summary>
        /// 修改时间星期几
        /// </summary>
        public string updateTime_week
        {
            // The day-of-week name is localised by the current culture, and it is "" when
            // updateTime cannot be parsed.
            get
            {
                DateTime d;
                return DateTime.TryParse(updateTime, out d) ? 
                    CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(d.DayOfWeek) : "";
            }
        }


        /// <summary>
        /// 备课日志
        /// </summary>
        public LessonPrepareLogInfo prepareLog { get; set; }

        /// <summary>
        /// 备授课包资源列表
        /// </summary>
        public List<LessonResourceInfo> resourceList { get; set; }

        /// <summary>
        /// 班级信息
        /// </summary>
        public List<ClassInfo> classList { get; set; }

        /// <summary>
        /// 教学计划
        /// </summary>
        public TeachPlan teachPlan { get; set; }

        /// <summary>
        /// 当为出版社PPT时，此信息为出版社目录名称
        /// </summary>
        public string bookName { get; set; }

        /// <summary>
        /// 当为出版社PPT时，此信息为出版社PPT名称
        /// </summary>
        public string catalogName { get; set; }

        
        /// <summary>
        /// 教材是否为自定义教材
        /// </summary>
        [JsonIgnore]
        public string isUserDefinedBook { get; set; }

        /// <summary>
        /// 教材章节所属年级
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 教材章节所属年级
        /// </summary>
        public string gradeName { get; set; }

        /// <summary>
        /// 年级段编码
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        /// 年级段名称
        /// </summary>
        public string schoolSectionName { get; set; }

        /// <summary>
        /// 教材章节所属学期
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 教材章节所属学期
        /// </summary>
        public string termName { get; set; }

        /// <summary>
        /// 引用备授课包ID
        /// </summary>
        [JsonIgnore]
        public string contentId { get; set; }

        /// <summary>
        /// 临时用存储未发布任务数据成员，
        /// 备课包信息返回列表中可能不存在该参数
        /// </summary>
        [JsonIgnore]
        public List<CourseTaskInfoQuery> UnpublishedTask { get; set; }
    }
    /// <summary>
    /// 教学计划
    /// </summary>
    [Serializable]
    public class TeachPlan : ModelBase
    {
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public string lastModifyTime { get; set; }

        /// <summary>
        /// 教学计划id
        /// </summary>
        public string teachPlanId { get; set; }

        /// <summary>
        /// 教学计划名称
        /// </summary>
        public string teachPlanName { get; set; }

        /// <summary>
        /// 教学计划类型
        /// </summary>
        public string type { get; set; }
    }
    /// <summary>
    /// 备课日志信息
    /// </summary>
    [Serializable]
    public class LessonPrepareLogInfo
    {
        /// <summary>
        /// 备课日志创建者id
        /// </summary>
        public string createUserId { get; set; }

        /// <summary>
        /// 备课日志id
        /// </summary>
        public string preparelogId { get; set; }

        /// <summary>
        /// 课时id
        /// </summary>
        public string courseHourId { get; set; }

        /// <summary>
        /// 备课日志创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// 备课日志名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 备课日志类型coursehour
        /// </summary>
        public string type { get; set; }
    }
    /// <summary>
    /// 备授课包资源信息
    /// </summary>
    [Serializable]
    public class LessonResourceInfo : ModelBase
    {
        /// <summary>
        /// 资源内容key
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 资源创建者id
        /// </summary>
        public string createUserId { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        public string isEncrypt { get; set; }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string resourceCode { get; set; }

        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourceName { get; set; }

        /// <summary>
        /// 文件信息
        /// </summary>
        public LessonFileInfo file { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        [JsonIgnore]
        public string lastUpdateTime
        {
            // lastUpdateTime mirrors file.lastmodifyTime. It gives "" when file is null, so
            // callers comparing times need not null-check file.
            get
            {
                return file == null ? "" : file.lastmodifyTime;
            }
            // Assignments are discarded on purpose, because the value always comes from file. The
            // setter exists only so that binding or copying code that writes the property does not
            // fail. The property is JsonIgnore, so it never reaches the wire.
            set
            {
                
            }
        }

        /// <summary>
        /// 是否需要保存本地
        /// </summary>
        [JsonIgnore]
        public bool isNeedSave { get; set; }
    }
    /// <summary>
    /// 文件信息
    /// </summary>
    public class LessonFileInfo : ModelBase
    {
        /// <summary>
        /// Backing field for filePath. It holds only what was set explicitly and is separate from
        /// snapshotUrl.
        /// </summary>
        string _filePath;
        /// <summary>
        /// 备课包文件ID
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 文件MD5
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// pptsnapshotUrl路径
        /// </summary>
        public string snapshotUrl { get; set; }

        /// <summary>
        /// 文件路径相对路径
        /// </summary>
        public string filePath
        {
            // When no filePath was supplied (null or empty), the getter falls back to snapshotUrl.
            // Readers therefore can get the snapshot address, not a relative file path.
            get
            {
                // The fallback is decided on each read, so setting filePath to "" later makes
                // snapshotUrl visible again.
                return string.IsNullOrEmpty(_filePath) ? snapshotUrl : _filePath;
            }
            // Only the backing field is set; no change notification is raised.
            set
            {
                _filePath = value;
            }
        }

        /// <summary>
        /// 文件创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 文件最后修改时间
        /// </summary>
        public string lastmodifyTime { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string fileSize { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        public string format { get; set; }
    }

    /// <summary>
    /// 班级信息
    /// </summary>
    [Serializable]
    public class ClassInfo
    {
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }
    }
}
