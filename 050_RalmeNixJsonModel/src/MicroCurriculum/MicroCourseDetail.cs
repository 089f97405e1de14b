/*
 * Extends the micro course with display names, timestamps, a per-class publishing list and an
 * editability flag, as returned in a course detail response. The task list and edit tracking from
 * MicroCourse are inherited unchanged.
 */
using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.JsonModel.MicroCurriculum;
using System.Collections.ObjectModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    public class MicroCourseDetail : MicroCourse
    {
        /// <summary>
        /// 是否已提交
        /// </summary>
        public String submited { set; get; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public String createtime { set; get; }
        /// <summary>
        /// 年级名称
        /// </summary>
        public String gradeName { set; get; }

        /// <summary>
        /// Defaults to "1", the CanMaintenance code in IsEditEnum, so a detail whose JSON lacks
        /// this field counts as editable.
        /// </summary>
        String _isEdit = "1";
        /// <summary>
        /// 是否可以编辑删除,关联 MicroCourseDetail.IsEditEnum
        /// </summary>
        public String isEdit
        {
            get { return _isEdit; }
            set
            {
                // This string flag is separate from the inherited IsEdit method and from EditFlag;
                // setting it does not mark the course as edited.
                _isEdit = value;
                RaisePropertyChanged("isEdit");
            }
        }
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public String lastModifytime { set; get; }
        /// <summary>
        /// 学段名称
        /// </summary>
        public String schoolSectionName { set; get; }
        /// <summary>
        /// 科目名称
        /// </summary>
        public String subjectName { set; get; }

        /// <summary>
        /// 学期名称
        /// </summary>
        public String termName { set; get; }

        public String bookName { set; get; }

        /// <summary>
        /// Null until it is assigned or deserialized; nothing here creates an empty collection.
        /// </summary>
        public String catalogName { set; get; }
        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<ClassList> classList { set; get; }


        #region 枚举
        /// <summary>
        /// 是否可编辑
        /// </summary>
        public enum IsEditEnum
        {
            /// <summary>
            /// 可维护
            /// </summary>
            [EnumDescription("1")]
            CanMaintenance,
            /// <summary>
            /// 不可维护
            /// </summary>
            [EnumDescription("0")]
            NotMaintenance
        }
        #endregion
    }
}
