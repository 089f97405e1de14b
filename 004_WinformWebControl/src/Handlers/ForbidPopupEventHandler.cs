/*
 * Signature for handlers that return true to block the popup's URL entirely.
 */
using WinformWebControl.Args;

namespace WinformWebControl.Handlers
{
    public delegate bool ForbidPopupEventHandler(object sender, ForbidPopupEventArgs e);
}
