/*
 * Holds one publication of a teaching activity to a class: which class, the publish id and count,
 * and the answer rules chosen for it. Every property setter stores its value and raises change
 * notification for binding. Several flags are strings rather than bools. IsAllowGroupEval also has
 * a bool view, IsAllowGroupEval_bool, that converts to and from "1" and "0".
 */
using RalmeNix.LaunchMVVM.Model;
using AddinService.Enum.TeachTask;

namespace AddinService.Model.TeachTask
{
    /*发布信息，一个教学活动可发布多次
 */
    public class TeachTaskPublishClass : ModelBase
    {

        private string _pictureCatalogId;

        public string PictureCatalogId
        {
            get { return _pictureCatalogId; }
            set
            {
                _pictureCatalogId = value;
                RaisePropertyChanged("PictureCatalogId");
            }
        }


        private string _classId;

        public string ClassId
        {
            get { return _classId; }
            set
            {
                _classId = value;
                RaisePropertyChanged("ClassId");
            }
        }


        private string _className;

        public string ClassName
        {
            get { return _className; }
            set
            {
                _className = value;
                RaisePropertyChanged("ClassName");
            }
        }


        /// <summary>
        /// IsGroup is kept as a string here, and nothing in this class converts it to a bool.
        /// </summary>
        private string _isGroup;

        public string IsGroup
        {
            get { return _isGroup; }
            set
            {
                _isGroup = value;
                RaisePropertyChanged("IsGroup");
            }
        }


        private string _publishId;

        public string PublishId
        {
            get { return _publishId; }
            set
            {
                _publishId = value;
                RaisePropertyChanged("PublishId");
            }
        }


        /// <summary>
        /// PublishNum is a string, so no numeric range is enforced.
        /// </summary>
        private string _publishNum;

        public string PublishNum
        {
            get { return _publishNum; }
            set
            {
                _publishNum = value;
                RaisePropertyChanged("PublishNum");
            }
        }

        public string _subCourseTaskId;

        public string SubCourseTaskId
        {
            get { return _subCourseTaskId; }
            set
            {
                _subCourseTaskId = value;
                RaisePropertyChanged("SubCourseTaskId");
            }
        }


        /// <summary>
        /// CanResubmit, IsAllowEval, AutoSendBack and GleanWrongQuestion all start false until set.
        /// </summary>
        private bool _canResubmit;

        public bool CanResubmit
        {
            get { return _canResubmit; }
            set
            {
                _canResubmit = value;
                RaisePropertyChanged("CanResubmit");
            }
        }


        private bool _isAllowEval;

        public bool IsAllowEval
        {
            get { return _isAllowEval; }
            set
            {
                _isAllowEval = value;
                RaisePropertyChanged("IsAllowEval");
            }
        }


        private bool _autoSendBack;

        public bool AutoSendBack
        {
            get { return _autoSendBack; }
            set
            {
                _autoSendBack = value;
                RaisePropertyChanged("AutoSendBack");
            }
        }


        private bool _gleanWrongQuestion;

        public bool GleanWrongQuestion
        {
            get { return _gleanWrongQuestion; }
            set
            {
                _gleanWrongQuestion = value;
                RaisePropertyChanged("GleanWrongQuestion");
            }
        }



        /// <summary>
        /// Reads true only when the string is exactly "1"; null, "0" and "true" all read false.
        /// Writing true stores "1" and writing false stores "0", so after a bool write the string
        /// view never sees any other value.
        /// </summary>
        public bool IsAllowGroupEval_bool
        {
            get { return _isAllowGroupEval == "1"; }
            set
            {
                this._isAllowGroupEval = value ? "1" : "0";
                RaisePropertyChanged("IsAllowGroupEvalEx");
            }
        }

        /// <summary>
        /// Shared by both group-evaluation properties. It starts null, which the bool view reads as
        /// false.
        /// </summary>
        private string _isAllowGroupEval;


        public string IsAllowGroupEval
        {
            get { return _isAllowGroupEval; }
            set
            {
                _isAllowGroupEval = value;
                RaisePropertyChanged("IsAllowGroupEval");
            }
        }

        /// <summary>
        /// The publish status is a free-form string, and no codes are checked here.
        /// </summary>
        private string _publishStatus;

        public string PublishStatus
        {
            get { return _publishStatus; }
            set
            {
                _publishStatus = value;
                RaisePropertyChanged("PublishStatus");
            }
        }
    }

}
