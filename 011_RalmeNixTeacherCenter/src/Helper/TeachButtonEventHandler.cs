/*
 * Routes teacher toolbar clicks and messenger notifications to the desktop window's tools,
 * including the pen, eraser, spotlight, calculator, screen capture, class lock, screen broadcast,
 * pad sync and ending the class. RegisterMsg binds messenger callbacks to this instance, and many
 * of those callbacks reuse the matching button handler by passing the toolbar's button as the
 * sender. Shared state lives in TeacherCenterBootstrapper.TeacherContext: flags such as
 * IsClassLockOpen, IsScreenOpen and IsSyncPadOpen are set when a tool opens and cleared only when
 * a status callback receives "0". DesktopWindow must be assigned before any message arrives or
 * button is clicked. Dispose closes the calculator, but messenger registrations must be removed
 * through UnregisterMsg.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AddinService.Enum;
using AddinService.Enum.Business;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.TeachCenter;
using AddinService.Interface;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.ResourcePlayer;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeacherCenter.Controls;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.View;
using RalmeNix.TeacherCenter.View.ToolImpls;
using RalmeNix.TeacherCenter.View.SubView;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using BusinessLaunchCommonFactory = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory;
using Image = System.Windows.Controls.Image;
using System.Drawing;
using System.Drawing.Imaging;

namespace RalmeNix.TeacherCenter.Helper
{
    /// <summary>
    /// Holds the calculator and quick-question windows it opened, so closing and toggling those
    /// tools depends on this instance's fields. Dispose only tears down the calculator; it does not
    /// unregister messenger callbacks.
    /// </summary>
    public class TeachButtonEventHandler : IDisposable
    {
        public TeachButtonEventHandler()
        {
            // Kept for the lock-screen start in BtnLock_OnClick; other handlers fetch the teach
            // control service again from the factory at each call.
            _controlMessageBiz = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GeTeachControlMessageService();
            // Nineteen extensions, written without a leading dot. BtnLearning_OnClick turns each
            // one into a "*.ext" pattern for the open-file dialog filter.
            SuppotFileTypes = new List<string>
                                  {
                                      "txt","doc", "docx", "ppt", "pptx", "xls", "xlsx", "swf","zhtml","mp3","mp4","flv","zip","jpg","png","gif","pdf","3gp","aac"
                                  };
        }

        #region 变量及属性
        /// <summary>
        /// Win32 WM_CLOSE message code, sent to the calculator window handle so that window closes
        /// through its own close path.
        /// </summary>
        private const int WmClose = 0x0010;

        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap creates, because that handle is not
        /// released by disposing the managed Bitmap.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Backing field for DesktopWindow. Nearly every handler dereferences it without a null
        /// check, so it has to be set before RegisterMsg takes effect or any button is wired.
        /// </summary>
        private AiDesktopWindow _desktopWindow;

        public AiDesktopWindow DesktopWindow
        {
            get { return _desktopWindow; }
            set { _desktopWindow = value; }
        }

        /// <summary>
        /// 计算器窗口
        /// </summary>
        private CalculatorWindow _calcWin;

        /// <summary>
        /// 提问窗口
        /// </summary>
        private Window _questionWindow;

        /// <summary>
        /// 空书本打开课件
        /// </summary>
        private bool _bEmptyBook;

        /// <summary>
        /// 预载控制业务逻辑对象
        /// </summary>
        private readonly ITeachControlMessageService _controlMessageBiz;

        /// <summary>
        /// Public and readonly, so only the reference is fixed; callers can still add or remove
        /// extensions, and the next BtnLearning_OnClick picks them up.
        /// </summary>
        public readonly List<string> SuppotFileTypes;
        #endregion

        #region 消息注册与反注册
        /// <summary>
        /// 注册消息
        /// </summary>
        public void RegisterMsg()
        {
            // All registrations below go to this one messenger and use this instance as the owner
            // key, which is what UnregisterMsg removes by.
            Messanger messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each Register is preceded by an UnRegister of the same message for this owner, so
            // calling RegisterMsg again clears the earlier binding before adding the new one.
            messager.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_OPEN, this);
            // The clock is shown through DispatcherUtils.Invoke because the message can be raised
            // from code outside the UI path, and ShowDesktopTool touches WPF controls.
            messager.Register(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_OPEN, () => DispatcherUtils.Invoke(OpenClockWindow), this);
            //公共消息
            messager.UnRegister(TeachCenterBookMsg.MSG_CHANGESPOTLIGHTTYPE, this);
            messager.Register<object>(TeachCenterBookMsg.MSG_CHANGESPOTLIGHTTYPE, ChangeSpotlightCallBack, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYSHOWCOURSEWARE, this);
            messager.Register(TeachCenterBookMsg.MSG_TRYSHOWCOURSEWARE, XmppShowCoursewareCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYSHOWBOOK, this);
            messager.Register(TeachCenterBookMsg.MSG_TRYSHOWBOOK, XmppShowBookCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYRETURNDESK, this);
            messager.Register(TeachCenterBookMsg.MSG_TRYRETURNDESK, XmppReturnDeskCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_AUTOSHOWSWITCHBOOK, this);
            messager.Register(TeachCenterBookMsg.MSG_AUTOSHOWSWITCHBOOK, AutoShowSwitchBook, this);
            // The messages after this return drive classroom control: pad sync, remote lock, lock
            // and broadcast status, restarting the broadcast and random naming. They are
            // registered only when the portal login type is not Resource and TeachModel is Normal.
            // Otherwise only the five messages above are bound.
            if (ServerUriService.protalLoginType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.Resource)) || TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Normal)
                return;
            messager.UnRegister(TeachCenterBookMsg.MSG_XMPPSYNCBOOK, this);
            messager.Register(TeachCenterBookMsg.MSG_XMPPSYNCBOOK, XmppSyncBookCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN, this);
            messager.Register(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN, XmppClassLockCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            messager.Register<string>(TeachCenterBookMsg.MSG_LOCKSCREEN, LockScreenCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            messager.Register<string>(TeachCenterBookMsg.MSG_SYNCPADTURN, SyncPadCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            messager.Register<string>(TeachCenterBookMsg.MSG_SCREENBROADCAST, BroadCastCallback, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_RESTARTSCREENBOARDCAST, this);
            messager.Register(TeachCenterBookMsg.MSG_RESTARTSCREENBOARDCAST, RestartScreenCast, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_RANDOMNAMEOPERATOR, this);
            messager.Register(TeachCenterBookMsg.MSG_RANDOMNAMEOPERATOR, RandomNameOperator, this);
        }

        /// <summary>
        /// 反注册消息
        /// </summary>
        public void UnregisterMsg()
        {
            // Removes every message RegisterMsg could have added, whichever branch it took, so it
            // is safe to call even when the classroom-control messages were never registered.
            Messanger messager = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messager.UnRegister(TeachCenterBookMsg.MSG_TEACHSTATECHANGED, this);
            //公共消息
            messager.UnRegister(TeachCenterBookMsg.MSG_CHANGESPOTLIGHTTYPE, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYSHOWCOURSEWARE, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYSHOWBOOK, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_TRYRETURNDESK, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_AUTOSHOWSWITCHBOOK, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_XMPPSYNCBOOK, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_XMPPLOCKSCREEN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            messager.UnRegister(ResourcePlayerMsg.MSG_REMOTECLOCKWINDOW_OPEN, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_RESTARTSCREENBOARDCAST, this);
            messager.UnRegister(TeachCenterBookMsg.MSG_RANDOMNAMEOPERATOR, this);
        }

        /// <summary>
        /// 映射外部平台消息
        /// </summary>
        private void OpenClockWindow()
        {
            // Opens the clock view as a desktop tool, the same call BtnClock_OnClick makes, but
            // without requiring a toolbar button as sender.
            DesktopWindow.ShowDesktopTool(DesktopWindow.ClockView, null, true);
        }
        #endregion

        #region 释放

        /// <summary>
        /// The calculator window is closed with WM_CLOSE only when it has a window handle, but it
        /// is always unregistered and the field cleared. KillCalc then runs even when no window was
        /// open.
        /// </summary>
        public void Dispose()
        {
            if (_calcWin != null)
            {
                if (_calcWin.WpfHandle != IntPtr.Zero)
                {
                    User32ImportUtils.SendMessage(_calcWin.WpfHandle, WmClose, 0, 0);
                }
                _calcWin.UnRegister();
                _calcWin = null;
            }
            // Runs after the window close so that any calculator process still alive is ended.
            KillCalc();
        }

        /// <summary>
        /// 杀死计算器进程
        /// </summary>
        private void KillCalc()
        {
            // Matches by substring of the process name, case-sensitive as String.Contains is, so
            // both "calc" and any name containing "Calculator" are selected.
            var target = System.Diagnostics.Process.GetProcesses().Where(item => item.ProcessName.Contains("calc") || item.ProcessName.Contains("Calculator"));
            foreach (var process in target)
            {
                // A failed Kill, for example on a process that has already exited or is not
                // accessible, is ignored so the loop continues with the remaining matches.
                try
                {
                    process.Kill();
                }
                catch
                {
                }
            }
        }
        #endregion

        #region 下课

        /// <summary>
        /// Order matters: toolbar state is saved first, the taskbar is released from topmost, the
        /// finish-class service runs if a teacher center factory exists, and the cursor clip is
        /// released last. This last step undoes ScreenUtils.ClipCursor from the pen and eraser
        /// tools even if they are still active.
        /// </summary>
        private void FinishClass()
        {
            DesktopWindow.ToolbarViewModel.Save();
            TaskBarUtils.SetTop(false);
            ITeacherCenterServiceFactory factory = CoreService.TeacherCenterFactory;
            if (factory != null)
            {
                factory.StartFinishClassService.FinishClass();
            }
            ScreenUtils.ReleaseClipCursor();
        }
        #endregion

        #region 工具栏按钮回调

        /// <summary>
        /// Reacts only when the message payload is the toolbar's current spotlight config object,
        /// compared with Equals. It then re-shows the spotlight with that config's CurrentShape;
        /// any other payload is ignored.
        /// </summary>
        private void ChangeSpotlightCallBack(object vm)
        {
            if (Equals(vm, DesktopWindow.ToolbarViewModel.SpotlightConfig))
            {
                BtnSpotlight_OnClick(null, null);
            }
        }

        /// <summary>
        /// Temporarily sets _bEmptyBook so the textbook-change view receives true as the second
        /// parameter, then resets it. Manual clicks on the button therefore always pass false.
        /// </summary>
        private void AutoShowSwitchBook()
        {
            DispatcherUtils.Invoke(() =>
            {
                _bEmptyBook = true;
                // When the toolbar has no Textbook button the sender is null, and
                // BtnSwitchBook_OnClick returns at its null check, so the message does nothing.
                var btnSwitchBook = DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.Textbook) ? DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.Textbook] : null;
                BtnSwitchBook_OnClick(btnSwitchBook, null);
                _bEmptyBook = false;
            });
        }

        /// <summary>
        /// Toggles between two actions: when the random-name control is already visible, the
        /// message triggers its DoOperator; otherwise it is shown and activated first.
        /// </summary>
        private void RandomNameOperator()
        {
            DispatcherUtils.Invoke(() =>
            {
                if (DesktopWindow.RandomNameCtrol.Visibility == Visibility.Visible)
                {
                    DesktopWindow.RandomNameCtrol.DoOperator();
                }
                else
                {
                    DesktopWindow.RandomNameCtrol.ShowAndActive(null);
                }
            });
        }

        /// <summary>
        /// Only the status "0" counts as the broadcast having stopped. It clears the button's
        /// working state and IsScreenOpen. The string.Empty payload that BtnBroadCast_OnClick sends
        /// on start is ignored here.
        /// </summary>
        private void BroadCastCallback(string status)
        {
            if (status != "0") return;
            if (DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.ScreenBroadCast))
            {
                DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.ScreenBroadCast].IsWorking = false;
            }
            TeacherCenterBootstrapper.TeacherContext.IsScreenOpen = false;
        }

        private void SyncPadCallback(string status)
        {
            if (status != "0") return;
            // A fresh service instance is fetched from the factory rather than using
            // _controlMessageBiz.
            ITeachControlMessageService bizService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            // Page turning is stopped only when a courseware is current, because its bookId
            // identifies what to stop. The button and IsSyncPadOpen are reset either way.
            if (TeacherCenterBootstrapper.TeacherContext.CurrentCourseware != null)
            {
                bizService.StopPageTurning(TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.bookId);
            }
            if (DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.SyncBook))
            {
                DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.SyncBook].IsWorking = false;
            }
            TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen = false;
        }

        /// <summary>
        /// Same "0"-only rule as the broadcast callback. This is where IsClassLockOpen and the lock
        /// button's working state are cleared after BtnLock_OnClick ends the lock.
        /// </summary>
        private void LockScreenCallback(string status)
        {
            if (status != "0") return;
            if (DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.Lock))
            {
                DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.Lock].IsWorking = false;
            }
            TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen = false;
        }

        private void XmppShowBookCallback()
        {
            // Reuses the textbook button handler, which ignores its sender, so null is passed.
            DispatcherUtils.Invoke(() =>
            {
                BtnBook_OnClick(null, null);
            });
        }

        private void XmppShowCoursewareCallback()
        {
            DispatcherUtils.Invoke(() =>
            {
                // Nothing happens if the toolbar has no Lesson button or it is disabled.
                if (!DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.Lesson)) return;
                TeachToolBarButton btnCourseware = DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.Lesson];
                if (!btnCourseware.IsEnabled) return;
                // A null MenuContent means the courseware menu is not open, so the normal click
                // path loads courseware. When the menu is open, the existing sub view is asked to
                // return to courseware with -1 instead; the as-cast skips this if the content is
                // another type.
                if (btnCourseware.MenuContent == null)
                {
                    BtnCourseware_OnClick(btnCourseware, null);
                }
                else
                {
                    var subView = btnCourseware.MenuContent as CoursewareSubView;
                    subView?.ReturnToCourseware(-1);
                }
            });
        }

        private void XmppReturnDeskCallback()
        {
            // In the Normal teach state the desk system is switched off. In any other state the
            // desktop window is reset with false and local windows are hidden. Both run through
            // DispatcherUtils.Invoke.
            if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.Normal)
            {
                DispatcherUtils.Invoke(() =>
                    {
                        DesktopWindow.ChbDeskSystemImpl(false);
                    });
            }
            else
            {
                DispatcherUtils.Invoke(() =>
                    {
                        DesktopWindow.Reset(false);
                        TeachToolbarHelper.HideLocalWindows();
                    });
            }
        }

        private void XmppSyncBookCallback()
        {
            DispatcherUtils.Invoke(() =>
            {
                // Passes null when there is no SyncBook button. BtnSyncBook_OnClick still toggles
                // the sync state and sends its messages in that case; only the button highlight is
                // skipped.
                TeachToolBarButton btnSync = DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.SyncBook) ? DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.SyncBook] : null;
                BtnSyncBook_OnClick(btnSync, null);
            });
        }

        /// <summary>
        /// 教师外部平台控制锁屏
        /// </summary>
        private void XmppClassLockCallback()
        {
            // Ignored outside Normal teach mode or when the lock is already open, so a repeated
            // remote request does not submit a second usage record.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Normal) return;
            if (TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen) return;
            // Usage recording assumes GetReq returns a request whose useRecordList has at least
            // one entry, since index 0 is written without a check.
            IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var bizRequest = recordCommonService.GetReq(RecordCommonType.TeachCenter_ClassLockSubmit);
            bizRequest.useRecordList[0].actionType = "11";//使用方式：11菜单 4小图标
            recordCommonService.SubmitRecordCommon(RecordCommonType.TeachCenter_ClassLockSubmit, bizRequest);
            DispatcherUtils.Invoke(() =>
            {
                // Broadcasts MSG_LOCKSCREEN with an empty status. LockScreenCallback only resets
                // on "0", so this notification leaves the flags set below untouched.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_LOCKSCREEN, string.Empty);
                if (DesktopWindow.RightMiniToolBar.Buttons.ContainsKey(ToolBarButtons.Lock))
                {
                    DesktopWindow.RightMiniToolBar.Buttons[ToolBarButtons.Lock].IsWorking = true;
                }
                // Set inside the dispatched block, together with the button state, so the flag and
                // the UI change at the same point.
                TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen = true;
            });
        }

        /// <summary>
        /// 电子笔按钮
        /// </summary>
        public void BtnBrush_OnClick(object sender, RoutedEventArgs e)
        {
            // The pen toggles on the button's IsWorking state: when off, the pen effect is
            // inserted, the cursor is clipped and usage is recorded; when on, the effect is
            // removed, the clip released and the button's IsOpen cleared. Non-button senders are
            // ignored.
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            if (!button.IsWorking)
            {
                DesktopWindow.InsertOrFetchEffect(ToolBarButtons.Brush);
                ScreenUtils.ClipCursor();
                //电子笔统计
                BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_BrushShow);
            }
            else
            {
                DesktopWindow.RemoveTopEffect(ToolBarButtons.Brush);
                // Pairs with ScreenUtils.ClipCursor above; FinishClass also releases the clip in
                // case the pen is still active when the class ends.
                ScreenUtils.ReleaseClipCursor();
                button.IsOpen = false;
            }
        }

        /// <summary>
        /// 橡皮擦按钮
        /// </summary>
        public void BtnEraser_OnClick(object sender, RoutedEventArgs e)
        {
            // Same toggle as the pen, using the eraser effect and its own usage record type.
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            if (!button.IsWorking)
            {
                DesktopWindow.InsertOrFetchEffect(ToolBarButtons.Eraser);
                ScreenUtils.ClipCursor();
                //橡皮擦统计
                BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_EraserShow);
            }
            else
            {
                DesktopWindow.RemoveTopEffect(ToolBarButtons.Eraser);
                ScreenUtils.ReleaseClipCursor();
                button.IsOpen = false;
            }
        }

        /// <summary>
        /// 幕布按钮
        /// </summary>
        public void BtnCurtain_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike the pen, there is no toggle or sender check here; each click shows the
            // curtain and records one usage.
            DesktopWindow.ShowCurtain();

            //幕布按钮点击统计
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_Curtain);
        }

        /// <summary>
        /// 聚光灯按钮
        /// </summary>
        public void BtnSpotlight_OnClick(object sender, RoutedEventArgs e)
        {
            // The shape comes from the toolbar's spotlight config at click time, so a changed
            // shape takes effect on the next click or on MSG_CHANGESPOTLIGHTTYPE.
            SpotlightShapeEnum currentType = DesktopWindow.ToolbarViewModel.SpotlightConfig.CurrentShape;
            DesktopWindow.ShowSpotlight(currentType);
            //聚光灯按钮点击统计
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_SearchLight);
        }

        /// <summary>
        /// 放大镜按钮
        /// </summary>
        public void BtnMagnify_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Opens the magnifier and records usage when the button is not working. Otherwise it
            // closes the magnifier and clears IsOpen, with no cursor clipping involved.
            if (!button.IsWorking)
            {
                DesktopWindow.ShowMagnify();
                //放大镜按钮点击统计
                BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_Magnifier);
            }
            else
            {
                DesktopWindow.CloseMagnify();
                button.IsOpen = false;
            }
        }

        /// <summary>
        /// 自由书写按钮
        /// </summary>
        public void BtnHandwriting_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Loaded as a top-level handwriting textbook resource joined to the left of the
            // textbook, through the button's TeachCenterService.
            ResourceMetaType resType = new ResourceMetaType
                                           {
                                               TypeHot = HotType.HandwritingTextbook,
                                               ShowType = ResourceShowType.Top,
                                           };
            button.TeachCenterService.LoadMedia(resType, null, ResourceJoint.TextbookLeft, ResourceLevel.Resource);
        }

        /// <summary>
        /// 举手抢答按钮
        /// </summary>
        public void BtnRaiseHand_OnClick(object sender, RoutedEventArgs e)
        {
            // The sender only has to be a toolbar button; the hands-up view itself is taken from
            // DesktopWindow.
            if (!(sender is TeachToolBarButton)) return;
            DesktopWindow.ShowDesktopTool(DesktopWindow.HandsUpView, null, true);
        }

        /// <summary>
        /// 投票评价按钮
        /// </summary>
        public void BtnVote_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Vote, smart exam, work library and projection differ only in HotType, environment,
            // show type and the extra LoadMedia arguments; all require a toolbar button sender.
            ResourceMetaType resType = new ResourceMetaType
                {
                    TypeHot = HotType.Vote,
                    UageEnvironment = ResourceEnvironment.Class,
                    ShowType = ResourceShowType.Middle,
                };
            button.TeachCenterService.LoadMedia(resType, null);
        }

        /// <summary>
        /// 学生锁定
        /// </summary>
        public void BtnLock_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Locking is available only in Normal teach mode; other modes return before any state
            // is read.
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Normal)
                return;
            var msgService = CoreFactory.GetInstance().GetMessangerService();
            // When the lock is open, the lock is ended and a close request for StudentLock is
            // broadcast. IsClassLockOpen and the button stay set here until LockScreenCallback
            // receives "0".
            if (TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen)
            {
                BusinessFactory.GetInstance().GeTeachControlMessageService().EndLockScreen();
                msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.StudentLock);
            }
            else
            {
                // Opening a lock records usage first (the same request shape as
                // XmppClassLockCallback), then starts the lock through the service fetched in the
                // constructor, broadcasts MSG_LOCKSCREEN and marks the button and context as
                // locked.
                IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var bizRequest = recordCommonService.GetReq(RecordCommonType.TeachCenter_ClassLockSubmit);
                bizRequest.useRecordList[0].actionType = "11";//使用方式：11菜单 4小图标
                recordCommonService.SubmitRecordCommon(RecordCommonType.TeachCenter_ClassLockSubmit, bizRequest);
                _controlMessageBiz.StartLockScreen();
                msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_LOCKSCREEN, string.Empty);
                button.IsWorking = true;
                TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen = true;
            }
        }

        /// <summary>
        /// 智能测评按钮
        /// </summary>
        public void BtnSmartExam_OnClick(object sender, RoutedEventArgs e)
        {
           TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Loaded in its own window (Initself) within the class environment.
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.Judge,
                UageEnvironment = ResourceEnvironment.Class,
                ShowType = ResourceShowType.Initself,
            };
            button.TeachCenterService.LoadMedia(resType, null);
        }

        /// <summary>
        /// 课堂点名按钮
        /// </summary>
        public void BtnRollCall_OnClick(object sender, RoutedEventArgs e)
        {
            // Roll call and student comment show existing controls owned by DesktopWindow and
            // accept any sender, including null.
            DesktopWindow.ShowDesktopTool(DesktopWindow.RandomNameCtrol, null, true);
        }

        /// <summary>
        /// 学生评价按钮
        /// </summary>
        public void BtnStudentComment_OnClick(object sender, RoutedEventArgs e)
        {
            DesktopWindow.ShowDesktopTool(DesktopWindow.StudentCommentCtrol, null, true);
        }

        /// <summary>
        /// 小组评价按钮
        /// </summary>
        public void BtnGroupComment_OnClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 同步平板按钮
        /// </summary>
        public void BtnSyncBook_OnClick(object sender, RoutedEventArgs e)
        {
            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
            // When sync is already open, this only asks for the SyncBook tool to close;
            // IsSyncPadOpen is cleared later by SyncPadCallback on "0".
            if (TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen)
            {
                msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.SyncBook);
            }
            else
            {
                // The flag is set and both messages are sent before the sender check. A null
                // sender, as from XmppSyncBookCallback, still opens sync and only skips
                // highlighting the button.
                TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen = true;
                msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_SYNCPADTURN, string.Empty);
                msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_TURNBOOKPAGE, string.Empty);
                TeachToolBarButton button = sender as TeachToolBarButton;
                if (button == null)
                    return;
                button.IsWorking = true;
            }
        }

        /// <summary>
        /// 课件投屏按钮
        /// </summary>
        public void BtnProjection_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.ProjectionConfig,
                ShowType = ResourceShowType.Middle,
            };
            // The config view is loaded with the main projection type's string form as its
            // parameter, with no joint, at resource level.
            button.TeachCenterService.LoadMedia(resType, EnumUtils.EnumToString(HotType.ProjectionMain), ResourceJoint.None, ResourceLevel.Resource);
        }

        /// <summary>
        /// 屏幕广播按钮
        /// </summary>
        public void BtnBroadCast_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // Failures while starting the broadcast are caught and logged, so an exception leaves
            // IsScreenOpen and the button unchanged if it happens before they are set.
            try
            {
                IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
                // The open state comes from IsScreenOpen in the context, not from the button;
                // closing only broadcasts MSG_CLOSESPECIALTOOL, and BroadCastCallback resets the
                // state on "0".
                if (TeacherCenterBootstrapper.TeacherContext.IsScreenOpen)
                {
                    msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.ScreenBroadCast);
                }
                else
                {
                    BusinessFactory.GetInstance().GeTeachControlMessageService().StartScreenBroadcast(false, false, true);
                    msgService.GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_SCREENBROADCAST, string.Empty);
                    button.IsWorking = true;
                    TeacherCenterBootstrapper.TeacherContext.IsScreenOpen = true;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "屏幕广播打开错误", ex.ToString());
            }
        }

        private void RestartScreenCast()
        {
            ITeachControlMessageService bizService = BusinessFactory.GetInstance().GeTeachControlMessageService();
            // The restart is sequenced: the new broadcast is started only from the completion
            // callback of EndScreenBroadcast, so the start never runs before the end has finished.
            bizService.EndScreenBroadcast(true, () =>
            {
                bizService.StartScreenBroadcast(true, true, true);
            });
        }

        /// <summary>
        /// 快速提问按钮
        /// </summary>
        public void BtnQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            // Quick question and class test share one capture path; only the isClassTest flag
            // given to the question view differs.
            ScreenCaptureToQuestion(false);
        }

        /// <summary>
        /// Acts as a toggle on _questionWindow. If a question window exists it is closed, and its
        /// Closed handler also removes CaptureScene. Otherwise the screen is captured after a short
        /// delay and shown in a new topmost question window at the top-left corner.
        /// </summary>
        private void ScreenCaptureToQuestion(bool isClassTest)
        {
            if (_questionWindow != null)
            {
                _questionWindow.Close();
                _questionWindow = null;
            }
            else
            {
                // In the Normal teach state the main window is activated before capture, so it is
                // in front when the delayed capture runs.
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.Normal)
                {
                    if (Application.Current.MainWindow != null)
                    {
                        Application.Current.MainWindow.Activate();
                    }
                }
                // CaptureScene stays in the teach condition while the question window is open. It
                // is removed either by OnClassQuestionWindowClosed or by the catch block if the
                // capture fails.
                TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition = ConditionUtils.Add(TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition, TeachCondition.CaptureScene);
                // A one-shot System.Timers.Timer: with AutoReset false it fires once, about 30 ms
                // after Start, on a thread-pool thread. The whole capture is therefore wrapped in
                // DispatcherUtils.Invoke.
                var timer = new System.Timers.Timer { Interval = 30, AutoReset = false };
                timer.Elapsed += (s, arg) => DispatcherUtils.Invoke(() =>
                    {
                        try
                        {
                            Bitmap screenBitmap = null;
                            // The layered-window capture is tried only before Vista or on embedded
                            // Windows. If it is skipped or returns null, the full-screen path
                            // below is used.
                            if (!WindowsVersion.IsAboveVista || TeachToolbarHelper.IsEmbeddedWindows())
                                screenBitmap = TeachToolbarHelper.CaptureLayerWindow();
                            if (screenBitmap == null)
                            {
                                // The bitmap from CaptureImageUtils is drawn over with
                                // CopyFromScreen from origin (0,0) at the bitmap's own size. A
                                // 1920x1080 bitmap, for example, receives the 1920x1080 area from
                                // the top-left corner.
                                screenBitmap = (Bitmap)CaptureImageUtils.CaptureScreen();
                                Graphics g = Graphics.FromImage(screenBitmap);
                                g.CopyFromScreen(0, 0, 0, 0, screenBitmap.Size);
                            }
                            // The GDI+ bitmap is converted to a WPF BitmapSource before screenBitmap is
                            // disposed. The question window only gets the converted image.
                            var hBitmap = screenBitmap.GetHbitmap();
                            BitmapSource screen;
                            try
                            {
                                screen = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty,
                                                                                BitmapSizeOptions.FromEmptyOptions());
                            }
                            finally
                            {
                                DeleteObject(hBitmap);
                            }
                            screenBitmap.Dispose();

                            // Stopping the already-fired one-shot timer has no further effect on
                            // the capture.
                            timer.Stop();
                            // The window is created and shown inside the dispatched block, so
                            // _questionWindow is assigned on the same thread that later reads it
                            // in the toggle branch.
                            _questionWindow = new QuestionPictrueView(screen, isClassTest);
                            if (_questionWindow != null)
                            {
                                _questionWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                                _questionWindow.Left = 0;
                                _questionWindow.Top = 0;
                                _questionWindow.Topmost = true;
                                _questionWindow.ShowInTaskbar = false;
                                _questionWindow.Owner = Application.Current.MainWindow;
                            }
                            if (_questionWindow != null)
                            {
                                // Removing before adding keeps exactly one subscription of the
                                // close handler on this window.
                                _questionWindow.Closed -= OnClassQuestionWindowClosed;
                                _questionWindow.Closed += OnClassQuestionWindowClosed;
                                _questionWindow.Show();
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in capture, conversion or window creation removes
                            // CaptureScene and logs the exception, so the condition is not left
                            // set with no question window open.
                            TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition = ConditionUtils.Remove(TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition, TeachCondition.CaptureScene);
                            Log.Write(Log.LogType.Error, "把桌面截屏作为资源插入到授课窗体失败：" + ex, "");
                        }
                    });
                timer.Start();
            }
        }

        /// <summary>
        /// Raised when the question window closes by any route, including the toggle branch. It
        /// clears the field so the next click captures again, and removes CaptureScene from the
        /// teach condition.
        /// </summary>
        private void OnClassQuestionWindowClosed(object sender, EventArgs eventArgs)
        {
            _questionWindow = null;
            TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition = ConditionUtils.Remove(TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition, TeachCondition.CaptureScene);
        }

        /// <summary>
        /// 扫描捕捉按钮
        /// </summary>
        public void BtnScanCapture_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
                {
                    TypeHot = HotType.ScanCapture,
                    ShowType = ResourceShowType.Middle,
                };
            // When scan capture could not be initialised, an error box is shown instead of
            // loading. In the Net environment it uses the NetClassShiningStar display mode,
            // otherwise Normal.
            if (!DesktopWindow.ToolbarViewModel.IsScanCaptureEnable)
            {
                ShowModes mode = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.Net ? ShowModes.NetClassShiningStar : ShowModes.Normal;
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CanNotInitScanCapture, MsgButton.ErrorClose, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, mode);
                return;
            }
            button.TeachCenterService.LoadMedia(resType, null);
        }

        /// <summary>
        /// 思维导图按钮
        /// </summary>
        public void BtnMindMap_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.MindMap,
                UageEnvironment = ResourceEnvironment.Class,
                ShowType = ResourceShowType.Top,
            };
            // Mind map and settings both load at top level, joined at the bottom, at resource
            // level.
            button.TeachCenterService.LoadMedia(resType, null, ResourceJoint.Bottom, ResourceLevel.Resource);
        }

        /// <summary>
        /// 计算器按钮
        /// </summary>
        public void BtnCalc_OnClick(object sender, RoutedEventArgs e)
        {
            // Any existing calculator is torn down first: its window is sent WM_CLOSE when it has
            // a WPF handle, unregistered only when it has a calculator handle, and matching
            // processes are killed. A new CalculatorWindow is then always created and shown, so
            // each click restarts the calculator.
            if (_calcWin != null)
            {
                if (_calcWin.WpfHandle != IntPtr.Zero)
                {
                    User32ImportUtils.SendMessage(_calcWin.WpfHandle, WmClose, 0, 0);
                }
                if (_calcWin.CalcHandle != IntPtr.Zero)
                {
                    _calcWin.UnRegister();
                }
                KillCalc();
            }
            _calcWin = new CalculatorWindow();
            _calcWin.Show(true);
        }

        /// <summary>
        /// 时钟按钮
        /// </summary>
        public void BtnClock_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the same clock view as the remote MSG_REMOTECLOCKWINDOW_OPEN message, but only
            // for a toolbar button sender.
            if (!(sender is TeachToolBarButton)) return;
            DesktopWindow.ShowDesktopTool(DesktopWindow.ClockView, null, true);
        }

        /// <summary>
        /// 几何画板按钮
        /// </summary>
        public void BtnGeoPanel_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.GeometryPainting,
                ShowType = ResourceShowType.Middle,
            };
            // Loaded beside the textbook on the left, then one click usage record is submitted.
            button.TeachCenterService.LoadMedia(resType, null, ResourceJoint.TextbookLeft, ResourceLevel.Resource);

            //几何画板按钮点击统计
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_GeometryPaintingClick);
        }

        /// <summary>
        /// 拓展资源按钮
        /// </summary>
        public void BtnLearning_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;

            // With the list starting "txt","doc", each becomes "*.txt", "*.doc", and the joined
            // filter starts "*.txt;*.doc". The dialog filter below is then
            // "(*.txt;*.doc;…)|*.txt;*.doc;…": one entry whose label and pattern are the same
            // string.
            var files = SuppotFileTypes.Select(ext => "*." + ext).ToArray();
            var filter = string.Join(";", files);
            var window = button.TeachCenterService as MainWindow;
            // Local files can be pushed only when the button's service is the MainWindow and that
            // window has an EffectWindow, which is also the dialog owner.
            if (window == null || window.EffectWindow == null)
                return;
            List<string> path = CommonDlgUtils.SelectFile(string.Format("({0})|{1}", filter, filter), LanguageFactory.GetStringByKey("GlobalLanguage_OpenFile"),
                -1, window.EffectWindow);
            // Only the first selected path is pushed; an empty result or an empty first path does
            // nothing.
            if (path.Any() && !string.IsNullOrEmpty(path[0]))
            {
                // The fake loading indicator's progress and completion callbacks are handed to the
                // push service, which reports to them while uploading.
                ILoadProcess process = window.FakeLoading(LanguageFactory.GetStringByKey("TeacherCenter_Uploading4"));

                CoreService.ResourcePushFactory.ResourcePushService.PushLocalFile(path[0], process.LoadProcess, process.LoadComplete);
            }
        }

        /// <summary>
        /// 课例资源库按钮
        /// </summary>
        public void BtnWorkLibrary_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;

            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.DistinctResource,
                ShowType = ResourceShowType.Middle,
            };
            button.TeachCenterService.LoadMedia(resType, null);
        }

        /// <summary>
        /// 切换教材按钮
        /// </summary>
        public void BtnSwitchBook_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            bool isOpenDesk = false;
            // In desk mode the desk system is switched off through the MainWindow's EffectWindow,
            // and isOpenDesk records that this happened. It stays false if the service is not a
            // MainWindow.
            if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
            {
                MainWindow window = button.TeachCenterService as MainWindow;
                if (window != null)
                {
                    window.EffectWindow.ChbDeskSystemImpl(false);
                    isOpenDesk = true;
                }
            }

            // Passed to the textbook-change view as a bool array in this order. An automatic show
            // from the desk, for example, sends {true, true}; a manual click outside the desk
            // sends {false, false}.
            var param = new[] { isOpenDesk, _bEmptyBook };
            ResourceMetaType resType = new ResourceMetaType
                {
                    TypeHot = HotType.TextbookChange,
                    UageEnvironment = ResourceEnvironment.Class,
                    ShowType = ResourceShowType.Middle,
                };
            button.TeachCenterService.LoadMedia(resType, param);
        }

        /// <summary>
        /// 教学课件按钮
        /// </summary>
        public void BtnCourseware_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            //教学课件按钮点击统计
            DispatcherUtils.BeginInvoke(() =>
                BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.TeachCenter_CoursewareShow));
            // A non-null MenuContent means the courseware menu is already open, so no desk change,
            // reset or reload happens.
            if (button.MenuContent != null)
                return;

            if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
            {
                DesktopWindow.ChbDeskSystemImpl(false);
            }
            // The desktop window is reset with true here, while the textbook button resets it with
            // false.
            DesktopWindow.Reset(true);
            // DefaultPpt takes priority. Otherwise the first resource of the current lesson
            // package is loaded; an empty list leaves only the reset done above.
            if (TeacherCenterBootstrapper.TeacherContext.DefaultPpt != null)
            {
                button.TeachCenterService.LoadMedia(TeacherCenterBootstrapper.TeacherContext.DefaultPpt, ResourceShowType.Middle);
            }
            else
            {
                if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.Count > 0)
                    button.TeachCenterService.LoadMedia(TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList[0], ResourceShowType.Middle);
            }
        }

        /// <summary>
        /// 教材按钮
        /// </summary>
        public void BtnBook_OnClick(object sender, RoutedEventArgs e)
        {
            // Leaves desk mode if needed and resets the desktop window; the sender is not used,
            // which lets XmppShowBookCallback pass null.
            if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
            {
                DesktopWindow.ChbDeskSystemImpl(false);
            }
            DesktopWindow.Reset(false);
        }

        /// <summary>
        /// Switches the desk system off unconditionally, with no teach state check and no sender
        /// check.
        /// </summary>
        public void BtnDesk_OnClick(object sender, RoutedEventArgs e)
        {
            DesktopWindow.ChbDeskSystemImpl(false);
        }

        /// <summary>
        /// 下课按钮
        /// </summary>
        public void BtnEndClass_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // True when the logged-in user's schedule is the default one. In that case teaching
            // marks are never saved on ending the class, whatever the dialogs say.
            bool isCurrentSchedule = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId == SystemConstValue.DefaultScheduleId;
            if (TeacherCenterBootstrapper.TeacherContext.RunType == RunType.Help)//如果是练习模式直接下课
            {
                FinishClass();
                return;
            }

            // isSaveSet records whether the function config was already written in this method, so
            // the background write at the end is skipped instead of writing twice.
            bool isSaveSet = false;
            bool unMarkedAsk = false;
            var wnd = Application.Current.MainWindow as AiDesktopWindow;
            if (wnd != null)
            {
                // Unanswered student asks count when the evaluate list is non-empty or any asks
                // are not shown. This check needs the main window to be an AiDesktopWindow whose
                // comment control has a StudentCommentViewModel; otherwise it stays false.
                var vm = wnd.StudentCommentCtrol.DataContext as StudentCommentViewModel;
                if (vm != null)
                {
                    unMarkedAsk = vm.StudentAskEvaluateList.Count > 0 || vm.NotShowAskNum > 0;
                }
            }

            // GetUserMarkWarning chooses the path. When it is false, marks are saved silently
            // according to the SaveMark config. When it is true, a dialog asks about changed
            // marks.
            if (!BusinessFactory.GetInstance().GeTeachService().GetUserMarkWarning(TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount))
            {
                if (TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.SaveMark && !isCurrentSchedule)
                {
                    button.LayerManagerService.TrySaveTeachMark();
                }
                // Only OK and Cancel continue to ending the class; any other dialog result, such
                // as closing the dialog, aborts the whole method before FinishClass.
                if (unMarkedAsk)
                {
                    ConfirmDialog markWarning = new ConfirmDialog(DesktopWindow, false, true);
                    markWarning.ShowDialog();
                    if (markWarning.MsgResult != MsgResult.OK && markWarning.MsgResult != MsgResult.Cancel)
                        return;
                }
            }
            else
            {
                // The mark dialog appears only when courseware marks changed and the schedule is
                // not the default. Its SaveMark checkbox starts from the configured value.
                if (button.LayerManagerService.IsCoursewareMarkChanged() && !isCurrentSchedule)
                {
                    ConfirmDialog markWarning = new ConfirmDialog(DesktopWindow, true, unMarkedAsk) { SaveMark = TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.SaveMark };
                    markWarning.ShowDialog();
                    if (markWarning.MsgResult != MsgResult.OK && markWarning.MsgResult != MsgResult.Cancel)
                        return;
                    // Ticking "don't show again" turns the warning off for this user account, so
                    // later ends take the silent path above.
                    if (markWarning.DontShowAgain)
                    {
                        BusinessFactory.GetInstance().GeTeachService().SetUserMarkWarning(TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount, false);
                    }
                    // A changed choice is written to the config right away, and failures are only
                    // logged. For example, with SaveMark true and the box unticked, the config
                    // becomes false, is saved once, and the marks below are not saved.
                    if (markWarning.SaveMark != TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.SaveMark)
                    {
                        TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.SaveMark = markWarning.SaveMark;
                        bool bResult = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().InsertFunctionConfig(TeacherCenterBootstrapper.TeacherContext.SystemConfig);
                        if (!bResult)
                        {
                            Log.Write(Log.LogType.Error, "更新配置项出错了", "");
                        }
                        isSaveSet = true;
                    }
                    if (markWarning.SaveMark)
                    {
                        button.LayerManagerService.TrySaveTeachMark();
                    }
                }
                else if (unMarkedAsk)
                {
                    // With no changed marks but unanswered asks, the asks-only dialog is shown
                    // with the same continue or abort rule.
                    ConfirmDialog markWarning = new ConfirmDialog(DesktopWindow, false, true);
                    markWarning.ShowDialog();
                    if (markWarning.MsgResult != MsgResult.OK && markWarning.MsgResult != MsgResult.Cancel)
                        return;
                }
            }
            if (!isSaveSet)
            {
                // The config write is queued with BeginInvoke, so it runs later than FinishClass
                // below. A failed write is only logged.
                DispatcherUtils.BeginInvoke(() =>
                    {
                        bool bResult = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().InsertFunctionConfig(TeacherCenterBootstrapper.TeacherContext.SystemConfig);
                        if (!bResult)
                        {
                            Log.Write(Log.LogType.Error, "更新配置项出错了", "");
                        }
                    });
            }
            // Reached only when every dialog shown returned OK or Cancel; RunType.Help already
            // finished above.
            FinishClass();
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        public void BtnConfig_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            ResourceMetaType resType = new ResourceMetaType
            {
                TypeHot = HotType.SettingMenu,
                ShowType = ResourceShowType.Top,
            };
            button.TeachCenterService.LoadMedia(resType, null, ResourceJoint.Bottom, ResourceLevel.Resource);
        }

        /// <summary>
        /// 座位表按钮
        /// </summary>
        public void BtnSeatTable_OnClick(object sender, RoutedEventArgs e)
        {
            TeachToolBarButton button = sender as TeachToolBarButton;
            if (button == null)
                return;
            // A new seat table view is created on each click and handed to the button's
            // TeachCenterService.
            var studentSiteView = new StudentSiteView();
            button.TeachCenterService.LoadMedia(studentSiteView);
        }

        /// <summary>
        /// 课堂提问按钮
        /// </summary>
        public void BtnClassTest_OnClick(object sender, RoutedEventArgs e)
        {
            // Shares the capture toggle with the quick-question button, so a click while a
            // question window is open closes it instead of starting a class test.
            if (!(sender is TeachToolBarButton)) 
                return;
            ScreenCaptureToQuestion(true);
        }
        #endregion
    }
}
