/*
 * Embeds an outside window inside this WinForms control and sizes it to fill the control, scaled
 * by the screen DPI factor. RefreshSize first reparents the window, then moves it so its border
 * and caption fall outside the visible client area.
 */
using MelroRex.LaunchUtils;
using DllImportUtils = MelroRex.LaunchUtils.DllImportUtils;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RalmeNix.GeoPanel.Controls
{
    public class GeoPanelHost : UserControl
    {
        private System.ComponentModel.IContainer components;

        public GeoPanelHost()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The extra h is added after scaling and is not scaled itself. Example at 144 DPI (factor
        /// 1.5): a 400x300 control with h = 20 gives width 600 and height 470.
        /// </summary>
        public void RefreshSize(IntPtr _hwnd, int h)   //修改大小
        {
            DispatcherUtils.Invoke(new Action(() =>
            {
                DllImportUtils.User32ImportUtils.SetParent(_hwnd, Handle);
            }));
            var width = (int)(Width * SysDpiSize);
            var height = (int)(Height * SysDpiSize) + h;


            // Negative x and y offsets push the frame and title bar out of view. The width adds
            // the border on both sides, the height adds it once.
            DispatcherUtils.Invoke(new Action(() =>
            {
                // 让插件自动重算高度  会有边框和标题栏需要消除    需要计算高DP还是长度总是不准
                DllImportUtils.User32ImportUtils.SetWindowPos(_hwnd, new IntPtr(0), 0 - SystemInformation.FrameBorderSize.Width, 0 - (SystemInformation.CaptionHeight + SystemInformation.FrameBorderSize.Height), width + SystemInformation.FrameBorderSize.Width * 2, height + SystemInformation.FrameBorderSize.Height, 0x40);
            }));

        }      

        
        /// <summary>
        /// 获取系统DPI.
        /// </summary>
        private double SysDpiSize
        {
            get
            {
                int dpi;
                // Any failure reading the screen DPI falls back to 1, meaning no scaling; 96 DPI
                // also yields 1.0.
                try
                {
                    using (var g = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        dpi = (int)g.DpiX;
                    }
                }
                catch (Exception)
                {
                    return 1;
                }
                return dpi / 96.0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
