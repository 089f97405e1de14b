/*
 * Builds the tab header container for RibbonTab, adding a contextual group header, a can-setting
 * flag, a number badge and a hide button. The number badge, made of the template's Border and
 * Image, is shown only when ShowNumber parses to a positive integer and OnSetting is false. Its
 * visibility is recomputed whenever either property changes and again when the template is
 * applied. RibbonTab sets OnSetting on every item when the mode changes. The hide button hides the
 * tab item.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace RibbonControl
{
    [TemplatePart(Name=VisibilityButtonName, Type=typeof(Button))]
    [TemplatePart(Name = ShowNumberBorderName, Type = typeof(Border))]
    [TemplatePart(Name = ShowNumberImageName, Type = typeof(Image))]
    public class RibbonTabItem : TabItem
    {
        private const string VisibilityButtonName = "btnVisibility";
        private const string ShowNumberBorderName = "bdShowNumber";
        private const string ShowNumberImageName = "imgShowNumBG";
        private Button _visibilityButton;
        private Border _bdShowNumber;
        private Image _imgShowNumBG;

        #region 依赖属性
        public static readonly DependencyProperty ContextualTabGroupHeaderProperty = DependencyProperty.Register("ContextualTabGroupHeader", typeof(string), typeof(RibbonTabItem), new PropertyMetadata(""));
        public string ContextualTabGroupHeader
        {
            get { return (string)GetValue(ContextualTabGroupHeaderProperty); }
            set { SetValue(ContextualTabGroupHeaderProperty, value); }
        }

        public static readonly DependencyProperty ShowNumberProperty = DependencyProperty.Register("ShowNumber", typeof(string), typeof(RibbonTabItem), new PropertyMetadata("", new PropertyChangedCallback(OnSettingAndShowNumberChanged)));
        public string ShowNumber
        {
            get { return (string)GetValue(ShowNumberProperty); }
            set { SetValue(ShowNumberProperty, value); }
        }

        public static readonly DependencyProperty CanSettingProperty = DependencyProperty.Register("CanSetting", typeof(bool), typeof(RibbonTabItem), new PropertyMetadata(false));
        public bool CanSetting
        {
            get { return (bool)GetValue(CanSettingProperty); }
            set { SetValue(CanSettingProperty, value); }
        }

        /// <summary>
        /// Public because RibbonTab.TabOnSetting writes it on each item. It shares the change
        /// callback with ShowNumber, so either change re-evaluates the badge.
        /// </summary>
        public static readonly DependencyProperty OnSettingProperty = DependencyProperty.Register("OnSetting", typeof(bool), typeof(RibbonTabItem), new PropertyMetadata(false, new PropertyChangedCallback(OnSettingAndShowNumberChanged)));
        public bool OnSetting
        {
            get { return (bool)GetValue(OnSettingProperty); }
            set { SetValue(OnSettingProperty, value); }
        }

        private static void OnSettingAndShowNumberChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            RibbonTabItem rti = obj as RibbonTabItem;
            if (rti == null)
            {
                return;
            }
            // Before the template is applied the parts are null and the callback does nothing; the
            // badge is refreshed when the template is applied.
            if (rti._bdShowNumber == null || rti._imgShowNumBG == null)
                return;
            int shownNumber = 0;
            // Text that does not parse, such as "" or "abc", leaves shownNumber at 0 and hides the badge;
            // "3" shows it unless in the mode.
            int.TryParse(rti.ShowNumber, out shownNumber);
            // In the mode the badge is hidden even with a positive count, so "5" with OnSetting
            // true hides it and "5" with OnSetting false shows it.
            if (shownNumber > 0 && rti.OnSetting)
            {
                // Hidden rather than Collapsed, so the badge keeps its layout space and the header
                // size does not change when it appears or goes away.
                rti._bdShowNumber.Visibility = System.Windows.Visibility.Hidden;
                rti._imgShowNumBG.Visibility = System.Windows.Visibility.Hidden;
            }
            else if (shownNumber > 0 && !rti.OnSetting)
            {
                rti._bdShowNumber.Visibility = System.Windows.Visibility.Visible;
                rti._imgShowNumBG.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                rti._bdShowNumber.Visibility = System.Windows.Visibility.Hidden;
                rti._imgShowNumBG.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        #endregion

        static RibbonTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTabItem), new FrameworkPropertyMetadata(typeof(RibbonTabItem)));
        }

        public override void OnApplyTemplate()
        {
            _visibilityButton = GetTemplateChild<Button>(VisibilityButtonName);
            _bdShowNumber = GetTemplateChild<Border>(ShowNumberBorderName);
            _imgShowNumBG = GetTemplateChild<Image>(ShowNumberImageName);
            // The callback ignores its event argument, so an empty one is passed just to sync the
            // badge with the current ShowNumber and OnSetting values.
            OnSettingAndShowNumberChanged(this, new DependencyPropertyChangedEventArgs());
            if (_visibilityButton != null)
            {
                // The handler is attached to whatever button the lookup returned. A second
                // template application attaches it to the new button.
                _visibilityButton.Click += new RoutedEventHandler(_visibilityButton_Click);
            }
        }

        void _visibilityButton_Click(object sender, RoutedEventArgs e)
        {
            // Only this tab item is hidden, not removed from the RibbonTab items. Hidden keeps its
            // slot in the tab strip.
            this.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// When the template has no part of that name or type, a new unattached T is returned
        /// instead of null. Callers therefore always get an object, and changes to it have no
        /// visible effect.
        /// </summary>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement, new()
        {
            var result = GetTemplateChild(childName) as T;
            if (result == null)
            {
                result = new T();
            }
            return result;
        }
    }
}
