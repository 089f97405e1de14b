using System;

namespace Core
{
    /// <summary>
    /// The panel-switch event of the installer's panels: a view model raises PanelChangedHandler
    /// with the panel to show next.
    /// </summary>
    public static class MyEventHandler
    {
        public delegate void PanelChangedHandler(PanelChangedArgs e);

        public class PanelChangedArgs : EventArgs
        {
            public ControlPanel Panel { get; set; }
        }
    }
}
