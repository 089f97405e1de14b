using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Courseware.View;
using RalmeNix.Courseware.ViewModel;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 备课资源浮动面板：在书页编辑界面上显示课件的资源列表（NullPrepareLogView），
    /// 所在的浮动窗口随父元素显示、隐藏。
    /// </summary>
    public class FloatView : UserControl
    {
        private readonly FrameworkElement _parentElement;

        public FloatView(FrameworkElement parentElement)
        {
            _parentElement = parentElement;
            _parentElement.IsVisibleChanged += (sender, args) => ShowWindow();
            // 浮动窗口在创建之后才装入本控件，等它装好再显示
            _parentElement.Dispatcher.BeginInvoke(new Action(ShowWindow));
        }

        /// <summary>
        /// 创建备课资源内容
        /// </summary>
        public void CreatePrepareResContent(NullPrepareLogViewModel dataContext)
        {
            Content = new NullPrepareLogView(dataContext);
        }

        private void ShowWindow()
        {
            var window = Window.GetWindow(this);
            if (window == null) return;
            if (_parentElement.IsVisible) window.Show();
            else window.Hide();
        }
    }
}
