/*
 * Binds the ribbon's tab strip to RibbonManager.TabDataCollection at run time and handles clicks
 * on tab headers. Before switching, the currently selected tab is asked through OnSelectChanging
 * whether it may be left, and a refusal swallows the click.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.BusinessCommon.Ribbon;
using RibbonControl;

namespace RalmeNix.PrepareCenter.View.Ribbon
{
    /// <summary>
    /// RibbonView.xaml 的交互逻辑
    /// </summary>
    public partial class RibbonView : UserControl
    {
        public bool IsDesignTime
        {
            // Reads the default of the designer's IsInDesignMode property, which is true only when
            // the control is hosted in a XAML designer.
            get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
        }

        public RibbonView()
        {
            InitializeComponent();
        }

        private void ribbonView_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsDesignTime)
            {
                return;
            }
            // Inside the designer the binding is skipped, so RibbonManager is not touched there.
            ribbonTab.ItemsSource = RibbonManager.TabDataCollection;
        }

        /// <summary>
        /// Tab切换点击事件
        /// </summary>
        private void Bd_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border bd = sender as Border;
            // The header Border must carry its TabData in Tag and sit in a Grid whose Tag holds
            // the selected state. Anything else ignores the click.
            if (bd == null || bd.Tag == null || bd.Parent == null)
            {
                return;
            }
            Grid g = bd.Parent as Grid;
            if (g == null)
            {
                return;
            }
            bool isSelected;
            // A Tag that does not parse leaves isSelected false, so the click is treated as a tab that
            // is not yet selected.
            bool.TryParse(g.Tag.ToString(), out isSelected);
            if (isSelected)
            {
                return;
            }

            TabData td = bd.Tag as TabData;
            if (td == null)
            {
                return;
            }

            // The current tab can veto the switch by setting result to false. Marking the event
            // handled then stops the click from selecting the new tab.
            TabData seltd = RibbonManager.GetSelectedTab();
            if (seltd != null)
            {
                bool result = true;
                seltd.OnSelectChanging(ref result, false);

                if (!result)
                {
                    e.Handled = true;
                    return;
                }

                // The new tab is flagged as selected here only when some tab was selected before.
                // With none selected, only IsClick is set, at the end of the method.
                td.IsClick = true;
                td.IsSelected = true;
            }
            td.IsClick = true;
        }

        #region IDispose
        public void Dispose()
        {

        }
        #endregion
    }
}
