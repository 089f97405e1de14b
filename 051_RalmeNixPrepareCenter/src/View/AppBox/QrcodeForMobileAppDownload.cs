/*
 * Popup content that shows two QR code images, for Android and iOS, from the URLs given to its
 * constructor. Its close button closes the window hosting it and does nothing when there is none.
 */
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.PrepareCenter.View.AppBox
{
    /// <summary>
    /// QrcodeForMobileAppDownload.xaml 的交互逻辑
    /// </summary>
    public partial class QrcodeForMobileAppDownload : UserControl
    {
        public QrcodeForMobileAppDownload(string qrcodeUriForAndroid,string qrcodeUriForIOS)
        {
            InitializeComponent();

            QrcodeForAndroid.Source = qrcodeUriForAndroid;

            QrcodeForIOS.Source = qrcodeUriForIOS;
        }

        private void BtnCloseOnClick(object sender, RoutedEventArgs e)
        {
            var window = this.GetAncestor<Window>();

            if (window != null)
            {
                window.Close();
            }
        }
    }
}
