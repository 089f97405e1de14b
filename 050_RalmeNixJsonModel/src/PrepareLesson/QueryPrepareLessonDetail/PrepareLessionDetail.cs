/*
 * Detail of a pre-lesson as returned by the query. PrepareLessionDetail extends PrepareLesson with
 * display names, timestamps, an editability flag and the classes the lesson was published to, and
 * it inherits all of PrepareLesson's edit tracking and alias properties. ClassList describes one
 * class's publish settings, and its enums map named states to the string codes held in the
 * matching fields.
 */
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PublicInterface;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLesson.QueryPrepareLessonDetail
{
    /// <summary>
    /// 预习详情
    /// </summary>
    public class PrepareLessionDetail : PrepareLesson
    {

        /// <summary>
        /// The values differ from the codes: CanMaintenance has code "1" and NotMaintenance has
        /// code "0", compared against isEdit.
        /// </summary>
        public enum IsEditEnum
        {
            /// <summary>
            /// 老师正在维护
            /// </summary>
            [EnumDescription("1")]
            CanMaintenance = 0,
            /// <summary>
            /// 老师没有维护
            /// </summary>
            [EnumDescription("0")]
            NotMaintenance = 1
        }
        

        public string submited { get; set; }
        public string createtime { get; set; }
        public string gradeName { get; set; }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        private string _isEdit = "1";
        /// <summary>
        /// Starts as "1", so a detail whose JSON lacks isEdit reads as CanMaintenance's code;
        /// setting it notifies views.
        /// </summary>
        public string isEdit
        {
            get
            {
                return _isEdit;
            }
            set
            {
                _isEdit = value;
                RaisePropertyChanged("isEdit");
            }
        }
        public string lastModifytime { get; set; }
        public string schoolSectionName { get; set; }
        public string subjectName { get; set; }
        public string termName { get; set; }
        public string bookName { get; set; }
        public string catalogName { get; set; }
        /// <summary>
        /// The setter raises no notification, so replacing the collection is not seen by bound
        /// views.
        /// </summary>
        public ObservableCollection<ClassList> classList { get; set; }
    }

    /// <summary>
    /// 班级列表
    /// </summary>
    public class ClassList
    {
        /// <summary>
        /// Codes for isAllowEval: AllowEval is "1" and NotAllowEval is "0", the reverse of their
        /// values 0 and 1.
        /// </summary>
        public enum AllowEvalEnum
        {
            #region 是否允许评点
            /// <summary>
            /// 允许评点
            /// </summary>
            [EnumDescription("1")]
            AllowEval = 0,
            /// <summary>
            /// 不允许评点
            /// </summary>
            [EnumDescription("0")]
            NotAllowEval = 1
            #endregion
        }

        /// <summary>
        /// Codes for status run from "-2" to "2", as in ClassClassInfo's status enum but under
        /// different member names; status "1" corresponds to Published.
        /// </summary>
        public enum StatusEnum
        {
            /// <summary>
            /// 已置灰
            /// </summary>
            [EnumDescription("-2")]
            NotUsed = 0,
            /// <summary>
            /// 已删除
            /// </summary>
            [EnumDescription("-1")]
            Deleted = 1,
            /// <summary>
            /// 待发布
            /// </summary>
            [EnumDescription("0")]
            Create = 2,
            /// <summary>
            /// 进行中
            /// </summary>
            [EnumDescription("1")]
            Published = 3,
            /// <summary>
            /// 已结束
            /// </summary>
            [EnumDescription("2")]
            Ended = 4
        }

        /// <summary>
        /// Codes for canReSubmit: canResubmit is "1" and NotResubmit is "0".
        /// </summary>
        public enum canResubmitEnum
        {
            #region 是否允许再次提交
            /// <summary>
            /// 可再次提交
            /// </summary>
            [EnumDescription("1")]
            canResubmit = 0,
            /// <summary>
            /// 不可再次提交
            /// </summary>
            [EnumDescription("0")]
            NotResubmit = 1
            #endregion
        }
        public string classId { get; set; }
        public string className { get; set; }
        public string isTimeRelease { get; set; }
        public string isTimeLimit { get; set; }
        public string finishTime { get; set; }
        public string status { get; set; }
        public string isGroup { get; set; }
        public string publishTime { get; set; }
        public string timeReleaseTime { get; set; }


        /// <summary>
        /// 是否允许再次提交
        /// </summary>
        public string canReSubmit { get; set; }

        /// <summary>
        /// 是否允许评点
        /// </summary>
        public string isAllowEval { get; set; }

        /// <summary>
        /// 界面显示的字段
        /// </summary>
        [JsonIgnore]
        public bool IsChecked { get; set; }

    }

}
