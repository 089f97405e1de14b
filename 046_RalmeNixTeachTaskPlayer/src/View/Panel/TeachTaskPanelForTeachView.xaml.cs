/*
 * Hosts the teach-mode task panel as a user control, built the same way as the prepare panel but
 * with a layer key handed to its view model. The constructor sets the view model up, loads the
 * task, binds it as DataContext and listens for its CloseEvent. ShutDown closes through the view
 * model, and Close forwards the close to this panel's subscribers before disposing.
 */
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachTaskPlayer.ViewModel.Panel;
using AddinService.EventHandler.Resource;
using AddinService.Interface.TeachTask;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.View.Panel
{
    public partial class TeachTaskPanelForTeachView : ITeachTaskPanelView
    {
        private readonly TeachTaskPanelForTeachViewModel _teachTaskPanelForPrepareViewModel;

        public TeachTaskPanelForTeachView(TeachTaskInfo teachTaskInfo, string classId, int childIndex, string layerKey)
        {
            this.InitializeComponent();
            // LayerKey and the window service are set in the initializer, so both are present
            // before Load runs.
            _teachTaskPanelForPrepareViewModel = new TeachTaskPanelForTeachViewModel
            {
                LayerKey = layerKey,
                OwnWindowService = new GetOwnWindowService(this)
            };
            _teachTaskPanelForPrepareViewModel.Load(teachTaskInfo, classId, childIndex);
            DataContext = _teachTaskPanelForPrepareViewModel;
            _teachTaskPanelForPrepareViewModel.CloseEvent += Close;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void ShutDown()
        {
            _teachTaskPanelForPrepareViewModel.OnClose(this);
        }

        public void Dispose()
        {

        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Re-raises the close with this control as sender, calls the empty Dispose and always
        /// returns true.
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
    }
}
