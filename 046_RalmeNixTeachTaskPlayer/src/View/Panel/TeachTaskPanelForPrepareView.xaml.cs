/*
 * Hosts the prepare-mode teach task panel as a user control and bridges it to its view model. The
 * constructor gives the view model a window service built on this control, loads the task, binds
 * the view model as DataContext and subscribes to its CloseEvent. When the view model raises that
 * event, Close re-raises the panel's own CloseEvent with this control as sender and then runs
 * Dispose. ShutDown starts closing from outside through the view model's OnClose, and a single
 * click on the title bar drags the owning window.
 */
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.ViewModel.Panel;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.Panel
{
    public partial class TeachTaskPanelForPrepareView : ITeachTaskPanelView
    {
        private readonly TeachTaskPanelForPrepareViewModel _teachTaskPanelForPrepareViewModel;

        public TeachTaskPanelForPrepareView(TeachTaskInfo teachTaskInfo, string classId, int childTaskIndex = 0)
        {
            this.InitializeComponent();
            _teachTaskPanelForPrepareViewModel = new TeachTaskPanelForPrepareViewModel()
                                                     {
                                                         OwnWindowService = new GetOwnWindowService(this)
                                                     };
            // Load runs before the view model becomes the DataContext, so bindings attach to an
            // already loaded state.
            _teachTaskPanelForPrepareViewModel.Load(teachTaskInfo, classId, childTaskIndex);
            DataContext = _teachTaskPanelForPrepareViewModel;
            _teachTaskPanelForPrepareViewModel.CloseEvent += Close;
        }
        private void TitleBar_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a single click starts a drag; the second press of a double click is ignored
            // here.
            if (e.ClickCount == 1)//当单击时
            {
                var owner = _teachTaskPanelForPrepareViewModel.OwnWindowService.GetOwnWindow();
                // With no owner window found, the click does nothing.
                if (owner != null)
                {
                    owner.DragMove();
                }
            }
        }

        /// <summary>
        /// Handler for the view model's CloseEvent; it always reports true after forwarding the
        /// close and disposing.
        /// </summary>
        private bool Close(object sender)
        {
            if (CloseEvent != null)
            {
                CloseEvent(this);
            }
            Dispose();
            return true;
        }

        public void Dispose()
        {

        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void ShutDown()
        {
            _teachTaskPanelForPrepareViewModel.OnClose(this);
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }

}
