using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.MindMap.Controls.BaseCtrl;
using RalmeNix.MindMap.Enums;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    /// 边框样式的选择控件: the frame-style counterpart of LineStyleSelector in StylesSettingPanel.
    /// </summary>
    public partial class FrameStyleSelector : UserControl, IDisposable
    {
        public FrameStyle CurrentFrameStyle
        {
            get { return (FrameStyle)GetValue(CurrentFrameStyleProperty); }
            set { SetValue(CurrentFrameStyleProperty, value); }
        }

        public static readonly DependencyProperty CurrentFrameStyleProperty =
            DependencyProperty.Register("CurrentFrameStyle", typeof(FrameStyle), typeof(FrameStyleSelector),
                                        new PropertyMetadata(FrameStyle.RoundedRect));

        public FrameStyleSelector()
        {
            InitializeComponent();
        }

        private void FrameStyleButtonsOnClick(object sender, RoutedEventArgs e)
        {
            CurrentFrameStyle = (FrameStyle)Enum.Parse(typeof(FrameStyle), ((MmRadioButton)sender).Tag.ToString());
        }

        /// <summary>清除各按钮的文本与路径数据</summary>
        public void Dispose()
        {
            MrRoundedRect.Text = null;
            MrRoundedRect.PathData = null;
            MrRect.Text = null;
            MrRect.PathData = null;
            MrDottedRect.Text = null;
            MrDottedRect.PathData = null;
        }
    }
}
