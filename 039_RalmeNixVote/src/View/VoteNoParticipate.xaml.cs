/*
 * A closable user control whose code only handles closing. PorT records the resource environment
 * at construction. The button clears the DataContext, then raises CloseEvent for the host in the
 * classroom environment or otherwise closes the containing window. Dispose drops all CloseEvent
 * subscribers so the host's handlers are no longer referenced.
 */
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.Vote.Service;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.Vote.View
{
    /// <summary>
    /// VoteNoParticipate.xaml 的交互逻辑
    /// </summary>
    public partial class VoteNoParticipate : UserControl, IResourceClose, IDisposable
    {
        public ResourceEnvironment PorT { set; get; }

        public VoteNoParticipate()
        {
            this.InitializeComponent();
            PorT = ContextService.AddInDataCtx.Environment;
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }
        public void Dispose()
        {
            CloseEvent = null;
        }



        private void BtnOnClick(object sender, RoutedEventArgs e)
        {
            DataContext = null;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Classroom)
            {
                if (CloseEvent != null)
                {
                    CloseEvent(this);
                }

            }
            else
            {
                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    parentWindow.Close();
                }
            }

        }
    }
}
