/*
 * Lets the user choose which courseware, or which other class's task list, to teach with when the
 * current class has no task list. CheckToChose is called first. It fills the view model from the
 * current lesson package and sets CurSelStep to 0 for a courseware choice, 1 for a class choice,
 * or leaves it at -1 when there is nothing to choose. The button handlers then act on the item
 * bound to the clicked button. Picking a courseware moves on at once through SkipCommand. Picking
 * a class starts an automatic publish behind a fake loading overlay, and when the overlay
 * completes it also runs SkipCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.ViewModel.TeachTab;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.CustomControls.FakeLoading;

namespace RalmeNix.PrepareCenter.Controls
{
    /// <summary>
    /// ChoseOtherTaskControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChoseOtherTaskControl : UserControl
    {
        // ViewModel对象
        private readonly ChoseOtherTaskViewModel _vm;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChoseOtherTaskControl()
        {
            this.InitializeComponent();
            // The view model gets a window service built from this control before it becomes the
            // DataContext.
            _vm = new ChoseOtherTaskViewModel
            {
                OwnWindowService = new GetOwnWindowService(this)
            };
            this.DataContext = _vm;
        }

        /// <summary>
        /// LoadComplete callback for the overlay added in BtnUseTask_OnClick. The flag is ignored,
        /// and SkipCommand is sent through the dispatcher so it runs on the UI thread whatever
        /// thread raises the callback.
        /// </summary>
        private void FakeLoadComplete(bool b)
        {
            DispatcherUtils.Invoke(() =>
            { 
                _vm.SkipCommand.Execute(null);
            });
        }

        /// <summary>
        /// 使用PPT继续上课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUsePpt_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            // The bound item must be a LessonResourceInfo, one of the courseware rows from
            // PptInfos; any other DataContext leaves the click with no effect.
            if (btn!=null && btn.DataContext is LessonResourceInfo)
            {
                var ppt = (LessonResourceInfo) btn.DataContext;
                if (ppt != null)
                {
                    _vm.SelectPpt(ppt);
                    _vm.SkipCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// 使用当前主讲班级任务单上课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUseTask_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            if (btn != null && btn.DataContext is ClassInfo)
            {
                var cls = (ClassInfo) btn.DataContext;
                if (cls != null)
                {
                    // The order of these steps matters. The class is stored, the titles switch to
                    // the publishing text, Skip is disabled, and the overlay is added before
                    // AutoPublish starts, so the overlay's LoadComplete finishes the flow through
                    // FakeLoadComplete.
                    _vm.SelectClass(cls);
                    _vm.SetTitles(LanguageFactory.GetStringByKey("PrepareCenter_SelectTeachTask"), LanguageFactory.GetStringByKey("PrepareCenter_PublishingTaskInClass"));
                    this.BtnSkip.IsEnabled = false;
                    GrdContent.Children.Add(new UcFakeLoading() { LoadComplete = FakeLoadComplete });
                    _vm.AutoPublish();
                }
            }
        }

        /// <summary>
        /// 检测到打开“备课中心”时，课堂包中有班级没有任务单，为该班级选择上课PPT，并跳转到编辑界面,
        /// 但打开预览界面、发布成功界面，删除任务、本地删除，授权失败时“拉开”选择课件界面
        /// </summary>
        /// <param name="classInfo">没有任务单的班级</param>
        /// <param name="bPreview">是否为预览，默认否</param>
        public bool CheckToChose(ClassInfo classInfo,bool bPreview = false)
        {
            // Resetting CurSelStep to -1 first means the return value reflects only this call,
            // where -1 means nothing to choose.
            _vm.CurClassInfo = classInfo;
            _vm.CurSelStep = -1;
            var ppts = ContextService.AddInDataCtx.CurrentLessonPackage.resourceList;

            if (CollectionUtils.IsNotEmpty(ppts))
            {
                // With two or more courseware files the user must choose (step 0, with the Skip
                // button labelled as using the book). With exactly one, it silently becomes the
                // default PPT and no step is set.
                if (ppts.Count > 1)
                {
                    _vm.PptInfos = ppts.ToObservableCollection();
                    _vm.CurSelStep = 0;
                    _vm.SkipContent = LanguageFactory.GetStringByKey("PrepareCenter_UseBook");
                    _vm.SetTitles(LanguageFactory.GetStringByKey("PrepareCenter_ChoiceCourseware"), LanguageFactory.GetStringByKey("GlobalLanguage_PPTCourseware"));
                }
                else
                {
                    PrepareCenterBootstrapper.PrepareContext.DefaultPpt = ppts[0];
                }
            }
            // A label that is already set is kept, including the one from the multi-courseware
            // branch; otherwise Skip gets the generic skip text.
            if(string.IsNullOrEmpty(_vm.SkipContent))
            {
                _vm.SkipContent = LanguageFactory.GetStringByKey("GlobalLanguage_Skip");
            }

            var classInfos = ContextService.AddInDataCtx.CurrentLessonPackage.classList;
            if (CollectionUtils.IsNotEmpty(classInfos))
            {
                //班级任务单中不存在该班级
                if (!bPreview && null == classInfos.FirstOrDefault(o => object.Equals(o.classId, classInfo.classId)))
                {
                    // The other classes in the package are collected keyed by classId, so if an id
                    // repeats, only the last entry with that id is kept.
                    var _tmpClassInfos = new Dictionary<string, ClassInfo>();
                    foreach (var it in classInfos)
                    {
                        if (object.Equals(it.classId, classInfo.classId))
                        {
                            continue;
                        }
                        else
                        {
                            _tmpClassInfos[it.classId] = it;
                        }
                    }
                    _vm.ClassInfos = _tmpClassInfos.Values.ToObservableCollection();
                    // Class choice becomes step 1 only when no courseware choice was set, so step
                    // 0 takes priority. The subtitle count is the full classList count; for
                    // example, a package with 3 classes formats 3 into the text.
                    if (-1 == _vm.CurSelStep && CollectionUtils.IsNotEmpty(_vm.ClassInfos))
                    {
                        _vm.CurSelStep = 1;
                        var ConvertString = string.Format(LanguageFactory.GetStringByKey("PrepareCenter_SelectTaskTeachClass"), classInfos.Count);
                        _vm.SetTitles(LanguageFactory.GetStringByKey("PrepareCenter_SelectTeachTask"), ConvertString);
                    }
                }
            }
            // Returns true when step 0 or 1 was set, telling the caller a choice screen is needed.
            // For example, a single PPT together with a preview call returns false.
            return (-1 != _vm.CurSelStep);
        }
    }
}
