/*
 * A TabItem with its own Selected flag, kept apart from IsSelected, whose change handlers can
 * refuse. Setting it to true asks the parent AiTabControl's selected tab and then this tab through
 * SelectChanging; only if neither refuses is the value stored and the change events raised.
 * Setting it to false skips the asking.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    public class AiTabItem : TabItem, INotifyPropertyChanged
    {
        private bool _selected;
        public event SelectChangingHandler SelectChanging;
        public event SelectChangedHandler SelectChanged;

        static AiTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTabItem), new FrameworkPropertyMetadata(typeof(AiTabItem)));
        }

        /// <summary>
        /// Handlers receive canChange as true and set it to false to refuse. setValue is false for
        /// the tab being left and true for the tab being selected.
        /// </summary>
        public delegate void SelectChangingHandler(ref bool canChange, bool setValue);
        public delegate void SelectChangedHandler();
        public bool Selected
        {
            set
            {
                if (_selected == value)
                {
                    return;
                }

                if (value)
                {
                    var tabParent = Parent as AiTabControl;
                    if (tabParent != null)
                    {
                        // Added before either handler is asked, so a refused selection is still
                        // recorded.
                        tabParent.TabVisitedHistory.Add(this);
                    }

                    // Null when there is no AiTabControl parent or its SelectedItem is not an
                    // AiTabItem; in that case the check is skipped.
                    var currentSelected = tabParent != null ? tabParent.SelectedItem as AiTabItem : null;
                    if (currentSelected != null && currentSelected.SelectChanging != null)
                    {
                        var canChange = true;
                        currentSelected.SelectChanging(ref canChange, false);
                        if (!canChange)
                        {
                            return;
                        }
                    }

                    var sc = SelectChanging;
                    if (SelectChanging != null)
                    {
                        var canChange = true;
                        sc(ref canChange, true);
                        if (!canChange)
                        {
                            return;
                        }
                    }
                }

                if (_selected != value)
                {
                    _selected = value;
                    // The notification carries the name IsSelected. SelectChanged then runs with
                    // no arguments.
                    OnPropertyChanged(new PropertyChangedEventArgs("IsSelected"));

                    var sc = SelectChanged;
                    if (sc != null)
                    {
                        sc();
                    }
                }
            }
            get { return _selected; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
