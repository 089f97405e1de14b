/*
 * A RibbonButtonBase that only overrides its default style key, so it gets its own default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace RibbonControl
{
    public class RibbonButton : RibbonButtonBase
    {
        static RibbonButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonButton), new FrameworkPropertyMetadata(typeof(RibbonButton)));
        }
    }
}
