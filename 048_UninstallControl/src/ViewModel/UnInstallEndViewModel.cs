/*
 * View model for the final screen; it adds nothing to the panel-switching base.
 */
using Core;

namespace Uninstall.Control.ViewModel
{
    class UnInstallEndViewModel:PanelBaseViewModel
    {

    }
}
