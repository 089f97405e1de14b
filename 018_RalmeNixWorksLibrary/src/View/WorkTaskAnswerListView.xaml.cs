/*
 * Code-behind for a work task's answer list. It takes a WorkTaskAnswerListViewModel from
 * DataContext, sets it up when the control loads and disposes it when the control unloads. A
 * messenger subscription to top-layer changes switches the view model's auto refresh on or off.
 * The student selector button builds a student list with duplicates removed, grouped when there
 * are several groups, from the view model. It shows a MultipleStudentsSelector as a popup or
 * through the teach center service and passes the chosen ids back to the view model. Clicks on a
 * work open its evaluation or push it through view model commands.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.Message;
using AddinService.Model.TeachTask;
using RalmeNix.CommonUIControl.StudentSelector;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.GetPictureResult;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Controls;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.ViewModel;
using AddinService.Interface.TeachCenter;
using System.Collections.Generic;
using System.ComponentModel;

namespace RalmeNix.WorksLibrary.View
{
    /// <summary>
    /// WorkTaskAnswerListView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkTaskAnswerListView : UserControl
    {
        /// <summary>
        /// Selector created by the latest click on the student selector button; each click replaces
        /// it.
        /// </summary>
        private MultipleStudentsSelector _multipleStudentsSelector;
        /// <summary>
        /// Taken from DataContext on Loaded; stays null until a load finds a
        /// WorkTaskAnswerListViewModel.
        /// </summary>
        private WorkTaskAnswerListViewModel _vm;
        public WorkTaskAnswerListView()
        {
            InitializeComponent();
            // In the designer, skip the messenger registration and event hookups, which need the
            // runtime services.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            Messanger _messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            _messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
            Loaded += WorkTaskAnswerListView_Loaded;
            Unloaded += WorkTaskAnswerListView_UnLoaded;

        }

        private void WorkTaskAnswerListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is WorkTaskAnswerListViewModel)
            {
                _vm = this.DataContext as WorkTaskAnswerListViewModel;
                // Teacher mode is on only when the add-in runs in the teach center environment.
                _vm.IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter;
                _vm.AutoRefreshEnable = true;
                _vm.OwnWindowService = new GetOwnWindowService(this);
                Messanger _messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                // Unregister before registering so that a control loaded again, or already
                // registered in the constructor, does not hold the same subscription twice.
                _messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
                _messanger.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TopLayerChangedCallback, this);
                _vm.LoadData();
                _vm.ShowTimer();
            }
        }

        /// <summary>
        /// Applies a confirmed selection to the view model and the button text, and returns true
        /// whether or not the dialog was confirmed. Selecting all passes null to UpdateStudents
        /// instead of an id list. Example: three students chosen with the first named A gives
        /// "A等3人", one gives just "A", and zero leaves the text as it was.
        /// </summary>
        private bool MultipleStudentsSelectorCloseEvent(object sender)
        {
            MultipleStudentsSelector mss = sender as MultipleStudentsSelector;
            if (mss != null && mss.DialogResult)
            {
                List<string> data = mss.IsSelectedAll ? null : mss.SelectedStudentsId;
                _vm.UpdateStudents(data);
                if (mss.IsSelectedAll)
                {
                    BtnStudentSelector.Text = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                }
                else
                {
                    int count = mss.SelectedStudentsId.Count;
                    if (count > 1)
                    {
                        BtnStudentSelector.Text = string.Format("{0}等{1}人", mss.SelectedStudents[0].StudentName, mss.SelectedStudentsId.Count);
                    }
                    else if (count == 1)
                    {
                        BtnStudentSelector.Text = mss.SelectedStudents[0].StudentName;
                    }
                }
            }
            return true;
        }

        private void BtnStudentSelectorOnClick(object sender, RoutedEventArgs e)
        {
            // With no answered groups there is no one to choose, so a popup message is shown
            // instead of the selector.
            if (_vm.TaskGroupList == null || _vm.TaskGroupList.Count == 0)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_NoAnsweredStudents"), true);
                return;
            }
            // A grouped layout is used only when there is more than one task group; a single group
            // becomes a flat student list.
            var data = new TeachTaskClassInfo
            {
                ClassId = _vm._classId,
                GroupInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskGroupInfo>(),
                IsGroup = _vm.AllTaskGroupList.Count > 1
            };
            List<string> selectedIds = _vm.GetStudentsId();
            // Ids already added, so a student found in several groups is listed only under the
            // first group that contains them.
            List<string> cache = new List<string>();
            if (data.IsGroup)
            {
                foreach (var group in _vm.AllTaskGroupList)
                {
                    var groupInfo = new TeachTaskGroupInfo
                    {
                        GroupId = group.groupId,
                        GroupName = group.groupName,
                        StudentInfos = new System.Collections.ObjectModel.ObservableCollection<TeachTaskStudentInfo>()
                    };
                    foreach (var stu in group.pictureResultList)
                    {
                        if (!cache.Contains(stu.creatorId))
                        {
                            var info = new TeachTaskStudentInfo
                            {
                                StudentId = stu.creatorId,
                                StudentName = stu.creatorName
                            };
                            // Preselect students whose ids are in the view model's current
                            // selection.
                            info.IsSelected = selectedIds.Any(s => s.Equals(stu.creatorId));
                            groupInfo.StudentInfos.Add(info);
                            cache.Add(stu.creatorId);
                        }
                    }
                    data.GroupInfos.Add(groupInfo);
                }
            }
            else
            {
                foreach (var stu in _vm.AllTaskGroupList[0].pictureResultList)
                {
                    if (!cache.Contains(stu.creatorId))
                    {
                        var info = new TeachTaskStudentInfo
                        {
                            StudentId = stu.creatorId,
                            StudentName = stu.creatorName
                        };
                        info.IsSelected = selectedIds.Any(s => s.Equals(stu.creatorId));
                        data.StudentInfos.Add(info);
                        cache.Add(stu.creatorId);
                    }
                }
            }

            _multipleStudentsSelector = new MultipleStudentsSelector(_vm._classId)
            {
                LoadStudentsList = data
            };
            // In the class center the selector is shown in a popup, and its result is applied by
            // calling the close handler directly after Show returns instead of through CloseEvent.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassCenter)
            {
                AiPopupWin.Show(Window.GetWindow(this),
                    _multipleStudentsSelector, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                    ModelStatus.Model, showBottomBar: true);
                //资源窗口直接更新学生数据
                MultipleStudentsSelectorCloseEvent(_multipleStudentsSelector);
            }
            else
            {
                // Elsewhere the selector is loaded through the teach center service, replacing the
                // current resource, and its result arrives when the selector raises CloseEvent.
                _multipleStudentsSelector.CloseEvent += MultipleStudentsSelectorCloseEvent;

                CoreFactory.GetInstance()
                          .GetServiceFactory<ITeachCenterService>().LoadMedia(_multipleStudentsSelector, null,
                               ResourceJoint.Replace, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"),
                               ResourceLevel.Normal);
            }
        }


        /// <summary>
        /// Opens evaluation of the clicked work only when its status is "3"; any other status shows
        /// the no-detail prompt. The sender is expected to be a StackPanel whose DataContext is the
        /// PictureInfo.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var panel = sender as StackPanel;
            if (panel != null)
            {
                var pictureInfo = panel.DataContext as PictureInfo;
                if (pictureInfo == null) return;
                if ("3".Equals(pictureInfo.status))
                {
                    // An isDel of exactly "0" shows the removed-work prompt; null or any other
                    // value goes on to evaluation.
                    if (pictureInfo.isDel == null || pictureInfo.isDel != "0")
                        _vm.WorksEvaluateCommand.Execute(pictureInfo);
                    else
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("WorksLibrary_WorkRemoved"),LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.OK);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_No1Detail"),LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.OK);
                }
            }
        }

        /// <summary>
        /// Pushes the work bound to the clicked button's DataContext through the view model's push
        /// command.
        /// </summary>
        private void BtnPush_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var pictureInfo = btn.DataContext as PictureInfo;
                if (pictureInfo == null) return;
                _vm.PushworksCommand.Execute(pictureInfo);
            }
        }

        /// <summary>
        /// Disposes the view model and removes the top-layer subscription, but only when a view
        /// model was captured on load.
        /// </summary>
        void WorkTaskAnswerListView_UnLoaded(object sender, RoutedEventArgs e)
        {
           
            if (_vm != null)
            {
                _vm.Dispose();
                Messanger _messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                _messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            }
        }

        /// <summary>
        /// Reads the view model from DataContext directly, so it does not rely on Loaded having set
        /// _vm. The unsubmitted list is shown as a popup in the class center and through the teach
        /// center service elsewhere.
        /// </summary>
        private void BtnShowUnSubmitListOnClick(object sender, RoutedEventArgs e)
        {
            if (!(this.DataContext is WorkTaskAnswerListViewModel))
            {
                return;
            }
            var vm = this.DataContext as WorkTaskAnswerListViewModel;
            var list = new UnsubmitStudentList { DataContext = vm.UnSubmitStudentList };
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassCenter)
            {
                AiPopupWin.Show(Window.GetWindow(this),
                    list, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"),
                    ModelStatus.Model, showBottomBar: true);
            }
            else
            {
                CoreFactory.GetInstance()
                .GetServiceFactory<ITeachCenterService>().LoadMedia(list, null,
                    ResourceJoint.Replace, LanguageFactory.GetStringByKey("GlobalLanguage_OutAnswerStudents"),
                    ResourceLevel.Normal);
            }
        }

        /// <summary>
        /// TopLayerChanged回调函数
        /// </summary>
        /// <param name="s"></param>
        private void TopLayerChangedCallback(string s)
        {
            // Messages arriving before a view model is captured are ignored.
            if (_vm == null) return;
            // Auto refresh stays on only while the reported top layer key equals this view model's
            // LayerKey; object.Equals also handles null on either side.
            _vm.AutoRefreshEnable = Equals(s, _vm.LayerKey);
            
        }

    }
}
