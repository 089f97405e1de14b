/*
 * Shows a ribbon tab's content in a Frame, driven by the FrameContent dependency property. A Uri
 * value is navigated to, and any other value becomes the frame's content directly. Back and
 * forward navigation in the frame is cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using RalmeNix.BusinessCommon.Ribbon;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.View.Ribbon
{
    /// <summary>
    /// RibbonTabContent.xaml 的交互逻辑
    /// </summary>
    public partial class RibbonTabContent : UserControl
    {
        public RibbonTabContent()
        {
            InitializeComponent();
        }

        private static List<string> ResxPanelCollapsedTabList = new List<string>
        { "TabTeachingCenter", "TabAppBox", "TabHelp" };

        public object FrameContent
        {
            get { return GetValue(FrameContentProperty); }
            set { SetValue(FrameContentProperty, value); }
        }

        /// <summary>
        /// PropertyMetadata attaches FrameContentChanged, so every new FrameContent value
        /// immediately updates the frame. The default is null.
        /// </summary>
        public static readonly DependencyProperty FrameContentProperty =
            DependencyProperty.Register("FrameContent", typeof(object), typeof(RibbonTabContent), new PropertyMetadata(null, FrameContentChanged));

        private static void FrameContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            RibbonTabContent owner = obj as RibbonTabContent;
            // The tab data comes from the DataContext first, with RibbonManager's selected tab as
            // the fallback. It is only checked for null and is not otherwise used.
            TabData data = owner.DataContext as TabData;
            if (data == null)
            {
                data = RibbonManager.GetSelectedTab();
            }
            // With no tab found, the frame is emptied and an error is logged, so stale content
            // from an earlier tab is not left visible.
            if (data == null)
            {
                if (owner != null)
                {
                    owner.frame.Content = null;
                }
                Log.Write(Log.LogType.Error, "Tab Content创建或跳转失败,获取不取选中TAB：", "", "");
                return;
            }
            if (owner == null)
            {
                owner.frame.Content = null;
                Log.Write(Log.LogType.Error, "Tab Content创建或跳转失败,当前选中的TAB："
                                             + RibbonManager.GetSelectedTab().Key + "——当前Tab Content:"
                                             + RibbonManager.GetSelectedTab().FrameContent, "", "");
            }
            else
            {
                // A Uri goes through Frame.Navigate so the page is loaded from its address. Any
                // other object, such as a ready-made page or control, is assigned as content
                // as-is.
                if (owner.FrameContent is Uri)
                {
                    Uri uri = owner.FrameContent as Uri;
                    owner.frame.Navigate(uri);
                }
                else
                {
                    owner.frame.Content = owner.FrameContent;
                }
            }
        }

        private void frame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Back and forward journal moves are refused, so the frame only changes when
            // FrameContent is set again.
            if (e.NavigationMode == NavigationMode.Back || e.NavigationMode == NavigationMode.Forward)
            {
                e.Cancel = true;
                return;
            }
        }
    }
}
