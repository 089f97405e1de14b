/*
 * Backs a loading screen with progress totals and a tip text that raise change notifications for
 * binding. It also exposes a cancel command, created on first use, that invokes the Close callback
 * with this view model as sender. Dispose drops that callback, so a cancel after disposal reaches
 * no listener.
 */
using System;
using System.Windows.Input;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Load;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using CloseEventHandler = AddinService.EventHandler.Resource.CloseEventHandler;

namespace RalmeNix.ResourcePlayer.ViewModel.Load
{
    public class ResourceLoadViewModel : ViewModelBase, IResourceLoadViewModel
    {
        public ICommand CancelCommand
        {
            get
            {
                // Created on first read and cached in _cancelCommand, so every binding gets the
                // same command instance.
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelCommand_Execute));
            }
        }
        private ICommand _cancelCommand;

        public AddinService.EventHandler.Resource.CloseEventHandler Close
        {
            get;set;
        }

        public uint TotalProcess
        {
            get { return _totalProcess; }
            set
            {
                _totalProcess = value;
                this.RaisePropertyChanged("TotalProcess");
            }
        }
        public int LoadingProcess
        {
            get { return _loadingProcess; }
            set
            {
                _loadingProcess = value;
                this.RaisePropertyChanged("LoadingProcess");
            }
        }

        public string Normaltips
        {
            get { return _normaltips; }
            set
            {
                _normaltips = value;
                this.RaisePropertyChanged("Normaltips");
            }
        }

       

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the callback after base disposal means a cancel command still bound to the
            // view does nothing, because CancelCommand_Execute checks Close for null.
            Close = null;
        }

        private void CancelCommand_Execute()
        {
            if (Close != null)
            {
                Close(this);
            }
        }

        private uint _totalProcess;
        private int _loadingProcess;
        private string _normaltips;
    }
}
