/*
 * Drives a panel that lists students taken from the resource's ResultRatioParametersModel groups
 * and opens a ResultRatioView comparing exactly two ticked students. SetResourceInfo flattens the
 * groups, ticks the first two and starts a comparison; StartRatio hands a ResultRatioViewModel to
 * the teach-center service and subscribes to the view's CloseEvent. When that view closes,
 * RatioView_CloseEvent copies the compared pair back and either keeps them marked in the list or
 * ends the panel through CloseCommandExecute, which closes the resource and broadcasts the list.
 * The close handler also sets _noNeedReload so the next Reload is skipped; otherwise Reload closes
 * any open result view and resets the list and selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.View.ResultRatio;
using RalmeNix.UIResources.Enums;
using System.Linq;

namespace RalmeNix.ResourcePush.ViewModel.RatioViewModel
{
    /// <summary>
    /// 比一比库模块
    /// </summary>
    public class RatioLibraryViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 二次进入是否需要重载
        /// </summary>
        private bool _noNeedReload;

        /// <summary>
        /// 姓名显示状态
        /// </summary>
        private Visibility _nameVisibility;

        // ReSharper disable once InconsistentNaming
        /// <summary>
        ///     当前资源信息
        /// </summary>
        public ResourceInfo CurrentResourceInfo;

        /// <summary>
        /// Backing list read by StartRatio, the close handlers and removal; SetResourceInfo and
        /// Reload replace it with a new collection rather than refilling it.
        /// </summary>
        private ObservableCollection<TaskResultModel> _studentList;

        /// <summary>
        ///     任务学生列表集合
        /// </summary>
        public ObservableCollection<TaskResultModel> StudentList
        {
            // Created lazily so readers never get null before SetResourceInfo or Reload runs; this
            // lazy creation raises no change notification.
            get { return _studentList ?? (_studentList = new ObservableCollection<TaskResultModel>()); }
            set
            {
                _studentList = value;
                RaisePropertyChanged("StudentList");
            }
        }

        /// <summary>
        ///     学生删除按钮
        /// </summary>
        private Visibility _btnDelVisible;

        /// <summary>
        /// Hidden while a returned pair stays marked current; shown again by Reload, by the close
        /// handler's other branch and after a restarted comparison.
        /// </summary>
        public Visibility BtnDelVisible
        {
            get { return _btnDelVisible; }
            set
            {
                _btnDelVisible = value;
                RaisePropertyChanged("BtnDelVisible");
            }
        }

        /// <summary>
        /// Pair copied back from the result view model on close; they decide whether closing
        /// restarts a comparison, and Reload clears both.
        /// </summary>
        public TaskResultModel SelStudent { get; set; }
        public TaskResultModel RatioStudent { get; set; }

        private ICommand _startRatioCommand;

        /// <summary>
        ///     开始命令
        /// </summary>
        public ICommand StartRatioCommand
        {
            // Each command is built once and cached, so bindings always get the same instance.
            get { return _startRatioCommand ?? (_startRatioCommand = new RelayCommand(StartRatioCommandExecute)); }
        }

        private ICommand _closeCommand;

        /// <summary>
        ///     关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommandExecute)); }
        }

        /// <summary>
        ///     删除学生命令
        /// </summary>
        private ICommand _studentRemoveCommand;

        public ICommand StudentRemoveCommand
        {
            get { return _studentRemoveCommand ?? (_studentRemoveCommand = new RelayCommand<object>(StudentRemoveCommandExecute)); }
        }

        /// <summary>
        ///     开始
        /// </summary>
        private void StartRatio(bool bCloseCallback = true)
        {
            // Exactly two students must be ticked; with none, one or three a prompt is shown and
            // no view opens.
            if (StudentList.Count(o => o.IsChoice) != 2)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_Select2Students"), MsgButton.OK,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            // The new ResourceInfo carries the same AddInfo object, so the result view reads the
            // same parameters model this panel edits.
            var model = new ResultRatioViewModel
            {
                NameVisibility = _nameVisibility
            };
            model.SetResourceInfo(new ResourceInfo
            {
                AddInfo = CurrentResourceInfo.AddInfo
            });
            var ratioView = new ResultRatioView();
            ratioView.SetViewModel(model);
            // Removing before adding keeps a single subscription to CloseEvent.
            ratioView.CloseEvent -= RatioView_CloseEvent;
            ratioView.CloseEvent += RatioView_CloseEvent;
            var teachService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            // Without the teach-center service the view is never shown and _ratioView keeps its
            // earlier value.
            if (teachService == null)
            {
                return;
            }
            teachService.LoadMedia(ratioView);
            // Kept so Reload can close a view that is still open when new data arrives.
            _ratioView = ratioView;
        }

        private void StartRatioCommandExecute()
        {
            StartRatio();
        }

        private ResultRatioView _ratioView;

        /// <summary>
        /// 结果页关闭事件
        /// </summary>
        /// <param name="sender">事件发起人</param>
        /// <returns>事件处理结果</returns>
        private bool RatioView_CloseEvent(object sender)
        {
            var ratioView = sender as ResultRatioView;
            if (ratioView == null)
            {
                return false;
            }
            // Clearing _ratioView and setting _noNeedReload make the next Reload return early, so
            // the selection restored below is not overwritten.
            _ratioView = null;
            _noNeedReload = true;
            ratioView.CloseEvent -= RatioView_CloseEvent;
            var model = ratioView.DataContext as ResultRatioViewModel;
            if (model == null)
            {
                return false;
            }
            //恢复比一比界面使上一次选择
            _nameVisibility = model.NameVisibility;
            SelStudent = model.SelStudent;
            RatioStudent = model.RatioStudent;
            // If both returned students exist and either is marked current, the pair stays marked
            // in the list; otherwise the other branch ticks what was returned and closes the
            // panel.
            if (SelStudent != null && RatioStudent != null && (SelStudent.IsCurrent || RatioStudent.IsCurrent))
            {
                // Both ids must still be in the list, since removal or a reload may have dropped
                // them; if not, a data-changed prompt appears and false is returned with no flags
                // reset.
                if (StudentList == null || !StudentList.Any(o => o.studentId.Equals(SelStudent.studentId)) ||
                    !StudentList.Any(o => o.studentId.Equals(RatioStudent.studentId)))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourcePush_DataChanged"), MsgButton.OK,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return false;
                }
                BtnDelVisible = Visibility.Collapsed;
                // Read before the loop below, which clears IsCurrent on list entries that may be
                // the same objects as the pair.
                var wasCurrent = SelStudent.IsCurrent;
                foreach (var taskResultModel in StudentList)
                {

                    taskResultModel.IsChoice = false;
                    taskResultModel.OperateEnabled = true;
                    taskResultModel.IsCurrent = false;
                }
                // Only one of the pair is ticked: SelStudent current ticks RatioStudent, otherwise
                // SelStudent is ticked; both are then flagged current.
                if (wasCurrent)
                {
                    StudentList.First(o => o.studentId == RatioStudent.studentId).IsChoice = true;
                }
                else
                {
                    StudentList.First(o => o.studentId == SelStudent.studentId).IsChoice = true;
                }
                StudentList.First(o => o.studentId == SelStudent.studentId).IsCurrent = true;
                StudentList.First(o => o.studentId == RatioStudent.studentId).IsCurrent = true;
            }
            else
            {
                BtnDelVisible = Visibility.Visible;
                foreach (var taskResultModel in StudentList)
                {

                    taskResultModel.IsChoice = false;
                    // Every student stays operable, since the library closes below and no choice
                    // remains afterwards.
                    taskResultModel.OperateEnabled = true;
                    taskResultModel.IsCurrent = false;
                }
                // Matching is by studentId, so the list's own entries are ticked even when the
                // returned objects are different instances.
                if (SelStudent != null || RatioStudent != null)
                {
                    StudentList.Where(
                        o =>
                            (SelStudent != null && o.studentId == SelStudent.studentId) ||
                            (RatioStudent != null && o.studentId == RatioStudent.studentId))
                        .ToList()
                        .ForEach(o =>
                        {
                            o.IsChoice = true;
                            o.OperateEnabled = true;
                        });
                }
                // CloseCommandExecute clears these ticks again before deciding to close or
                // restart.
                CloseCommandExecute();
            }
            return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void CloseCommandExecute()
        {
            // Read before the loop clears IsCurrent; a restart needs both students set and at
            // least one of them current.
            var wasCurrent = SelStudent != null && SelStudent.IsCurrent ||
                      RatioStudent != null && RatioStudent.IsCurrent;

            // 取消勾选(从结果视图中退出需要)
            foreach (var taskResultModel in StudentList)
            {
                taskResultModel.IsChoice = false;
                taskResultModel.IsCurrent = false;
            }
            // Example: with SelStudent null the resource closes at once and the cleared
            // StudentList is sent under MSG_PLChoiceStuCallBack.
            if (!wasCurrent || SelStudent == null || RatioStudent == null)
            {
                CurrentResourceInfo.Close();
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PushMsg.MSG_PLChoiceStuCallBack, StudentList);
                return;
            }
            // Re-ticks the pair and opens a new comparison through StartRatio, which still applies
            // its two-tick check to StudentList.
            SelStudent.IsChoice = true;
            RatioStudent.IsChoice = true;
            StartRatio(false);
            BtnDelVisible = Visibility.Visible;
        }

        /// <summary>
        /// 删除学生命令执行
        /// </summary>
        /// <param name="context"></param>
        private void StudentRemoveCommandExecute(object context)
        {
            // Parameters that are not a TaskResultModel are ignored.
            var studentModel = context as TaskResultModel;
            if (studentModel == null)
            {
                return;
            }
            StudentList.Remove(studentModel);
            // Removing a ticked student re-enables every remaining entry.
            if (studentModel.IsChoice)
            {
                foreach (var stu in StudentList)
                {
                    stu.OperateEnabled = true;
                }
            }
            // The student is also taken out of the parameters model that StartRatio passes on;
            // only the first group holding that id is changed.
            var ratioParamModel = CurrentResourceInfo.AddInfo.Reserve as ResultRatioParametersModel;
            foreach (var ratioGroupInfo in ratioParamModel.GroupList)
            {
                var curStudent = ratioGroupInfo.studentList.FirstOrDefault(o => o.studentId.Equals(studentModel.studentId));
                if (curStudent != null)
                {
                    ratioGroupInfo.studentList.Remove(curStudent);
                    break;
                }
            }
        }

        /// <summary>
        ///     设置资源信息
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            CurrentResourceInfo = resourceInfo;
            var resultModel = resourceInfo.AddInfo.Reserve as ResultRatioParametersModel;
            if (resultModel != null)
            {
                // Groups are flattened in order: groups [A,B] and [C] give A, B, C, and A and B
                // are ticked and compared at once; with fewer than two students no view opens.
                StudentList = new ObservableCollection<TaskResultModel>(resultModel.GroupList.SelectMany(o => o.studentList));
                if (StudentList.Count > 1)
                {
                    StudentList[0].IsChoice = true;
                    StudentList[1].IsChoice = true;
                    StartRatio();
                }
            }
        }

        /// <summary>
        ///     IsNeedDownload
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always reports that nothing has to be downloaded.
            return false;
        }

        internal void Reload(object reserve)
        {
            var resultModel = reserve as ResultRatioParametersModel;
            if (resultModel == null)
            {
                return;
            }
            // Set only by the result view's close handler; the flag is cleared here, so just one
            // Reload is skipped and its reserve is not stored.
            if (_noNeedReload)
            {
                _noNeedReload = false;
                return;
            }
            if (_ratioView != null)
            {
                // An open result view is closed before the list it compared is replaced.
                _ratioView.CloseAction(false);
            }
            StudentList = new ObservableCollection<TaskResultModel>(resultModel.GroupList.SelectMany(o => o.studentList));
            // The new reserve becomes the model that later removals and comparisons use.
            CurrentResourceInfo.AddInfo.Reserve = reserve;
            foreach (var taskResultModel in StudentList)
            {
                taskResultModel.IsChoice = false;
                taskResultModel.OperateEnabled = true;
                taskResultModel.IsCurrent = false;
            }
            BtnDelVisible = Visibility.Visible;
            SelStudent = null;
            RatioStudent = null;
        }
    }
}
