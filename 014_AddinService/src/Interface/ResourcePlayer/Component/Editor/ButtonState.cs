/*
 * View-model state for one editor button: its Visibility and whether it is enabled. Each setter
 * stores the value and then raises a change notification named after the property, so bindings
 * refresh.
 */
using System.Windows;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public class ButtonState : ViewModelBase
    {
        /// <summary>
        /// Stays at the enum default, Visibility.Visible, until it is set.
        /// </summary>
        private Visibility _visibility;
        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                // Raised even when the new value equals the old one.
                RaisePropertyChanged("Visibility");
            }
        }

        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                _isEnable = value;
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// Starts true, so a new button is enabled.
        /// </summary>
        private bool _isEnable = true;
    }
}
