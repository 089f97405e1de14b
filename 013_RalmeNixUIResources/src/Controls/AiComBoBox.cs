/*
 * Adds a CornerRadius property (default 0) and a default style key of its own type to ComboBox,
 * and generates AiComboBoxItem containers for its items.
 */
using System.Windows;
using System.Windows.Controls;


namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 下拉选项框
    /// </summary>
    public class AiComboBox : ComboBox
    {
        /// <summary>
        /// 边框圆角 
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius",
            typeof(CornerRadius),
            typeof(AiComboBox),
            new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// 边框圆角   
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        static AiComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiComboBox),
                new FrameworkPropertyMetadata(typeof(AiComboBox)));
        }

        /// <summary>
        /// Each data item that is not already an AiComboBoxItem is wrapped in a new one; items that
        /// already are one serve as their own container.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new AiComboBoxItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is AiComboBoxItem;
        }
    }
}
