/*
 * Base classes for a view model, a user control and a window that register themselves with
 * SystemProcessControl and LauchProcessControl and later remove themselves. They differ only in
 * timing. The view model registers at construction and leaves at finalization, the control on each
 * Loaded and Unloaded, and the window at construction and on close.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.BusinessCommon.PropcessControl.ClassBase
{
    public class PartBase : ViewModelBase
    {
        public PartBase()
        {
            SystemProcessControl.AddPart(this);
            LauchProcessControl.AddPart(this);
        }

        /// <summary>
        /// Removal runs only when the garbage collector finalizes the object, so registration lasts
        /// until then.
        /// </summary>
        ~PartBase()
        {
            SystemProcessControl.RemovePart(this);
            LauchProcessControl.RemovePart(this);
        }
    }

    public class UserControlPartBase : UserControl
    {
        public UserControlPartBase()
        {
            Loaded += UserControlPartBase_Loaded;
            Unloaded += UserControlPartBase_Unloaded;
        }

        /// <summary>
        /// Loaded and Unloaded can fire repeatedly, so the control may be added and removed several
        /// times.
        /// </summary>
        void UserControlPartBase_Loaded(object sender, RoutedEventArgs e)
        {
            SystemProcessControl.AddPart(this);
            LauchProcessControl.AddPart(this);
        }

        void UserControlPartBase_Unloaded(object sender, RoutedEventArgs e)
        {
            SystemProcessControl.RemovePart(this);
            LauchProcessControl.RemovePart(this);
        }
    }

    public class WindowPartBase : Window
    {
        public WindowPartBase()
        {
            SystemProcessControl.AddPart(this);
            LauchProcessControl.AddPart(this);
        }

        protected override void OnClosed(System.EventArgs e)
        {
            SystemProcessControl.RemovePart(this);
            LauchProcessControl.RemovePart(this);
            
            base.OnClosed(e);
        }
    }
}
