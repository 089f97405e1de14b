/*
 * Shows a yes/no confirmation window that can also settle pending student comments on an optional
 * desktop window. The constructor shows or hides the mark panel and the comment grid. When
 * comments are shown, it refreshes the comment view model's ask list and centres the dialog over
 * that window. Yes, No and the Y/N keys record the choice in MsgResult for the caller to read
 * after the window closes, and Yes also applies the comment choice. Every exit path, including the
 * comment-student button, goes through CloseWindow.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using RalmeNix.TeacherCenter.View;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.TeacherCenter.Controls
{
    /// <summary>
    /// Interaction logic for ConfirmDialog.xaml
    /// </summary>
    public partial class ConfirmDialog
    {
        /// <summary>
        /// Optional. When it is null, all comment handling and the comment-student redirect are
        /// skipped, and the dialog gets no owner.
        /// </summary>
        private readonly AiDesktopWindow _desktopWindow;
        private static readonly DependencyProperty DontShowAgainProperty =
            DependencyProperty.Register("DontShowAgain", typeof(bool), typeof(ConfirmDialog),
                new PropertyMetadata(false));
        private static readonly DependencyProperty SaveMarkProperty =
            DependencyProperty.Register("SaveMark", typeof(bool), typeof(ConfirmDialog),
                new PropertyMetadata(true));
        private static readonly DependencyProperty AgreeCommentProperty =
            DependencyProperty.Register("AgreeComment", typeof(bool), typeof(ConfirmDialog),
                new PropertyMetadata(false));

        /// <summary>
        /// Both flags only toggle visibility. showComment also decides whether the Yes handler
        /// later touches the comments, because that handler checks GrdComment's visibility rather
        /// than a stored flag.
        /// </summary>
        public ConfirmDialog(AiDesktopWindow desktopWindow = null, bool showMark = true, bool showComment = true)
        {
            InitializeComponent();

            _desktopWindow = desktopWindow;

            // Visibility is set before the design-mode return so the designer still shows the
            // chosen layout.
            SpMark.Visibility = showMark ? Visibility.Visible : Visibility.Collapsed;
            GrdComment.Visibility = showComment ? Visibility.Visible : Visibility.Collapsed;

            //实际运行时才生效
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (showComment && _desktopWindow != null)
            {
                // The 'as' cast turns this into a no-op when the comment control's DataContext is
                // not a StudentCommentViewModel.
                var cvm = _desktopWindow.StudentCommentCtrol.DataContext as StudentCommentViewModel;
                if (cvm != null) cvm.RefreshAskCommand.Execute(null);
            }
            // Owner, centring and Topmost are applied only at run time, after the design-mode
            // check.
            Owner = _desktopWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Topmost = true;
        }

        public bool DontShowAgain
        {
            get { return (bool)GetValue(DontShowAgainProperty); }
            set { SetValue(DontShowAgainProperty, value); }
        }

        public bool SaveMark
        {
            get { return (bool)GetValue(SaveMarkProperty); }
            set { SetValue(SaveMarkProperty, value); }
        }

        public bool AgreeComment
        {
            get { return (bool)GetValue(AgreeCommentProperty); }
            set { SetValue(AgreeCommentProperty, value); }
        }

        /// <summary>
        /// Set by the Yes and No paths only. The comment-student button leaves it at whatever value
        /// it already had.
        /// </summary>
        public MsgResult MsgResult { get; set; }

        private void BtnYes_OnClick(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.Yes;
            // Yes applies exactly one of the two comment commands: agree all when AgreeComment is
            // true, otherwise clear all. AgreeComment defaults to false, so "clear all" is the
            // choice checked when the dialog opens.
            if (GrdComment.Visibility == Visibility.Visible && _desktopWindow != null)
            {
                var cvm = _desktopWindow.StudentCommentCtrol.DataContext as StudentCommentViewModel;
                if (cvm != null)
                    if (AgreeComment)
                        cvm.AgreeAllCommand.Execute(null);
                    else
                        cvm.ClearAllCommand.Execute(null);
             }
            CloseWindow();
        }

        private void BtnNo_OnClick(object sender, RoutedEventArgs e)
        {
            MsgResult = MsgResult.No;
            CloseWindow();
        }

        private void ConfirmDialog_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Y and N act as the two buttons and are marked handled so they go no further; other
            // keys pass through. Passing null event args works because the click handlers never
            // read them.
            switch (e.Key)
            {
                case Key.Y:
                    BtnYes_OnClick(this, null);
                    e.Handled = true;
                    break;
                case Key.N:
                    BtnNo_OnClick(this, null);
                    e.Handled = true;
                    break;
            }
        }

        private void ConfirmDialog_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state is checked first.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Closes first, then opens the comment tool on the desktop window. MsgResult is not set on
        /// this path.
        /// </summary>
        private void BtnCommentStudent_OnClick(object sender, RoutedEventArgs e)
        {
            CloseWindow();
            if (_desktopWindow == null)
            {
                return;
            }
            _desktopWindow.ShowDesktopTool(_desktopWindow.StudentCommentCtrol, true, true);
        }

        /// <summary>
        /// Shared exit for every button. After closing, it clears Owner so the dialog no longer
        /// refers to the desktop window.
        /// </summary>
        private void CloseWindow()
        {
            Close();
            if (Owner != null)
            {
                Owner = null;
            }
        }
    }
}
