using System;
using System.Windows;
using RalmeNix.Courseware.View;
using RalmeNix.Courseware.ViewModel;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 备课资源浮动面板：书页编辑界面上的课件资源列表（NullPrepareLogView），
    /// 所在的浮动窗口随父元素显示、隐藏；编辑界面释放时把它当作 NullPrepareLogView 关闭。
    /// </summary>
    public class FloatView : NullPrepareLogView
    {
        private readonly FrameworkElement _parentElement;
        private Window _window;

        public FloatView(FrameworkElement parentElement) : base(null)
        {
            _parentElement = parentElement;
            _parentElement.IsVisibleChanged += OnParentVisibleChanged;
            // 浮动窗口在创建之后才装入本控件，等它装好再显示
            _parentElement.Dispatcher.BeginInvoke(new Action(ShowWindow));
        }

        /// <summary>
        /// 创建备课资源内容
        /// </summary>
        public void CreatePrepareResContent(NullPrepareLogViewModel dataContext)
        {
            DataContext = dataContext;
        }

        private void OnParentVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ShowWindow();
        }

        private void ShowWindow()
        {
            if (_window == null)
            {
                _window = Window.GetWindow(this);
                if (_window == null) return;
                // 编辑界面释放时关闭窗口，之后不再跟随父元素
                _window.Closed += (sender, args) => _parentElement.IsVisibleChanged -= OnParentVisibleChanged;
            }
            if (_parentElement.IsVisible) _window.Show();
            else _window.Hide();
        }
    }
}
