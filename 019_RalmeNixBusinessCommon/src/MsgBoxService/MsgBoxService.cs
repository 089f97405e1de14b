/*
 * Shows two kinds of message box: transient popups through AiPopupMsgBox, and modal boxes through
 * a shared AiMsgBox instance whose result is returned to the caller. Every popup overload funnels
 * into the four-argument ShowPopupMsg. Every ShowMsg overload funnels into the five-argument one,
 * with defaults of OkCancel buttons, no owner and an empty title. Both paths hand their window
 * work to DispatcherUtils.Invoke. When no owner is given, the modal box is parented to the active
 * application window found by GetActiveWindow, or to the main window in Dialog mode.
 */
using System;
using System.Windows;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using System.Windows.Interop;
using AddinService.Message;

namespace RalmeNix.BusinessCommon.MsgBoxService
{
    /// <summary>
    /// 系统弹出式框
    /// </summary>
    public static class MsgBoxService
    {
        #region 暂态弹出窗口（本大类）

        /// <summary>
        /// Unlike the four-argument overload, isTopCenter defaults to true here; the caption is
        /// empty and no image is shown.
        /// </summary>
        public static void ShowPopupMsg(string popUpText, bool isTopCenter = true)
        {
            ShowPopupMsg(popUpText, "", MessageImage.None, isTopCenter);
        }

        public static void ShowPopupTopCenterMsg(string popUpText)
        {
            // Passes isTopCenter as false to the four-argument overload, with an empty caption and
            // no image.
            ShowPopupMsg(popUpText, "", MessageImage.None, false);
        }

        public static void ShowPopupMsg(string popUpText, string caption)
        {
            // isTopCenter takes the four-argument overload's default of false.
            ShowPopupMsg(popUpText, caption, MessageImage.None);
        }

        public static void ShowPopupMsg(string popUpText, string caption, MessageImage messageImage, bool isTopCenter = false)
        {
            // The popup is shown inside the delegate given to DispatcherUtils.Invoke, and nothing
            // is returned to the caller.
            DispatcherUtils.Invoke(() =>
                AiPopupMsgBox.Show(popUpText, caption, messageImage, isTopCenter));
        }

        #endregion

        #region 模态弹出窗口（本大类）

        /// <summary>
        /// 显示模态窗口
        /// </summary>
        /// <param name="content">窗口内容</param>
        /// <param name="title">窗口标题</param>
        /// <param name="showMode"></param>
        /// <returns></returns>
        public static MsgResult ShowMsg(string content, string title = "", ShowModes showMode = ShowModes.Window)
        {
            // Defaults to OkCancel buttons and a null owner, so the five-argument overload picks
            // the owner itself.
            return ShowMsg(content, MsgButton.OkCancel, null, title, showMode);
        }

        /// <summary>
        /// 显示模态窗口
        /// </summary>
        /// <param name="content">窗口内容</param>
        /// <param name="msgButton">窗口按钮</param>
        /// <param name="title">窗口标题</param>
        /// <param name="showMode"></param>
        /// <returns></returns>
        public static MsgResult ShowMsg(string content, MsgButton msgButton, string title = "", ShowModes showMode = ShowModes.Window)
        {
            return ShowMsg(content, msgButton, null, title, showMode);
        }

        /// <summary>
        /// 显示模态窗口
        /// </summary>
        /// <param name="content">窗口内容</param>
        /// <param name="owner">窗口拥有者</param>
        /// <param name="title">窗口标题</param>
        /// <param name="showMode"></param>
        /// <returns></returns>
        public static MsgResult ShowMsg(string content, Window owner, string title = "",
            ShowModes showMode = ShowModes.Window)
        {
            // Keeps the caller's owner but falls back to OkCancel buttons.
            return ShowMsg(content, MsgButton.OkCancel, owner, title, showMode);
        }

        /// <summary>
        /// 显示模态窗口
        /// </summary>
        /// <param name="msgContent">窗口内容</param>
        /// <param name="msgButton">窗口按钮</param>
        /// <param name="owner">窗口拥有者</param>
        /// <param name="title">窗口标题</param>
        /// <param name="showMode"></param>
        /// <returns></returns>
         public static MsgResult ShowMsg(string msgContent, MsgButton msgButton, Window owner,
            string title = "", ShowModes showMode = ShowModes.Window)
        {
            // In Dialog mode, colleagues are notified with MSG_RESETRESOURCELISTWIN through the
            // core messenger before the box is prepared.
            if (showMode == ShowModes.Dialog)
            {
                Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_RESETRESOURCELISTWIN);
            }
            // Close is what the caller gets back when the box is already open or an exception is
            // caught. The lambda overwrites it only after ShowDialog has returned.
            var msgResult = MsgResult.Close;
            DispatcherUtils.Invoke(() =>
                           {
                               try
                               {
                                   var aiMsgBoxWin = AiMsgBox.GetInstance(showMode);//屏蔽多个模态窗口
                                   // If the shared box is already showing, no second ShowDialog is
                                   // started. The visible box is made topmost and activated
                                   // instead, and this call returns Close.
                                   if (aiMsgBoxWin.Visibility != Visibility.Visible)
                                   {
                                       if (owner != null)
                                       {
                                           aiMsgBoxWin.Owner = owner;
                                       }
                                       else
                                       {
                                           var currentWin = GetActiveWindow();
                                           // Dialog mode discards the active window, uses the
                                           // application's main window as the owner candidate, and
                                           // keeps the box topmost.
                                           if (showMode == ShowModes.Dialog)
                                           {
                                               aiMsgBoxWin.Topmost = true;
                                               currentWin = Application.Current.MainWindow;
                                           }
                                           // WPF forbids a window owning itself and needs an owner
                                           // that has been shown, so only a different, non-null,
                                           // visible window is used. Otherwise Owner keeps
                                           // whatever value the shared instance already holds.
                                           if (!object.Equals(currentWin, aiMsgBoxWin) && currentWin != null && currentWin.IsVisible)
                                           {
                                               aiMsgBoxWin.Owner = currentWin;
                                           }
                                       }
                                       // CenterOwner needs an owner, so a box without one is
                                       // centred on the screen.
                                       if (aiMsgBoxWin.Owner == null)
                                       {
                                           aiMsgBoxWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                       }
                                       else
                                       {
                                           aiMsgBoxWin.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                       }

                                       aiMsgBoxWin.ShowMode = showMode;
                                       aiMsgBoxWin.MsgContent = msgContent;
                                       aiMsgBoxWin.MsgButtonType = msgButton;
                                       aiMsgBoxWin.Title = title;
                                       aiMsgBoxWin.ShowActivated = true;
                                       // ShowDialog blocks until the box closes, which is why
                                       // MsgResult is read only on the next line.
                                       aiMsgBoxWin.ShowDialog();
                                       msgResult = aiMsgBoxWin.MsgResult;
                                   }
                                   else
                                   {
                                       aiMsgBoxWin.Topmost = true;
                                       aiMsgBoxWin.Activate();
                                   }
                                   
                               }
                               catch (Exception e)
                               {
                                   // Exceptions are logged and swallowed, so the caller receives
                                   // the initial Close.
                                   Log.Write(Log.LogType.Error,e);
                               }
                           }
                );
            return msgResult;
        }

         /// <summary>
         /// Walks Application.Current.Windows under its SyncRoot lock and returns the window whose
         /// handle equals the Win32 active window. Types whose full name contains AiPopMenu or
         /// AiDropWin are skipped. Returns null when nothing matches.
         /// </summary>
         private static Window GetActiveWindow()
        {
            if (Application.Current.Windows.SyncRoot != null)
            {
                lock (Application.Current.Windows.SyncRoot)
                {
                    // num is the 1-based position of the current window, so num - 2 is the index
                    // of the window listed just before it.
                    int num = 0;
                    foreach (object obj in Application.Current.Windows)
                    {
                        num++;
                        var window = obj as Window;
                        if (window != null)
                        {
                            if (User32ImportUtils.GetActiveWindow() == new WindowInteropHelper(window).Handle)
                            {
                                Type type = window.GetType();
                                if (!type.FullName.Contains("AiPopMenu") && !type.FullName.Contains("AiDropWin"))
                                {
                                    // When the active window is the popup info window, the window
                                    // listed before it is returned instead. For example, a popup
                                    // at index 3 gives num 4, so Windows[2] is returned. If the
                                    // popup is the first window, num is 1 and the loop continues.
                                    if (!type.FullName.Equals("RalmeNix.UIResources.Controls.AiPopupMsgBox+PopInfo"))
                                    {
                                        return window;
                                    }
                                    else
                                    {
                                        if (num > 1)
                                        {
                                            window = (Application.Current.Windows[num - 2] as Window);
                                            return window;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        #endregion
    }
}
