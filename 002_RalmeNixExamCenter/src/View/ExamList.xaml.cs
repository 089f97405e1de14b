/*
 * Lists the exams a teacher has published and handles the actions on each class row. On load it
 * creates the view model, fetches the first page of papers and subscribes to the refresh-list
 * message, which reloads page one. Double-clicking a class row opens the paper detail dialog,
 * "more" fetches the next page, delete removes one class's exam, and send back opens a popup with
 * the exam's classes and their grades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core.Interface.Message;
using RalmeNix.ExamCenter.Controls.View;
using RalmeNix.ExamCenter.Language;
using RalmeNix.ExamCenter.Service;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Controls;
using System.Collections.ObjectModel;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using AddinService.Message;
using RalmeNix.Core;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// ExamList.xaml 的交互逻辑
    /// </summary>
    public partial class ExamList
    {
        public ExamListViewModel ExamListVm { get; set; }

        public ExamList()
        {
            InitializeComponent();
            // Clearing the inherited DataContext stops bindings from resolving against a parent's
            // context until Loaded supplies the view model.
            this.DataContext = null;
            this.Loaded += ExamList_Loaded;
        }

        void ExamList_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF can raise Loaded again when the control is re-added to the visual tree, and each
            // time a fresh view model is built and page data fetched anew.
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            ExamListVm = new ExamListViewModel();
            ExamListVm.GetUserPublishedPaper();
            DataContext = null;
            DataContext = ExamListVm;
            // Unregistering first keeps repeated Loaded events from leaving several refresh
            // handlers registered for this view.
            service.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHEXAMLIST, this);
            service.GetMessanger().Register(PaperMsg.MSG_REFRESHEXAMLIST, RefreshExamList, this);
        }

        /// <summary>
        /// Resets search and paging flags so the view model reloads from page one; does nothing
        /// before Loaded has created the view model.
        /// </summary>
        public void RefreshExamList()
        {
            if (ExamListVm != null)
            {
                ExamListVm.IsSearch = false;
                ExamListVm.IsGetMore = false;
                ExamListVm.ExamPageIndex = 1;
                ExamListVm.GetUserPublishedPaper();
            }
        }

        private void Control_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The row Border carries the exam in Tag and the class row in DataContext; both must
            // be present.
            Border activeBorder = sender as Border;
            if (activeBorder == null)
            {
                return;
            }
            ExamInfo activeCollectList = activeBorder.Tag as ExamInfo;
            ClassInfo classInfo = activeBorder.DataContext as ClassInfo;
            if (activeCollectList != null && classInfo != null)
            {
                #region 将类的信息赋值给试卷
                // The class's results are written onto the shared ExamInfo, so it keeps the values
                // of the last class double-clicked.
                activeCollectList.classId       = classInfo.classId;
                activeCollectList.className     = classInfo.className;
                activeCollectList.status        = classInfo.status;
                activeCollectList.avgScore      = classInfo.avgScore;
                activeCollectList.passNum       = classInfo.passNum;
                activeCollectList.finishTime    = classInfo.finishTime;
                activeCollectList.isTimeLimit   = classInfo.isTimeLimit;
                activeCollectList.submitStudentNum = classInfo.submitStudentNum;
                activeCollectList.totalStudentNum = classInfo.totalStudentNum;
                #endregion

                //查看试 卷 详情
                CoreService.PlayerFactory.GetResourceLoader(
                   activeCollectList,
                   ContextService.AddInDataCtx.Environment,
                   ResourceShowType.ExamCenter,
                   null,
                   ResourceFlowEnum.AssignCorrect
                ).ShowAsDialog(Window.GetWindow(this), ResourceJoint.PaperList, ResourceLevel.Chapter, true);
            }
        }

        /// <summary>
        /// Sets the get-more flag and moves to the next page, for example from page 1 to 2, before
        /// fetching.
        /// </summary>
        private void BtnMorePrepareLog_OnClick(object sender, RoutedEventArgs e)
        {
            if (ExamListVm != null)
            {
                ExamListVm.IsGetMore = true;
                ExamListVm.ExamPageIndex++;
                ExamListVm.GetUserPublishedPaper();
            }
        }

        /// <summary>
        /// 删除班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDelete_OnClick(object sender, RoutedEventArgs e)
        {
            Button deleteBtn = sender as Button;
            if (deleteBtn == null)
            {
                return;
            }
            // The button's DataContext is the class row and its Tag is the owning exam; deletion
            // needs both plus a view model.
            ClassInfo classInfo = deleteBtn.DataContext as ClassInfo;
            ExamInfo examInfo = deleteBtn.Tag as ExamInfo;
            if (ExamListVm != null && classInfo != null && examInfo != null)
            {
                ExamListVm.DeleteClassExam(examInfo,classInfo);
            }
        }
        /// <summary>
        /// 发送回去
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendBack_Click(object sender, RoutedEventArgs e)
        {
            ExamInfo examInfo = (sender as AiButton).Tag as ExamInfo;
            if (examInfo == null || examInfo.classList.Count <= 0)
            {
                return;
            }

            List<ClassInfo> allClassInfo = examInfo.classList;
            #region 年级数据
            // Takes SCHOOL_SECTION dictionary entries that have a parent other than "0" and sorts
            // them by dictValue as a number, with an empty value counting as 0; a non-numeric
            // value makes int.Parse throw.
            List<RalmeNix.JsonModel.Other.GetDictItemList.DictInfo> gradeInfo =  
                BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary()
                .Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId != "0")
                .OrderBy(i => string.IsNullOrEmpty(i.dictValue) ? 0 : int.Parse(i.dictValue)).ToList();
            ObservableCollection<DictInfoViewModel> allGradeInfo = new ObservableCollection<DictInfoViewModel>();
            // Orders classes by numeric grade id, so ids "10", "9" and "" come out as "", "9",
            // "10" (0, 9, 10).
            allClassInfo = allClassInfo.OrderBy(o=> string.IsNullOrEmpty(o.gradeId) ? 0 : int.Parse(o.gradeId)).ToList();
            foreach (ClassInfo classInfo in allClassInfo)
            {
                // Every class starts checked in the send-back popup.
                classInfo.IsCheked = true;
                foreach (var grade in gradeInfo)
                {
                    // Each class is matched to the first grade whose value equals its grade id,
                    // and the inner loop stops after that match either way.
                    if (!string.IsNullOrEmpty(grade.dictId) && classInfo.gradeId != null && classInfo.gradeId.Equals(grade.dictValue))
                    {
                        // A grade shared by several classes is added only once.
                        if (allGradeInfo.Any(o => o.DictValue == grade.dictValue))
                        {
                            break;
                        }
                        // Grades are shown checked and disabled.
                        allGradeInfo.Add(new DictInfoViewModel()
                        {
                            IsChecked = true,
                            DictId = grade.dictId,
                            DictName = grade.dictName,
                            DictValue = grade.dictValue,
                            IsEnabled = false
                        });
                        break;
                    }
                }
            }
            #endregion
            // The popup gets the deduplicated grades, the sorted classes and the exam's publish
            // id, and is shown in edit mode.
            SendBackExamView control = new SendBackExamView(allGradeInfo, allClassInfo, examInfo.publishId);
            AiPopupWin.Show(Window.GetWindow(this), control, LanguageFactory.LanguageKeys.ExamCenter_SendBackExam,
                ModelStatus.Edit, true, false, false, false);
        }
    }
}
