/*
 * Dialog content for sending a published exam back to chosen classes, with three switches that
 * pick which content is returned. The constructor fills a grade list and a class list. Grade check
 * boxes filter which classes are visible, and a master check box both mirrors and sets the class
 * check boxes. On send, the classes whose grade and own box are both checked go out in one
 * request, with the three switches as "1"/"0" flags, and a successful reply closes the hosting
 * popup window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.JsonModel.Paper.RebackPublish;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.ExamCenter.Controls.View
{
    /// <summary>
    /// SendBackExamView.xaml 的交互逻辑
    /// </summary>
    public partial class SendBackExamView : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the setters call it without
        /// comparing values, so assigning the same value still notifies bindings.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region 成绩可见 标准答案可见 解析可见
        /// <summary>
        /// All three content switches start on, so by default every flag in the request is "1".
        /// </summary>
        private bool _standardSelected = true;
        public bool StandardSelected
        {
            get { return _standardSelected; }
            set
            {
                _standardSelected = value;
                this.RaisePropertyChanged("StandardSelected");
            }
        }

        private bool _markSelected = true;
        public bool MarkSelected
        {
            get { return _markSelected; }
            set
            {
                _markSelected = value;
                this.RaisePropertyChanged("MarkSelected");
            }
        }

        private bool _analyseSelected = true;
        public bool AnalyseSelected
        {
            get { return _analyseSelected; }
            set
            {
                _analyseSelected = value;
                this.RaisePropertyChanged("AnalyseSelected");
            }
        }
        #endregion

        private string publishId = "";
        private ObservableCollection<DictInfoViewModel> _gradeList;

        private ObservableCollection<ClassInfo> _releaseClassList;

        public ObservableCollection<ClassInfo> ReleaseClassList
        {
            // Created lazily, so reading it never yields null, even before the constructor assigns
            // it.
            get { return _releaseClassList ?? (_releaseClassList = new ObservableCollection<ClassInfo>()); }
            set
            {
                _releaseClassList = value;
                this.RaisePropertyChanged("ReleaseClassList");
            }
        }
        
        public ObservableCollection<DictInfoViewModel> GradeList
        {
            get { return _gradeList; }
            set
            {
                _gradeList = value;
                this.RaisePropertyChanged("GradeList");
            }
        }

        public SendBackExamView(ObservableCollection<DictInfoViewModel> gradeList, List<ClassInfo> classList,string publishId)
        {
            this.publishId = publishId;
            // init binding data
            this.GradeList = gradeList;
            // The classes are copied into a fresh collection before InitializeComponent, so the
            // bindings find both lists filled when they first resolve.
            this.ReleaseClassList = new ObservableCollection<ClassInfo>();
            classList.ForEach(o =>
            {
                ReleaseClassList.Add(o);
            });

            this.InitializeComponent();

            // Set after InitializeComponent because the named box exists only then; setting
            // IsChecked in code does not raise Click, so AllCheck_OnClick does not run and each
            // class keeps its own IsCheked value.
            allCheck.IsChecked = true;
        }

        private void Grade_OnClick(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if(checkBox != null)
            {
                if (GradeList != null && _releaseClassList != null)
                {
                    ShowSlectGradeList();
                }
            }
        }

        /// <summary>
        /// 没有选择年级 就显示所有的班级列表
        /// </summary>
        private void ShowSlectGradeList()
        {
            var selectedGradle = CollectionUtils.ToObservableCollection(GradeList.Where(g => g.IsChecked));
            // When no grade is left checked, every grade is re-checked and every class shown, so
            // the view never stays with zero grades selected.
            if (selectedGradle == null || selectedGradle.Count < 1)
            {
                // display all
                foreach (var classInfo in ReleaseClassList)
                {
                    classInfo.IsVisible = Visibility.Visible;
                }

                foreach (var g in GradeList)
                {
                    g.IsChecked = true;
                }
            }
            else
            {
                // 选择的年级的班级
                foreach (var classInfo in ReleaseClassList)
                {
                    // Each class starts hidden and becomes visible at the first checked grade
                    // whose DictValue equals its gradeId; with grades "7" and "8" checked, a class
                    // with gradeId "9" stays collapsed.
                    classInfo.IsVisible = Visibility.Collapsed;
                    foreach (var g in selectedGradle)
                    {
                        if (classInfo.gradeId == g.DictValue)
                        {
                            classInfo.IsVisible = Visibility.Visible;
                            break;
                        }
                    }
                }
            }

            // The master box reflects every class, hidden ones included, so one hidden unchecked
            // class keeps it off.
            allCheck.IsChecked = ReleaseClassList.All(o => o.IsCheked);
            // Assigning through the setter notifies the binding, so the list redraws in numeric
            // grade order ("10" after "9"), with an empty gradeId sorted as 0; any other gradeId
            // must parse as an integer or int.Parse throws.
            ReleaseClassList = CollectionUtils.ToObservableCollection(ReleaseClassList.OrderBy(c => (string.IsNullOrEmpty(c.gradeId) ? 0 : int.Parse(c.gradeId))));
        }

        /// <summary>
        /// 班级的CheckBox选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbClass_OnChecked(object sender, RoutedEventArgs e)
        {
            // With three classes and one unchecked, the master box turns off; checking that last
            // class turns it back on.
            if (ReleaseClassList.All(p => p.IsCheked))
            {
                this.allCheck.IsChecked = true;
            }
            else
            {
                this.allCheck.IsChecked = false;
            }
        }

        private void AllCheck_OnClick(object sender, RoutedEventArgs e)
        {
            // Applies to every class, including ones the grade filter has hidden.
            if (this.allCheck.IsChecked == true)
            {
                foreach (var classInfo in ReleaseClassList)
                {
                    classInfo.IsCheked = true;
                }
            }
            else
            {
                foreach (var classInfo in ReleaseClassList)
                {
                    classInfo.IsCheked = false;
                }
            }
        }

        private void btnSendBack_Click(object sender, RoutedEventArgs e)
        {
            // check data valid

            if (!AnalyseSelected && !StandardSelected && !MarkSelected)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), true);
                return;
            }

            string errMsg;
            List<string> classList = new List<string>();
            foreach (var classInfo in ReleaseClassList)
            {
                // A class is sent only if its own box is checked and its grade is checked in
                // GradeList; visibility is not consulted, and a class whose gradeId matches no
                // grade entry is skipped.
                if (GradeList.Any(o => o.DictValue == classInfo.gradeId && o.IsChecked) && classInfo.IsCheked)
                {
                    classList.Add(classInfo.classId);
                }
            }

            if (classList.Count == 0)
            {
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PleaseSelectRebackClass"), true);
                });

                return;
            }

            var rebackReq = new RebackPublishReq
            {
                classIdList = classList, publishId = publishId,sendBackNote = AnalyseSelected?"1":"0",sendBackAnswer = StandardSelected?"1":"0",
                sendBackResult = MarkSelected?"1":"0",answerUserIdList = new List<string>()
            };
            RebackPublishResp rebackResp;
            if (
              BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RebackPublishReq, RebackPublishResp>()
                  .GetJsonData(rebackReq, out rebackResp, out errMsg, true))
            {
                // Success needs a non-null serverResult with resultCode 0; a non-zero code shows
                // the server's message, and a null serverResult shows nothing.
                if (rebackResp.serverResult != null && rebackResp.serverResult.resultCode == 0)
                {
                    // After the message the dialog closes itself through BtnCancel_OnClick, which
                    // ignores its null arguments.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"), true);
                    // sucess
                    BtnCancel_OnClick(null, null);
                }
                else if (rebackResp.serverResult != null)
                {
                    var err = rebackResp.serverResult.resultMessage;
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(err, true);
                    });
                }
            }
            else
            {
                
                var errTitle = LanguageFactory.GetStringByKey("GlobalLanguage_Prompt");
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowPopupMsg(errMsg, true);
                });
            }
          
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree to the enclosing AiPopWin and closes it as a Window; both
            // cancel and a successful send end here.
            var control = VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
            var win = (Window)control;
            win.Close();
        }
    }
}
