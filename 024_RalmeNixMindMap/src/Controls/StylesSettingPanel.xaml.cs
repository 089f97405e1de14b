/*
 * Panel that holds the LineStyle and FrameStyle child controls; its Dispose passes disposal on to
 * both of them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.MindMap.Controls.BaseCtrl;
using System.Windows.Controls.Primitives;
using RalmeNix.MindMap.Enums;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    ///  样式指示器
    /// </summary>
    public partial class StylesSettingPanel : UserControl, IDisposable
    {
        public StylesSettingPanel()
        {
            this.InitializeComponent();
        }

        #region IDispose 成员

        /// <summary>
        ///     释放线条样式与边框样式子控件的资源
        /// </summary>
        public void Dispose()
        {
            // The two calls run in order, so an exception from LineStyle.Dispose leaves FrameStyle
            // undisposed.
            LineStyle.Dispose();
            FrameStyle.Dispose();
        }
        #endregion
    }
}
