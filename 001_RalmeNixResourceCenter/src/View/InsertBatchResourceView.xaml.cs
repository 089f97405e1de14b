/*
 * Code-behind for the batch resource upload panel. It creates its view model from the constructor
 * arguments, sets that view model as the data context, and passes clicks, double-clicks, radio
 * toggles and name edits on to it. On load it builds default study-factor values from the current
 * courseware, or else from the user's first teaching record. It sends these to both the view model
 * and the cascading selector, then copies the chosen factor names into the summary text boxes.
 * Closing goes through CloseWin, whether it comes from the close button or from the host pop
 * window's before-close event; the view model decides whether the close goes ahead, and a refusal
 * cancels it. A messenger registration for the hide message connects hiding to the view model's
 * MinimizeWin, and this registration is removed and restored around close attempts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.EditTxt;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.View
{
    /// <summary>
    /// InsertBatchResourceView.xaml 的交互逻辑
    /// </summary>
    public partial class InsertBatchResourceView : UserControl
    {
        /// <summary>
        /// Assigned once in the constructor and used directly by most handlers. DataContext holds
        /// the same instance, but CloseWin and MinimizeWin read it back through DataContext, so
        /// they do nothing if the data context is replaced.
        /// </summary>
        private readonly InsertBatchResourceViewModel _insertBatchResourceViewModel;

        /// <summary>
        /// 上传资源 界面
        /// </summary>
        /// <param name="isWorkLib">是否为作品库</param>
        /// <param name="catalogId">资源目录id</param>
        public InsertBatchResourceView(bool isWorkLib = false, string catalogId = "")
        {
            InitializeComponent();
            _insertBatchResourceViewModel = new InsertBatchResourceViewModel(isWorkLib, catalogId);
            DataContext = _insertBatchResourceViewModel;
            // Anything that needs the visual tree, such as finding the host pop window, waits for
            // Loaded.
            Loaded += InsertBatchResourceView_Loaded;
            //窗口隐藏
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN, MinimizeWin, this);
        }

        /// <summary>
        /// 主视图通知关闭消息
        /// </summary>
        private void parent_OnBeforeClose(object sender, CancelEventArgs e)
        {
            // Passing the event args on lets CloseWin cancel the host window's close when the view
            // model refuses.
            CloseWin(e);
        }
        /// <summary>
        /// 界面关闭
        /// </summary>
        /// <param name="eventArgs"></param>
        private void CloseWin(CancelEventArgs eventArgs)
        {
            // The resource list is refreshed and the hide message unregistered before the save
            // check; if the close is then cancelled, the hide message is registered again.
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //刷新资源列表
            msger.NotifyColleagues(CloudDiskMsg.MSG_RESOURCELIST);
            msger.UnRegister(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN, this);
            var dC = DataContext as InsertBatchResourceViewModel;
            if (dC != null)
            {
                //保存并关闭
                if (dC.CloseWin())
                {
                    // On success the handler is detached before Close, so that if Close raises
                    // OnBeforeClose, CloseWin does not run a second time.
                    var window = Window.GetWindow(this) as AiPopWin;
                    if (window != null)
                    {
                        window.OnBeforeClose -= parent_OnBeforeClose;
                        window.Close();
                    }
                }
                //不保存、有异常
                else
                {
                    msger.Register(ResourceSearchMsg.MSG_UPLOADVIEWHIDDEN, MinimizeWin, this);
                    // Args are null when the close comes from the close button, so a refusal there
                    // just leaves the panel open with the hide message registered again.
                    if (eventArgs != null)
                    {
                        eventArgs.Cancel = true;
                    }
                }
            }


        }

        /// <summary>
        /// 隐藏界面
        /// </summary>
        private void MinimizeWin()
        {
            // Called by the messenger when the hide message arrives.
            var dC = DataContext as InsertBatchResourceViewModel;
            if (dC != null)
            {
                dC.MinimizeWin();
            }
        }

        #region 属性设置
        /// <summary>
        /// 设置学习属性 如果没有用默认的
        /// </summary>
        private void GenerateStudyFactors(out StudyFactorChangedArgs arg)
        {
            // Each list gathers candidate values for one factor; only its first entry is used
            // further down.
            List<string> subjectIds = new List<string>();
            List<string> gradeIds = new List<string>();
            List<string> termIds = new List<string>();
            List<string> schoolSections = new List<string>();
            // When a courseware is open, its four ids are taken as they are, and the teaching
            // records are not read.
            if (ContextService.AddInDataCtx.CurrentCourseware != null)//优先考虑当前过来的 
            {
                subjectIds.Add(ContextService.AddInDataCtx.CurrentCourseware.subjectId);
                gradeIds.Add(ContextService.AddInDataCtx.CurrentCourseware.gradeId);
                termIds.Add(ContextService.AddInDataCtx.CurrentCourseware.termId);
                schoolSections.Add(ContextService.AddInDataCtx.CurrentCourseware.schoolSection);
            }
            else if (ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
            {
                // Only the first teaching record is read. The lists are still empty here, so
                // FirstOrDefault returns null and each of the record's four values is added.
                UserInitInfo info = ContextService.AddInDataCtx.UserTeachingInfos[0];
                if (schoolSections.FirstOrDefault(o => o.Equals(info.paragraphId)) == null)
                {
                    schoolSections.Add(info.paragraphId);
                }
                if (subjectIds.FirstOrDefault(o => o.Equals(info.subjectId)) == null)
                {
                    subjectIds.Add(info.subjectId);
                }
                if (gradeIds.FirstOrDefault(o => o.Equals(info.grade)) == null)
                {
                    gradeIds.Add(info.grade);
                }
                if (termIds.FirstOrDefault(o => o.Equals(info.term)) == null)
                {
                    termIds.Add(info.term);
                }
            }
            // Each factor list on the args gets at most one value. With no courseware and no
            // teaching records, all four study factors stay empty.
            arg = new StudyFactorChangedArgs();
            if (schoolSections.Count >= 1)
            {
                arg.SectionsList.Add(schoolSections[0]);             
            }
            if (gradeIds.Count >= 1)
            {
                arg.GradeList.Add(gradeIds[0]);
            }
            if (subjectIds.Count >= 1)
            {
                arg.SubjectList.Add(subjectIds[0]);
            }
            if (termIds.Count >= 1)
            {
                arg.TermList.Add(termIds[0]);
            }
            UserInfo usrInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            // Share range is always filled: "9" when the parent organization is a district or the
            // organization type is Community, otherwise "2".
            if (usrInfo.isParentOrgTypeDistrict || usrInfo.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.Community)))
            {
                arg.ShareRangeList.Add("9");
            }
            else
            {
                arg.ShareRangeList.Add("2");
            }
        }
        #endregion

        /// <summary>
        /// 窗口加载完毕，就开始初始化数据
        /// </summary>
        private void InsertBatchResourceView_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model is initialised first, then given a window service wrapping this
            // control so it can reach its owning window.
            _insertBatchResourceViewModel.Loaded();
            //添加与界面的交互
            _insertBatchResourceViewModel.OwnWindowService = new GetOwnWindowService(this);
            StudyFactorChangedArgs arg;
            // The same default factors go to the view model and to the selector. The summary text
            // is then read back from the selector's chosen factors, not from arg.
            this.GenerateStudyFactors(out arg);
            _insertBatchResourceViewModel.SetProperties(arg);
            SelectControl.SetData(arg);
            SetBookSelectedPropertiesText();
            //消息通知
            var window = Window.GetWindow(this) as AiPopWin;
            if (window != null)
            {
                // Removing before adding keeps exactly one subscription if Loaded fires more than
                // once.
                window.OnBeforeClose -= parent_OnBeforeClose;
                window.OnBeforeClose += parent_OnBeforeClose;
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The button path has no close event to cancel.
            CloseWin(null);
        }
        /// <summary>
        /// 根据级联属性选择的结果 设置界面显示
        /// </summary>
        private void SetBookSelectedPropertiesText()
        {
            // Fills the five summary boxes from the selector's current choices. A missing factor
            // type leaves its box empty, and no choices at all clears every box.
            ObservableCollection<DictInfoViewModel> sts = SelectControl.GetChosedFactors();
            if (sts == null || sts.Count < 1)
            {
                txtArea.Text = "";
                txtSection.Text = "";
                txtTerm.Text = "";
                txtGrade.Text = "";
                txtSubject.Text = "";
            }
            else
            {
                // If several entries share a factor type, only the first one's name is shown.
                var factor = sts.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
                this.txtArea.Text = factor != null ? factor.DictName : string.Empty;
                factor = sts.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
                this.txtSection.Text = factor != null ? factor.DictName : string.Empty;
                factor = sts.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
                this.txtGrade.Text = factor != null ? factor.DictName : string.Empty;
                factor = sts.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
                this.txtTerm.Text = factor != null ? factor.DictName : string.Empty;
                factor = sts.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
                this.txtSubject.Text = factor != null ? factor.DictName : string.Empty;
            }
        }

        /// <summary>
        /// 属性设置改变
        /// </summary>
        private void SelectControl_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            // The text is refreshed from the selector, and the view model receives the new factor
            // set carried by the event.
            SetBookSelectedPropertiesText();
            _insertBatchResourceViewModel.SetProperties(e.NewValue);
        }
        #region 界面双击打开按钮
        private void ResxTitleOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender's data context must be an upload task; any other sender or context is
            // ignored.
            var fe = sender as FrameworkElement;
            if (fe != null)
            {
                var dic = fe.DataContext as UpLoadTaskModel;
                if (dic != null)
                {
                    _insertBatchResourceViewModel.OpenResource(dic);
                }
            }
        }
        #endregion

        /// <summary>
        /// 选择资源
        /// </summary>
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Calls Execute directly with a null parameter, without checking CanExecute first.
            this._insertBatchResourceViewModel.SelectFilesCommand.Execute(null);
        }

        /// <summary>
        /// 打开资源文件
        /// </summary>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click (ClickCount 2) opens the task's resource; single and triple
            // clicks are ignored.
            if (e.ClickCount == 2)
            {
                var fe = sender as FrameworkElement;
                if (fe != null)
                {
                    var dic = fe.DataContext as UpLoadTaskModel;
                    if (dic != null)
                    {
                        _insertBatchResourceViewModel.OpenResource(dic);
                    }
                }
            }
        }

        /// <summary>
        /// 资源类型选择切换
        /// </summary>
        private void RdoLocal_OnChecked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent runs, before the constructor assigns the
            // field, so a null field is skipped.
            if (_insertBatchResourceViewModel == null)
            {
                return;
            }

            var rdo = sender as AiRadioButton;
            if (rdo != null)
            {
                // The radio button's Name selects the mode: rdoLocal turns hyperlink mode off.
                if ("rdoLocal".Equals(rdo.Name))
                {
                    _insertBatchResourceViewModel.IsHyperlink = false;
                }
                else if ("rdoOnline".EndsWith(rdo.Name))
                {
                    _insertBatchResourceViewModel.IsHyperlink = true;
                }
            }
        }

        /// <summary>
        /// 重新上传
        /// </summary>
        private void TbReload_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Re-upload is ignored while the view model reports it disabled, and also when the
            // sender or its task cannot be resolved.
            if (!_insertBatchResourceViewModel.ReUpLoadEnable)
            {
                return;
            }
            var tbk = sender as AiTextBlock;
            if (tbk == null)
            {
                return;
            }
            var dic = tbk.DataContext as UpLoadTaskModel;
            if (dic == null)
            {
                return;
            }
            _insertBatchResourceViewModel.ReUpLoad(dic);
        }

        /// <summary>
        /// 保存名字
        /// </summary>
        private void TxtEdit_OnTextChanged(object sender, string text)
        {
            var txt = sender as TxtEdit;
            if (txt == null)
            {
                return;
            }

            var item = txt.DataContext as UpLoadTaskModel;
            if (item == null)
            {
                return;
            }
            // In work-library mode a picture is renamed, which needs SavePictureInfo; otherwise a
            // resource is renamed, which needs ContentInfo. An item missing the info for the
            // current mode is skipped. The edited text itself is not passed on.
            if (item.ContentInfo == null && !_insertBatchResourceViewModel.WorkLibraryIsVisibity)
            {
                return;
            }
            if (item.SavePictureInfo == null && _insertBatchResourceViewModel.WorkLibraryIsVisibity)
            {
                return;
            }
            if (_insertBatchResourceViewModel.WorkLibraryIsVisibity)
            {
                _insertBatchResourceViewModel.ReNamePicture(item);
            }
            else
            {
                _insertBatchResourceViewModel.ReNameResource(item);
            }

        }
    }
}
