using System.Windows;
using RalmeNix.ResourceCenter.Language;

namespace RalmeNix.ResourceCenter.View
{
    /// <summary>
    /// 批量上传结束后的提示：成功和失败的文件数，确定则重新上传失败的文件（ShowDialog 为 true）。
    /// </summary>
    public partial class InsertResourceTipWin : Window
    {
        public InsertResourceTipWin(int succeedCount, int errorCount)
        {
            InitializeComponent();
            TxtMessage.Text = string.Format(LanguageFactory.GetStringByKey("ResourceCenter_UploadResultTip"), succeedCount, errorCount);
        }

        private void ReUpload_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
