/*
 * Keeps a lazily created window in a static field. Closing only hides it, so GetInstance can hand
 * the same window back and show it again. CloseInstance really closes the window and clears the
 * field, so the next GetInstance builds a new one.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// LicenseWarnWin.xaml 的交互逻辑
    /// </summary>
    public partial class LicenseWarnWin
    {
        #region 单例
        private static LicenseWarnWin _instance;
        /// <summary>
        /// 获取许可提示界面单例
        /// </summary>
        /// <returns></returns>
        public static LicenseWarnWin GetInstance()
        {
            return _instance ?? (_instance = new LicenseWarnWin());
        }
        #endregion

        #region 构造函数
        public LicenseWarnWin()
        {
            InitializeComponent();
        }

        #endregion

        #region 界面事件
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The window is hidden instead of closed, so the cached instance stays usable.
            Visibility = Visibility.Hidden;//隐藏窗体
        }
        #endregion

        #region 内部方法
        internal void CloseInstance()
        {
            // This closes the static instance, not necessarily this object, and then clears the
            // field.
            _instance.Close();
            _instance = null;
        }
        #endregion
    }
}
