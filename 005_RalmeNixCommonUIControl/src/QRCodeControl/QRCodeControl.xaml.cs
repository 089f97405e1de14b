/*
 * A window that shows a 150 by 150 QR code image built from the given string, and closes from its
 * ButtonBase_OnClick handler; the parameterless constructor leaves the image empty.
 */
using System.Windows;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;

namespace RalmeNix.CommonUIControl.QRCodeControl
{
    /// <summary>
    /// QRCodeControl.xaml 的交互逻辑
    /// </summary>

    public partial class QRCodeControl : Window
    {
        public QRCodeControl()
        {
            InitializeComponent();
        }

        public QRCodeControl(string strMsg)
        {
            InitializeComponent();
            ImgQRCode.Source = ImageUtils.CreateQRCode(strMsg, 150, 150);
        }
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
