/*
 * Bridges a student-picking panel to its ChoiceStudentViewModel: the close button passes its Tag
 * to CloseCommand and raises CloseEvent when the view model reports the window should close, while
 * each student check box adds or removes its bound TaskResultModel through ChoiceStudentCommand
 * and CancelChoiceCommand.
 */
using System.Windows;
using System.Windows.Controls;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.Ratio;
using RalmeNix.ResourcePush.ViewModel.RatioViewModel;

namespace RalmeNix.ResourcePush.View.ResultRatio
{
    /// <summary>
    /// ChoiceStudentView.xaml 的交互逻辑
    /// </summary>
    public partial class ChoiceStudentView : IResourceClose
    {
        public ChoiceStudentView()
        {
            this.InitializeComponent();
        }

        public void Dispose()
        {
            
        }

        private void BtnOnClick(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ChoiceStudentViewModel;
            var button = sender as Button;
            // If the DataContext is not a ChoiceStudentViewModel or the sender is not a Button,
            // CloseEvent is raised at once without consulting any command.
            if (vm == null || button == null)
            {
                OnCloseEvent();
            }

            if (button.Tag != null && vm != null)
            {
                // The Tag is passed as a string, so the view model tells the buttons apart by that
                // text; IsCloseWindow is read only after the command has run, so it reflects the
                // command's outcome.
                vm.CloseCommand.Execute(button.Tag.ToString());
                if (vm.IsCloseWindow)
                {
                    OnCloseEvent();
                }

            }

        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            
        }

        protected virtual void OnCloseEvent()
        {
            // Copying the event to a local keeps a handler removed between the null check and the
            // call from being invoked on a null reference.
            CloseEventHandler handler = CloseEvent;
            if (handler != null)
                handler(this);
        }

        private void Student_OnChecked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ChoiceStudentViewModel;
            if (vm == null)
            {
                return;
            }
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            // Each check box row has its own TaskResultModel as DataContext; a row bound to any
            // other type is ignored.
            var studentLibraryModel = checkBox.DataContext as TaskResultModel;
            if (studentLibraryModel == null)
            {
                return;
            }
            vm.ChoiceStudentCommand.Execute(studentLibraryModel);
        }

        private void Student_OnUnchecked(object sender, RoutedEventArgs e)
        {
            var vm = this.DataContext as ChoiceStudentViewModel;
            if (vm == null)
            {
                return;
            }
            var checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            var studentLibraryModel = checkBox.DataContext as TaskResultModel;
            if (studentLibraryModel == null)
            {
                return;
            }
            vm.CancelChoiceCommand.Execute(studentLibraryModel);
        }
    }
}
