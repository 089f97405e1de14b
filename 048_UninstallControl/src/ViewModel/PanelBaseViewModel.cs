/*
 * Base view model that lets each screen ask its host to switch to another panel through an event.
 */
using Core;
using Core.Model;

namespace Uninstall.Control.ViewModel
{
    class PanelBaseViewModel : ModelBase
    {
        public event MyEventHandler.PanelChangedHandler PanelChangeHandler;
        public void PanelChanged(ControlPanel setupPanel)
        {
            // The event is raised without a null check, so a handler must be attached before this
            // is called.
            PanelChangeHandler(new MyEventHandler.PanelChangedArgs { Panel = setupPanel });
        }
    }
}
