using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper
{
    /// <summary>
    /// totalNum is an int here, unlike the string totalNum in the hierarchy response.
    /// </summary>
    [Portal(ProtalName = "getTeacherPublishedThemePaper")]
    public class GetTeacherPublishedThemePaperResp : IRespBase
    {
        #region 公共属性


        /// <summary>
        /// 接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        ///     主题发布考试列表
        /// </summary>
        public List<ExamInfo> TeacherPublishedThemePaperList { get; set; }

        /// <summary>
        ///     总数量
        /// </summary>
        public int totalNum { get; set; }
        #endregion
    }

    #region


    #endregion

    /// <summary>
    /// A published exam row. It is also reused as a tree node through examInfoList when a report is
    /// built.
    /// </summary>
    public class ExamInfo : ModelBase
    {
        /// <summary>
        /// Collapsed by default, so the task record area stays hidden until a value is set.
        /// </summary>
        private Visibility _taskRecordVisibilit = Visibility.Collapsed;

        /// <summary>
        /// Carries per-class results for the same publish; it is null if the server omits it.
        /// </summary>
        public List<ClassInfo> classList { get; set; }
        /// <summary>
        ///     主题题目id
        /// </summary>
        public string paperId { get; set; }

        /// <summary>
        ///     发布id
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        ///     班级Id
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        ///     班级名称
        /// </summary>
        public string className { get; set; }

        /// <summary>
        ///     试卷名称
        /// </summary>
        public string examName { get; set; }

        /// <summary>
        ///     考试类型ID
        /// </summary>
        public string examTypeValue { get; set; }

        /// <summary>
        ///     考试类型名称
        /// </summary>
        public string examTypeName { get; set; }

        /// <summary>
        ///     学科名称
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        ///     提交人数量
        /// </summary>
        public string submitStudentNum { get; set; }

        /// <summary>
        ///     班级总人数量
        /// </summary>
        public string totalStudentNum { get; set; }

        /// <summary>
        ///     平均得分
        /// </summary>
        public int avgScore { get; set; }

        /// <summary>
        ///     及格人数
        /// </summary>
        public int passNum { get; set; }

        /// <summary>
        ///     考试时间
        /// </summary>
        public string examDate { get; set; }

        /// <summary>
        /// 考试结束时间
        /// </summary>
        public string finishTime { get; set; }
        /// <summary>
        ///     限制时长
        /// </summary>
        public int limitTime { get; set; }

        /// <summary>
        ///     是否限时 1-是 2-否
        /// </summary>
        public string isTimeLimit { get; set; }

        /// <summary>
        /// 考试状态,eg:未开始考试 1,正在考试 2,学生全部答题完成 3,考试结束 4
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string filePath { get; set; }
        /// <summary>
        ///     集合列表,这部分是在考试报告生成时，用当前这个实体类来承载章节结构数据
        /// </summary>
        public ObservableCollection<ExamInfo> examInfoList { get; set; }

        /// <summary>
        ///     作业是否分发
        /// </summary>

        public Visibility taskRecordVisibility
        {
            get { return _taskRecordVisibilit; }
            set
            {
                _taskRecordVisibilit = value;
                RaisePropertyChanged("taskRecordVisibility");
            }
        }
        /// <summary>
        /// 分发状态显示按钮
        /// </summary>
        private Visibility _btnTaskRecordVisibilit;
        public Visibility btnTaskRecordVisibility
        {
            get { return _btnTaskRecordVisibilit; }
            set
            {
                _btnTaskRecordVisibilit = value;
                RaisePropertyChanged("btnTaskRecordVisibility");
            }
        }
    }

    /// <summary>
    /// A class entry in an exam. IsCheked and IsVisible are UI state that notify the view, while
    /// the other fields are plain data.
    /// </summary>
    public class ClassInfo : ModelBase
    {
        private bool _isCheked;
        /// <summary>
        /// Defaults to Visible, which is the first value of the Visibility enum.
        /// </summary>
        private Visibility _isVisible;


        /// <summary>
        /// 平均分
        /// </summary>
        public int avgScore { get; set; }
        /// <summary>
        /// 班级id
        /// </summary>
        public string classId { get; set; }
        /// <summary>
        /// 班级名称
        /// </summary>
        public string className { get; set; }

        public bool IsCheked
        {
            get { return _isCheked; }
            set
            {
                _isCheked = value;
                RaisePropertyChanged("IsCheked");
            }
        }

        /// <summary>
        /// 考试结束时间
        /// </summary>
        public string finishTime { get; set; }
        /// <summary>
        ///     是否限时 1-是 2-否
        /// </summary>
        public string isTimeLimit { get; set; }
        /// <summary>
        /// 限制时长
        /// </summary>
        public string limitTime { get; set; }
        /// <summary>
        /// 及格人数
        /// </summary>
        public int passNum { get; set; }

        /// <summary>
        /// 考试状态,eg:未开始考试 1,正在考试 2,学生全部答题完成 3,考试结束 4
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 提交人数
        /// </summary>
        public string submitStudentNum { get; set; }
        /// <summary>
        /// 班级总人数
        /// </summary>
        public string totalStudentNum { get; set; }

        /// <summary>
        /// 年级id
        /// </summary>
        public string gradeId { get; set; }

        public Visibility IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
    }
}
