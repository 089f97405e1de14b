using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    /// <summary>
    /// Bare control that only exposes ItemsSource for a template to bind to.
    /// </summary>
    class GroupCollectionView : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GroupCollectionView),
                                        new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}
