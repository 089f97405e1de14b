/*
 * Builds a fixed-size two-column grid holding a confirm button and a cancel button, and re-raises
 * their clicks as the OnBtnOK and OnBtnCancel events. The constructor runs Init, which sets the
 * size, adds the columns and wires each button's Click to a private handler that passes the
 * original sender and arguments on to subscribers.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// 截图工具栏
    /// </summary>
    public class ScreenshotToolBar : Grid
    {
        public ScreenshotToolBar()
        {
            Init();
        }
        /// <summary>
        /// 初始化截图工具栏
        /// </summary>
        internal void Init()
        {
            // The two buttons are 30 wide each, so together they need 60; Width 110 and MinWidth
            // 76 both exceed that.
            Height = 30;
            MinWidth = 76;
            Width = 110;
            
            // With default star sizing, both columns share the width equally, so at Width 110 each
            // button sits in a 55-wide half.
            var column1 = new ColumnDefinition();
            ColumnDefinitions.Add(column1);
            var column2 = new ColumnDefinition();
            ColumnDefinitions.Add(column2);

            var sbCancel = new AiButton
            {
                PathData = TryFindResource("iconCancel") as System.Windows.Media.Geometry,
                Name = "btnCancel",
                Width = 30,
                Height = 30,
                FontSize = 14,
                Style = TryFindResource("NormalBtnPath") as Style
            };
            sbCancel.Click += new RoutedEventHandler(btnCancel_Click);
            // Cancel goes in the right column, while OK is placed in column 0 on the left.
            SetColumn(sbCancel, 1);
            Children.Add(sbCancel);

            var btnOk = new AiButton
            {
                PathData = TryFindResource("iconOk") as System.Windows.Media.Geometry,
                Name = "btnOk",
                Width = 30,
                Height = 30,
                FontSize = 14,
                Style = TryFindResource("NormalBtnPath") as Style
            };
            btnOk.Click += new RoutedEventHandler(btnOk_Click);
            SetColumn(btnOk, 0);
            Children.Add(btnOk);
        }

        /// <summary>
        /// 取消截图
        /// </summary>
        public event RoutedEventHandler OnBtnCancel;

        private void btnCancel_Click(object sender,RoutedEventArgs e )
        {
            // The null check skips forwarding when nothing is subscribed, avoiding a
            // NullReferenceException.
            if (OnBtnCancel != null)
            {
                OnBtnCancel(sender,e);
            }
        }

        /// <summary>
        /// 完成截图
        /// </summary>
        public event RoutedEventHandler OnBtnOK;
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (OnBtnOK != null)
            {
                OnBtnOK(sender, e);
            }
        }
    }
}
