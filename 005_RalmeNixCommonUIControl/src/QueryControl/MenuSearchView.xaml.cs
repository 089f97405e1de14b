/*
 * Lets a radio button in the menu search view be unchecked by clicking it again. The preview
 * mouse-down handler records the button's checked state before the click changes it, and the click
 * handler clears the button when that recorded state was checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.QueryControl
{
    public partial class MenuSearchView : UserControl
    {
        private bool? prStu;
        public MenuSearchView()
        {
            InitializeComponent();
        }
         private void RadoSubject_OnClick(object sender, RoutedEventArgs e)
        {
            var rd = sender as RadioButton;
            if (rd == null || rd.DataContext == null)
                return;
            if (prStu == true)
            {
                rd.IsChecked = false;
            }
        }

        private void RadoSubject_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var rd = sender as RadioButton;
            if (rd == null || rd.DataContext == null)
                return;
            prStu = rd.IsChecked;
        }
    }
}
