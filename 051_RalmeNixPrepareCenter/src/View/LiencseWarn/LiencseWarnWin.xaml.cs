/*
 * Keeps one shared warning window. The private constructor makes callers use GetInstance, which
 * creates the window on first call and returns that same window afterwards.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.PrepareCenter.View.LiencseWarn
{
    using System.Windows;

    /// <summary>
    /// LiencseWarnWin.xaml 的交互逻辑
    /// </summary>
    public partial class LiencseWarnWin : Window
    {
        private LiencseWarnWin()
        {
            InitializeComponent();
        }

        public static LiencseWarnWin GetInstance()
        {
            
            if (_instance==null)
            {
                _instance=new LiencseWarnWin();
            }
            return _instance;
        }

        static LiencseWarnWin _instance;
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The close button hides the window instead of closing it, which keeps the cached
            // instance usable. A closed WPF window cannot be shown again.
            this.Visibility=Visibility.Hidden;
        }
    }
}
