/*
 * Shows the exam ratio library and tells its host to close it through CloseEvent. On load it has
 * an ExamRatioLibraryViewModel in DataContext load its data and subscribes to the
 * paper-ratio-view-closed message; the button click and a matching message both close through
 * OnCloseEvent.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Message;
using AddinService.Model.Ratio;
using RalmeNix.Core;
using RalmeNix.TaskRecord.ViewModel.Examination;

namespace RalmeNix.TaskRecord.View.Examination
{
    /// <summary>
    /// ExamRatioLibraryView.xaml 的交互逻辑
    /// </summary>
    public partial class ExamRatioLibraryView : UserControl, IResourceClose, IDisposable
    {
        public ExamRatioLibraryView()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
            
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            OnCloseEvent();
        }

        protected virtual void OnCloseEvent()
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            var handler = CloseEvent;
            if (handler != null) handler(this);
        }

        private void ExamRatioLibraryView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var examRatioLibraryViewModel = DataContext as ExamRatioLibraryViewModel;
            if (examRatioLibraryViewModel != null)
            {
                examRatioLibraryViewModel.Load();
            }
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                .Register<ChangeQuestionParam>(PaperMsg.MSG_PAPERRATIOVIEWCLOSED, OnPaperRatioViewClosed,this);
        }

        private void OnPaperRatioViewClosed(ChangeQuestionParam obj)
        {
            var examRatioLibraryViewModel = DataContext as ExamRatioLibraryViewModel;
            // A message whose parameter fails the view model's CheckParam is ignored, so only the
            // matching view closes; without that view model nothing happens.
            if (examRatioLibraryViewModel != null&&examRatioLibraryViewModel.CheckParam(obj))
            {
                OnCloseEvent();
            }
        }
    }
}
