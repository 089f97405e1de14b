/*
 * Declares the fallback page width and height, 1024 by 640, used when page info lacks dimensions.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// Epub3PrepareLogView.xaml 的交互逻辑
    /// </summary>
    public partial class Epub3PrepareLogView
    {
      public const double pageWidth = 1024;
      public const double pageHeight = 640;
    }
}
