/*
 * Dialog that lets the teacher pick one subject for a school section. On construction it looks up
 * the section's subjects from the dictionary service. It puts the subjects the user teaches, taken
 * from the shared PrepareContext, into one list and all other subjects into a second list. The two
 * selection properties exclude each other, and SelectedSubject returns whichever one is set. OK
 * closes the dialog with a true result only when a subject is selected. Cancel and Close return
 * false.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.PrepareCenter
{
    /// <summary>
    /// SelecteSubjectWin.xaml 的交互逻辑
    /// </summary>
    public partial class SelecteSubjectWin : INotifyPropertyChanged
    {
        private readonly string _schoolSection;
        private  ObservableCollection<SubjectInfo> _teachingSubjects;
        private  ObservableCollection<SubjectInfo> _otherSubjects;
        private  SubjectInfo _selectedTeachingSubject;
        private  SubjectInfo _selectedOtherSubject;
        public SubjectInfo SelectedSubject
        {
            // The teaching selection wins. Because the setters clear each other, at most one of
            // the two selections is non-null at any time.
            get { return SelctedTeahcingSubject ?? SelctedOtherSubject; }
            set { }
        }

        public ObservableCollection<SubjectInfo> TeachingSubjects
        {
            get { return _teachingSubjects ?? (_teachingSubjects = new ObservableCollection<SubjectInfo>()); }
            set
            {
                _teachingSubjects = value;
                OnPropertyChanged("TeachingSubjects");
            }
        }
        public ObservableCollection<SubjectInfo> OtherSubjects
        {
            get { return _otherSubjects ?? (_otherSubjects = new ObservableCollection<SubjectInfo>()); }
            set
            {
                _otherSubjects = value;
                OnPropertyChanged("OtherSubjects");
            }
        }
        public SubjectInfo SelctedTeahcingSubject
        {
            get { return _selectedTeachingSubject; }
            set
            {
                // Setting a non-null value first clears the other selection. That inner call
                // passes null, so it does not recurse again.
                if (value!=null)
                {
                    SelctedOtherSubject = null;
                }
                _selectedTeachingSubject = value;
                OnPropertyChanged("SelctedTeahcingSubject");
            }
        }
        public SubjectInfo SelctedOtherSubject
        {
            get { return _selectedOtherSubject; }
            set
            {
                if (value != null)
                {
                    SelctedTeahcingSubject = null;
                }
                _selectedOtherSubject = value;
                OnPropertyChanged("SelctedOtherSubject");
            }
        }

        public SelecteSubjectWin(string schoolSection)
        {
            InitializeComponent();
            _schoolSection = schoolSection;
            InitDate();
        }


        #region 消息处理
        private void InitDate()
        {
            // With no section ID, both lists stay empty and no subject is selected, so OK only
            // shows the "please select" prompt.
            if (string.IsNullOrEmpty(_schoolSection))
            {
                Log.Write(Log.LogType.Warn, "上课班级没有学段ID","");
                return;
            }
            TeachingSubjects.Clear();
            OtherSubjects.Clear();
            // The first section whose ID matches is used. If there is no match, both lists stay
            // empty.
            var schoolsection = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().FirstOrDefault(s => s.sectionId==_schoolSection);
            var useriniinfos = PrepareCenterBootstrapper.PrepareContext.UserTeachingInfos;
            if (schoolsection!=null)
            {
                var allSubjects = schoolsection.subjectList;
                if (allSubjects != null)
                {
                    // When the user has no teaching info, every subject goes to the other list.
                    // This replaces the collection instance and raises a change notification.
                    if (useriniinfos==null)
                    {
                        OtherSubjects = allSubjects.ToObservableCollection();
                    }
                    else
                    {
                        foreach (var subjectInfo in allSubjects)
                        {
                            // A subject counts as taught when any entry in the user's teaching
                            // info has the same subjectId.
                            if (useriniinfos.Any(s => s.subjectId == subjectInfo.subjectId))
                            {
                                // These checks skip repeated subjectIds, so a subject listed twice
                                // in the section appears only once.
                                if (TeachingSubjects.All(s => s.subjectId != subjectInfo.subjectId))
                                {
                                    TeachingSubjects.Add(subjectInfo);
                                }
                            }
                            else
                            {
                                if (OtherSubjects.All(s => s.subjectId != subjectInfo.subjectId))
                                {
                                    OtherSubjects.Add(subjectInfo);
                                }
                            }
                        }
                    }
                   
                }   
            }
            // The first taught subject is selected by default. For example, if the user teaches
            // Math and Physics, Math is selected.
            if (TeachingSubjects.Any())
            {
                SelctedTeahcingSubject = TeachingSubjects[0];
            }
            else
            {
                // With no taught subjects, the teaching area and the other-subjects tab are
                // collapsed, and the first remaining subject, if there is one, is selected.
                GridTeacher.Visibility = Visibility.Collapsed;
                TbOther.Visibility = Visibility.Collapsed;
                SelctedTeahcingSubject = null;
                SelctedOtherSubject = OtherSubjects.Any() ? OtherSubjects[0] : null;
            }
        }
        #endregion

        #region 事件处理

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // A missing selection keeps the dialog open and shows a prompt.
            if (SelectedSubject==null)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_PleaseSelectSubject"), string.Empty);
                return;
            }
            // Setting DialogResult closes the window and returns true to ShowDialog.
            DialogResult = true;
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so a handler removed on another thread between
        /// the check and the call cannot cause a null call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
