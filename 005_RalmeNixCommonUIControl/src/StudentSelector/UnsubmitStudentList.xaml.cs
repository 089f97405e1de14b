/*
 * A view that implements IResourceClose. Its constructor records the host environment in PorT. Its
 * close button either raises CloseEvent, when running under SUPERPROGRAM, so the host can remove
 * it, or closes the Window that contains it.
 */
using System;
using System.Windows;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.StudentSelector
{
    /// <summary>
    /// UnsubmitStudentList.xaml 的交互逻辑
    /// </summary>
    public partial class UnsubmitStudentList : IResourceClose
    {
        public ResourceEnvironment PorT { get; set; }


        public UnsubmitStudentList()
        {
            InitializeComponent();
            PorT = ContextService.AddInDataCtx.Environment;
        }

        private void BtnOnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Close()
        {
            // This checks the environment at the moment of closing, not the value stored in PorT.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.SUPERPROGRAM)
            {
                if (null != CloseEvent)
                {
                    CloseEvent(this);
                }
            }
            else
            {
                var wnd = Window.GetWindow(this);
                // GetWindow returns null when the view has no Window, and then nothing is closed.
                if (null != wnd) wnd.Close();
            }
        }

        public void Dispose()
        {
            // Removes every CloseEvent subscriber, so a later close under SUPERPROGRAM notifies no
            // one.
            CloseEvent = null;
        }

        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;
        /// <summary>
        /// Leaves e.Cancel unchanged, so this handler never blocks a close.
        /// </summary>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
