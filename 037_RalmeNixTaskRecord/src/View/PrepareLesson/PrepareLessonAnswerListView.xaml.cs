/*
 * Code-behind for a WPF user control that lists students' answers to a lesson task and forwards
 * user actions to a PrepareLessonAnswerListViewModel read from DataContext; handlers return early
 * when the DataContext is not that type. On load the view model gets a window service, starts its
 * timer and loads data; on unload it is disposed. Student filtering builds a class or group
 * structure from the view model's groups, shows a MultipleStudentsSelector, and sends the chosen
 * ids back through UpdateStudents. Answer attachments open through PlayerFactory in the Station
 * environment and through ITeachCenterService.LoadMedia otherwise. Teacher ratings use a popup
 * whose opening sets IsRefreshing and whose closing or score pick clears it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.TaskRecord;
using GetRecordOfTeachingActivity = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.PrepareLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using AddinService.Model.TeachTask;
using AddinService.Enum;
namespace RalmeNix.TaskRecord.View.PrepareLesson
{
    /// <summary>
    /// PrepareLessonAnswerListView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareLessonAnswerListView : UserControl
    {
        /// <summary>
        /// Holds the most recently created selector so OnUnloaded can detach its CloseEvent
        /// handler; each click replaces it, so only the latest selector is detached there.
        /// </summary>
        private MultipleStudentsSelector _multipleStudentsSelector = null;
        public PrepareLessonAnswerListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// UpdateLayout forces a layout pass before ShowTimer and LoadData run, and
        /// OwnWindowService is assigned first so both calls can already reach it.
        /// </summary>
        private void PrepareLessonAnswerListView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is PrepareLessonAnswerListViewModel)
            {
                var viewModel = this.DataContext as PrepareLessonAnswerListViewModel;
                viewModel.OwnWindowService = new GetOwnWindowService(this);
                this.UpdateLayout();
                viewModel.ShowTimer();
                viewModel.LoadData();
            }

        }

        //选择学生
        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is PrepareLessonAnswerListViewModel)) return;
            var model = this.DataContext as PrepareLessonAnswerListViewModel;
            // With no answered groups the selector is not shown at all; a popup message appears
            // and nothing else changes.
            if (model.TaskGroupList == null || model.TaskGroupList.Count == 0)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoAnsweredStudents"), true);
                return;
            }
            // IsGroup is true only when AllTaskGroupList has more than one entry, e.g. 3 groups
            // produce one TeachTaskGroupInfo each, while a single group is flattened into
            // StudentInfos taken from group [0].
            TeachTaskClassInfo classInfo = new TeachTaskClassInfo()
            {
                ClassId = model.ClassId,
                GroupInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskGroupInfo>(),
                IsGroup = model.AllTaskGroupList.Count > 1
            };
            // Ids currently filtered in the view model; each student offered in the selector
            // starts checked when its id matches one of these by case-sensitive string equality.
            List<string> selectStudentsIds = model.GetStudentsId();
            if (classInfo.IsGroup)
            {

                //分组
                foreach (var group in model.AllTaskGroupList)
                {
                    TeachTaskGroupInfo groupInfo = new TeachTaskGroupInfo()
                    {
                        GroupId = group.groupId,
                        GroupName = group.groupName,
                        StudentInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskStudentInfo>()
                    };

                    foreach (TaskResultStuInfo stu in group.studentList)
                    {
                        TeachTaskStudentInfo stuInfo = new TeachTaskStudentInfo()
                        {
                            StudentId = stu.studentId,
                            StudentName = stu.studentName,
                        };
                        stuInfo.IsSelected = selectStudentsIds.Any(s => s.Equals(stu.studentId));
                        groupInfo.StudentInfos.Add(stuInfo);
                    }
                    classInfo.GroupInfos.Add(groupInfo);
                }
            }
            else
            {
                //不分组
                foreach (var stu in model.AllTaskGroupList[0].studentList)
                {
                    TeachTaskStudentInfo stuInfo = new TeachTaskStudentInfo()
                    {
                        StudentId = stu.studentId,
                        StudentName = stu.studentName,
                    };
                    stuInfo.IsSelected = selectStudentsIds.Any(s => s.Equals(stu.studentId));
                    classInfo.StudentInfos.Add(stuInfo);
                }
            }

            // The selector receives the prepared class structure through LoadStudentsList before
            // it is shown in either environment.
            _multipleStudentsSelector = new MultipleStudentsSelector(model.ClassId)
            {
                LoadStudentsList = classInfo
            };

            // In Station the close handler is called directly once Show returns, not through
            // CloseEvent; it acts only if the selector's DialogResult is already true at that
            // point.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Station)
            {
                AiPopupWin.Show(Window.GetWindow(this), _multipleStudentsSelector, new Thickness(0),
                   LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                   ModelStatus.Original, true, false, false, false);
                MultipleStudentsSelectorCloseEvent(_multipleStudentsSelector);
                return;
            }


            // Outside Station the result arrives later through CloseEvent, which OnUnloaded
            // detaches again.
            _multipleStudentsSelector.CloseEvent += MultipleStudentsSelectorCloseEvent;

            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(_multipleStudentsSelector,
                null, ResourceJoint.Internal_Page,
                LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                 ResourceLevel.First);
        }

        /// <summary>
        /// Applies the selection only when the sender is a selector with DialogResult true, and
        /// always returns true. Selecting all passes null to UpdateStudents and labels the button
        /// with the "All" string; otherwise the label is the first name plus the count, e.g. first
        /// student X with 3 selected gives "X等3人", a single pick shows just the name, and zero
        /// picks leave the label unchanged.
        /// </summary>
        private bool MultipleStudentsSelectorCloseEvent(object sender)
        {
            var studentSelector = sender as MultipleStudentsSelector;
            if (studentSelector != null && studentSelector.DialogResult)
            {
                var model = this.DataContext as PrepareLessonAnswerListViewModel; 
               var selectStudentsIds = studentSelector.IsSelectedAll ? null : studentSelector.SelectedStudentsId;
                model.UpdateStudents(selectStudentsIds);
                if (studentSelector.IsSelectedAll)
                {
                    BtnStudentSelector.Text = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else
                {
                    int selectCount = studentSelector.SelectedStudentsId.Count;
                    if (selectCount > 1)
                    {
                        BtnStudentSelector.Text = string.Format("{0}等{1}人", studentSelector.SelectedStudents[0].StudentName,
                            studentSelector.SelectedStudentsId.Count);
                    }
                    else if (selectCount == 1)
                    {
                        BtnStudentSelector.Text = studentSelector.SelectedStudents[0].StudentName;
                    }
                }
            }
            return true;
        }

        //查看作答的图片
        private void IconAttachOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Two sender kinds are handled: an AiIcon carries the student in Tag and the picture
            // in DataContext, while a ContentControl carries the student and the picture is the
            // entry whose fileUrl equals snapShotUrl.
            TaskResultStuInfo stu = null;
            ResultPicList result = null;
            var env = ContextService.AddInDataCtx.Environment; 
            var model = this.DataContext as PrepareLessonAnswerListViewModel;
            if (model == null) return;
            if (sender is AiIcon)
            {
                AiIcon icon = sender as AiIcon;
                stu = icon.Tag as TaskResultStuInfo;
                result = icon.DataContext as ResultPicList;
            }
            else if (sender is ContentControl)
            {
                stu = (sender as ContentControl).DataContext as TaskResultStuInfo;
                // Both URLs are compared after replacing "//" with "/", so "a//b.png" matches
                // "a/b.png"; the replacement is not repeated, so "a///b.png" becomes "a//b.png"
                // and would not match "a/b.png".
                if (stu != null)
                    result =
                        stu.taskResult.resultPicList.FirstOrDefault(
                            o =>
                                !string.IsNullOrEmpty(o.fileUrl) &&
                                o.fileUrl.Replace("//", "/").Equals(stu.taskResult.snapShotUrl.Replace("//", "/")));
            }
            // Without both a student and a picture the click does nothing.
            if (result == null || stu == null) return;

            // A fileType that yields no extension cannot be mapped to a FormatType, so nothing is
            // opened.
            string ext = FileUtils.GetFileExtNonePoint(result.fileType);
            if (string.IsNullOrEmpty(ext)) return;

            FormatType type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
            // Defaults for non-paper answers: an external page loaded with just the student id;
            // the paper branch below replaces both.
            ResourceJoint resourceView = ResourceJoint.External_Page;
            object loadParam = stu.studentId;
            // Paper answers open on a full internal page with a StudentResultParam carrying the
            // clicked student, every student from the view model, both publish ids and the source
            // type taken from the 课堂 enum value.
            if (result.fileType.Equals("paper"))
            {
                resourceView = ResourceJoint.Internal_Page_Full;
                HotType hot = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(result.subContentType);
                RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent currentStu = new RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent()
                {
                    studentId = stu.studentId,
                    studentName = stu.studentName,
                    status = stu.status
                };
                List<RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult.GroupStudent> last = model.GetAllStudent();
                loadParam = new StudentResultParam
                {
                    CurrentStudent = currentStu,
                    ClassId = model.ClassId,
                    AllStudentList = last,
                    PublishId = model.GetPublishId(),
                    PaperPublishId = result.publishId,
                    SourceType = EnumUtils.EnumToString( GetRecordOfTeachingActivity.RecordTypeEnum.课堂)
                };
                // ContentType is set to "19" for PaperAnalysis and "2" for PaperExamination or
                // UnitTest; any other hot type leaves ContentType unset.
                if (hot == HotType.PaperAnalysis || hot == HotType.PaperExamination || hot == HotType.UnitTest)
                {
                    (loadParam as StudentResultParam).ContentType =  hot == HotType.PaperAnalysis ? "19" : "2";
                }
             
            }
            // Station opens each answer as a dialog owned by the ancestor Window at
            // ResourceLevel.Second; the else branch below sends the same three cases to LoadMedia.
            if (env == ResourceEnvironment.Station)
            {
                //如果是习题集 ，或者口语互动习题，则直接播放。
                if (result.fileType.Equals("zip_mm") || result.fileType.Contains("mm"))
                {
                    PlayerFactory.GetResourceLoader(result, ResourceEnvironment.Station,
                        ResourceShowType.AttachOtherCtrl, stu.studentId, AddinService.Enum.ResourceFlow.ResourceFlowEnum.AnswerResourceView).ShowAsDialog(
                       VisualTreeUtils.GetAncestor<Window>(this), ResourceJoint.External_Page,
                       ResourceLevel.Second);
                }
                else if (type == FormatType.RichText)
                {
                    // Rich-text answers use the parameter built by GetAnswerPicture for this
                    // student instead of loadParam.
                    var textParam = model.GetAnswerPicture(stu);
                    PlayerFactory.GetResourceLoader(result, ResourceEnvironment.Station,
                        ResourceShowType.AttachSamePanel, textParam ,AddinService.Enum.ResourceFlow.ResourceFlowEnum.AnswerResourceView).ShowAsDialog(
                        VisualTreeUtils.GetAncestor<Window>(this), ResourceJoint.External_Page,
                        ResourceLevel.Second);
                }
                else
                {
                    // Only this branch uses resourceView and loadParam, so paper answers reach the
                    // full internal page here.
                    PlayerFactory.GetResourceLoader(result, ResourceEnvironment.Station,
                        ResourceShowType.AttachInternalPage, loadParam, AddinService.Enum.ResourceFlow.ResourceFlowEnum.AnswerResourceView).ShowAsDialog(
                        VisualTreeUtils.GetAncestor<Window>(this), resourceView,
                        ResourceLevel.Second);
                }

            }
            else
            {
                //如果是习题集 ，或者口语互动习题，则直接播放。
                if (result.fileType.Equals("zip_mm") || result.fileType.Contains("mm"))
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(result,
                         ResourceShowType.AttachOtherCtrl, stu.studentId, ResourceJoint.External_Page,
                        ResourceLevel.Second);
                }
                else if (type == FormatType.RichText)
                {
                    // Unlike Station, which uses AttachSamePanel for rich text, this path shows
                    // rich text with AttachInternalPage.
                    var textParam = model.GetAnswerPicture(stu);
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(result,
                        ResourceShowType.AttachInternalPage,textParam, ResourceJoint.External_Page,
                        ResourceLevel.Second);
                }
                else
                {
                    CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(result,
                        ResourceShowType.AttachInternalPage, loadParam, resourceView,
                        ResourceLevel.Second);
                }

            }
        }

        /// <summary>
        ///  点击某个学生。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StudentResultOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Ignores clicks whose element is not bound to a TaskResultStuInfo; otherwise the view
            // model shows that student's detail view.
            if (!(sender is FrameworkElement)) return;
            var dockPanel = sender as FrameworkElement;
            if (!(dockPanel.DataContext is TaskResultStuInfo)) return;
            var stu = dockPanel.DataContext as TaskResultStuInfo;
            var model = this.DataContext as PrepareLessonAnswerListViewModel;
            if (model != null) model.ShowDetailView(stu);
        }

        /// <summary>
        /// Each student is shown by the snapshot template (answer pictures) or the list template
        /// (one row), as the header's style buttons choose.
        /// </summary>
        private void ViewStyle_OnChecked(object sender, RoutedEventArgs e)
        {
            // IsChecked == true treats an unchecked or null snapshot button as a request for the
            // list template.
            Resources["StudentTemplate"] = Resources[RbSnapshotStyle.IsChecked == true ? "SnapshotStudentTemplate" : "ListStudentTemplate"];
        }

        private void PrepareLessonAnswerListView_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Disposing here pairs with ShowTimer and LoadData in OnLoaded, so reloading the
            // control runs them again on the same view model.
            PrepareLessonAnswerListViewModel viewModel = this.DataContext as PrepareLessonAnswerListViewModel;
            if (viewModel != null) viewModel.Dispose();
            if (_multipleStudentsSelector != null)
                _multipleStudentsSelector.CloseEvent -= MultipleStudentsSelectorCloseEvent;
        }

        private void CbComments_OnChecked(object sender, RoutedEventArgs e)
        {
            return;

        }

        //教师点评
        private void TearchEval_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            //班班通 模式下不允许点评。
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.Normal) return ;
            // Teacher rating is refused earlier when TeachModel is Normal, before the view model
            // is touched.
            PrepareLessonAnswerListViewModel viewModel = this.DataContext as PrepareLessonAnswerListViewModel;
            if (viewModel == null) return;
            // IsRefreshing stays true while the rating popup is open and is cleared once a score
            // is picked or the popup closes.
            viewModel.IsRefreshing = true;
            // The rating popup is looked up by name among the children of the clicked DockPanel.
            var popup =
                (Popup)VisualTreeUtils.GetChildObject<AiPopupEx>(sender as DockPanel,
                    "TearchEvalPop");
            // With StaysOpen false a click outside closes the popup, which raises Closed and
            // clears IsRefreshing.
            popup.StaysOpen = false;
            // Removing before adding keeps exactly one Closed handler even when the same popup is
            // opened many times.
            popup.Closed -= TearchEvalPop_OnClosed;
            popup.Closed += TearchEvalPop_OnClosed;
            popup.IsOpen = true;
        }

        private void TearchEvalPop_OnClosed(object sender, System.EventArgs e)
        {
            var viewModel = this.DataContext as PrepareLessonAnswerListViewModel;
            if (viewModel != null) viewModel.IsRefreshing = false;
        }

        private void TearchEvalPop_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-up handled stops it from bubbling further from inside the rating
            // popup.
            e.Handled = true;
            return;
        }

        //评分 ，,如在一个popup中，一个可被选择的按钮，会在这儿获取 要操作的数据，然后 关闭popup
        private void RankCtrl_OnOnSelectedScore(object sender, RoutedEventArgs e)
        {
            // Clears IsRefreshing, closes the popup reached through the parent of the named Border
            // "BdPopChild", then rates with the EvaluateItem in the sender's Tag. The popup is
            // closed even when Tag holds no EvaluateItem, and TeacherEvaluate receives the popup's
            // DataContext as the rated item.
            var viewModel = this.DataContext as PrepareLessonAnswerListViewModel;
            if (viewModel == null) return;
            viewModel.IsRefreshing = false;
            FrameworkElement ele = sender as FrameworkElement;
            if (ele == null) return;
            var popup = VisualTreeUtils.GetParentObject<Border>(ele, "BdPopChild").Parent as AiPopupEx;
            if (popup == null) return;
            popup.IsOpen = false;
            EvaluateItem selectedRank = ele.Tag as EvaluateItem;
            if (selectedRank == null) return;
            viewModel.TeacherEvaluate(selectedRank.itemId, popup.DataContext);
        }

        //未提交的学生名单。
        private void BtnShowUnSubmitListOnClick(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is PrepareLessonAnswerListViewModel)) return;
            var model = this.DataContext as PrepareLessonAnswerListViewModel;
            // The list control is bound directly to the view model's UnSubmitStudentList and, like
            // the selector, shows as an AiPopupWin in Station or through LoadMedia elsewhere.
            var studentListCtrl = new UnsubmitStudentList() { DataContext = model.UnSubmitStudentList };
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Station)
            {
                AiPopupWin.Show(Window.GetWindow(this), studentListCtrl, new Thickness(0),
                    LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"),
                    ModelStatus.Original, true, false, false, false);
                return;
            }

            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(studentListCtrl,
                null, ResourceJoint.Internal_Page,
                LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"),
                ResourceLevel.First);
        }

        //同伴点评。
        private void PeerEvalOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike the teacher popup, this popup neither changes IsRefreshing nor subscribes to
            // Closed; StaysOpen false closes it on an outside click.
            var popup =
           (Popup)VisualTreeUtils.GetChildObject<AiPopupEx>(sender as StackPanel,
               "PeerEvalPop");
            popup.StaysOpen = false;
            popup.IsOpen = true;
            return;
        }


    }
}
