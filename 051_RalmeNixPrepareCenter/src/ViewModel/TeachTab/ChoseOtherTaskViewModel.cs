/*
 * Drives a small dialog that publishes the current lesson package from a chosen class to the
 * current class, or lets the user skip. CurSelStep starts at -1. At step 0, SkipCommand moves to
 * step 1 and retitles the window when ClassInfos has entries, and otherwise closes; at any other
 * step it closes straight away. SelectClass and SelectPpt record the user's choices, and the PPT
 * goes into the shared prepare context. AutoPublish sends SelClassInfo as the source and
 * CurClassInfo as the destination, shows a message box on failure, and then closes, leaving
 * ManualClosed to tell the caller whether publishing succeeded.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.AutoPublish;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.PrepareCenter.ViewModel.TeachTab
{
    public class ChoseOtherTaskViewModel : ViewModelBase
    {
        #region members
        public ClassInfo CurClassInfo { get; set; }
        //选中的班级
        public ClassInfo SelClassInfo { get; set; }
        /// <summary>
        /// True after a skip or a successful publish and false after a failed publish; it is set
        /// before any window check, so it holds even when there is no window.
        /// </summary>
        public bool ManualClosed { get; set; }


        private ObservableCollection<ClassInfo> _classInfos;
        public ObservableCollection<ClassInfo> ClassInfos
        {
            get { return _classInfos ?? (_classInfos = new ObservableCollection<ClassInfo>()); }
            set
            {
                _classInfos = value;
                RaisePropertyChanged("ClassInfos");
            }
        }

        private ObservableCollection<LessonResourceInfo> _pptInfos;
        public ObservableCollection<LessonResourceInfo> PptInfos
        {
            get { return _pptInfos ?? (_pptInfos = new ObservableCollection<LessonResourceInfo>()); }
            set
            {
                _pptInfos = value;
                RaisePropertyChanged("PptInfos");
            }
        }

        /// <summary>
        /// Stays -1 until the caller sets a step, and SkipCommand treats -1 like step 1 and closes.
        /// </summary>
        int _curSelStep = -1;

        public int CurSelStep
        {
            get { return _curSelStep; }
            set
            {
                _curSelStep = value;
                RaisePropertyChanged("CurSelStep");
            }
        }

        private string _contentTitle;

        public string ContentTitle
        {
            get { return _contentTitle; }
            set
            {
                _contentTitle = value;
                RaisePropertyChanged("ContentTitle");
            }
        }

        private string _skipContent;

        public string SkipContent
        {
            get { return _skipContent; }
            set
            {
                _skipContent = value;
                RaisePropertyChanged("SkipContent");
            }
        }

        #region command
        private ICommand _skipCommand;
        public ICommand SkipCommand
        {
            get
            {
                return _skipCommand ?? (_skipCommand = new RelayCommand(SkipCommand_Execute));
            }
        }
        #endregion command
        #endregion members

        /// <summary>
        /// ContentTitle always takes the subtitle; the window title changes only when an owning
        /// window exists and is not the MainWindow.
        /// </summary>
        public void SetTitles(string title, string subTitle)
        {
            ContentTitle = subTitle;
            if (OwnWindowService == null) return;
            var win = OwnWindowService.GetOwnWindow();
            if (win != null && !(win is MainWindow))
            {
                win.Title = title;
            }
        }




        private void SkipCommand_Execute()
        {
            // Step 1 or later, or no step set, ends the dialog.
            if (CurSelStep >= 1 || CurSelStep < 0)
            {
                //跳过其他班级
                CloseWindow();
                return;
            }

            if (CurSelStep == 0)
            {
                // With no classes to choose from, step 1 would be empty, so the dialog closes
                // instead.
                if (ClassInfos.Count < 1)
                {
                    CloseWindow();
                    return;
                }
                CurSelStep = 1;
                SkipContent = LanguageFactory.LanguageKeys.GlobalLanguage_Skip;
                // The subtitle is formatted with the number of classes offered.
                var subTitle = string.Format(LanguageFactory.LanguageKeys.PrepareCenter_SelectTaskTeachClass, ClassInfos.Count);
                SetTitles(LanguageFactory.LanguageKeys.PrepareCenter_SelectTeachTask, subTitle);
            }
        }

        public void SelectPpt(LessonResourceInfo pptInfo)
        {
            //选中的ppt
            PrepareCenterBootstrapper.PrepareContext.DefaultPpt = pptInfo;
        }

        public void SelectClass(ClassInfo otherClassInfo)
        {
            SelClassInfo = otherClassInfo;
        }

        /// <summary>
        /// Reads CurClassInfo, SelClassInfo and the current lesson package at call time, so
        /// SelectClass must run first.
        /// </summary>
        public void AutoPublish()
        {
            var req = new AutoPublishReq()
            {
                destClassId = CurClassInfo.classId,
                lessonPackageId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.lessonPackageId,
                origClassId = SelClassInfo.classId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AutoPublishReq, AutoPublishRsp>().GetJsonData(req, (b, rsp, arg3) =>
            {
                // Failure covers a failed call, a missing response or result, and any non-zero
                // resultCode.
                var bPublishFailed = !b || rsp == null || rsp.serverResult == null || rsp.serverResult.resultCode != 0;
                if (bPublishFailed)
                {
                    // The server message, or an empty string when none came back, is logged and
                    // appended to the localized failure text.
                    var resultMessage = rsp != null && rsp.serverResult != null ? rsp.serverResult.resultMessage : string.Empty;
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, resultMessage, "自动发布任务失败!");
                    DispatcherInvoke(() =>
                    {
                        MsgBoxService.ShowMsg(
                            LanguageFactory.LanguageKeys.PrepareCenter_AutoPublishTaskFail + resultMessage,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                            ShowModes.Yes);

                    });
                }
                DispatcherInvoke(() =>
                {
                    // The window closes in both cases. ManualClosed is false only after a
                    // failed publish.
                    CloseWindow(!bPublishFailed);
                });
            }, true);
        }

        /// <summary>
        /// The MainWindow is never closed here; only a separate owning window is closed, after
        /// which the window service reference is cleared.
        /// </summary>
        private void CloseWindow(bool bManual = true)
        {
            ManualClosed = bManual;
            if (OwnWindowService == null) return;
            var win = OwnWindowService.GetOwnWindow();
            if (win != null && !(win is MainWindow))
            {
                win.Close();
                OwnWindowService = null;
            }

        }
    }
}
