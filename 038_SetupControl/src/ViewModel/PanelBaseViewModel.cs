/*
 * Base for the setup panels. PanelChanged raises PanelChangeHandler with the target panel, and
 * with no subscriber it throws.
 */
using Core;
using Core.Model;
using static Core.MyEventHandler;

namespace Setup.Control.ViewModel
{
    public class PanelBaseViewModel : ModelBase
    {
        public event PanelChangedHandler PanelChangeHandler;

        public void PanelChanged(ControlPanel setupPanel)
        {
            PanelChangeHandler(new PanelChangedArgs { Panel = setupPanel });
        }
    }
}
