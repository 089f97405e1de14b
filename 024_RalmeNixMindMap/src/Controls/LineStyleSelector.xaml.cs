/*
 * WPF user control that holds a selected LineStyle in the CurrentLineStyle dependency property,
 * which defaults to BrokenLine. A click handler turns the clicked MmRadioButton's Tag text into a
 * LineStyle and assigns it through the property setter, and the setter ignores values outside its
 * integer range check. The constructor gives each instance a fresh GUID string as
 * LineStyleGroupName. Dispose clears the Text and PathData of the five named buttons.
 */
#region using

using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.MindMap.Controls.BaseCtrl;
using RalmeNix.MindMap.Enums;

#endregion

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    ///     线条样式的选择控件
    /// </summary>
    public partial class LineStyleSelector : UserControl, IDisposable
    {
        #region  线条样式

        /// <summary>
        ///     获取/设置控件的线条样式
        /// </summary>
        public LineStyle CurrentLineStyle
        {
            get { return (LineStyle) GetValue(CurrentLineStyleProperty); }
            set
            {
                // Out-of-range values are dropped silently and the previous style stays; XAML and
                // bindings that call SetValue directly do not go through this check.
                if ((int) value >= 0 && (int) value <=Enum.GetNames(typeof (LineStyle)).Length)
                {
                    SetValue(CurrentLineStyleProperty, value);
                }
            }
        }

        public static readonly DependencyProperty CurrentLineStyleProperty =
            DependencyProperty.Register("CurrentLineStyle", typeof (LineStyle), typeof (LineStyleSelector),
                                        new PropertyMetadata(LineStyle.BrokenLine));            

        #endregion

        #region 名称

        /// <summary>
        /// 获取/设置LineStyleGroupName
        /// </summary>
        public string LineStyleGroupName
        {
            get { return (string)GetValue(LineStyleGroupNameProperty); }
            set { SetValue(LineStyleGroupNameProperty, value); }
        }

        public static readonly DependencyProperty LineStyleGroupNameProperty =
            DependencyProperty.Register("LineStyleGroupName", typeof(string), typeof(ColorList), new PropertyMetadata("LineStyleSelector1"));
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public LineStyleSelector()
        {
            InitializeComponent();
            // A new GUID per instance replaces the shared default "LineStyleSelector1", so
            // separate selectors don't end up with the same group name.
            LineStyleGroupName = Guid.NewGuid().ToString();
        }

        #endregion

        private void LineStyleButtonsOnClick(object sender, RoutedEventArgs e)
        {
            // Enum.Parse accepts the Tag as a member name or a numeric string; a null Tag, an
            // unknown name or a sender that is not an MmRadioButton throws instead of changing the
            // style.
            CurrentLineStyle = (LineStyle) Enum.Parse(typeof (LineStyle), ((MmRadioButton)sender).Tag.ToString());
        }

        #region IDispose 成员

        /// <summary>
        ///     清除此控件中各按钮的文本与路径数据
        /// </summary>
        public void Dispose()
        {
            MrFilletPolyline.Text = null;
            MrFilletPolyline.PathData = null;
            MrBrokenLine.Text = null;
            MrBrokenLine.PathData = null;
            MrLine.Text = null;
            MrLine.PathData = null;
            MrDottedLine.Text = null;
            MrDottedLine.PathData = null;
            MrCurve.Text = null;
            MrCurve.PathData = null;
        }

        #endregion

    }
}
