/*
 * Builds the popup, hooks Loaded and Unloaded to the handlers that track parent-window activation,
 * and starts FollowMove as false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RalmeNix.UIResources.Controls
{
    public partial class AirspacePopup : PopupBase
    {
        public bool FollowMove { get; set; }

        public AirspacePopup()
        {
            FollowMove = false;
            this.Loaded += new RoutedEventHandler(OnPopupLoaded);
            this.Unloaded += new RoutedEventHandler(OnPopupUnloaded);
        }
    }
}
