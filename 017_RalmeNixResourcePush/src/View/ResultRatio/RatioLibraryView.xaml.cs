/*
 * Hosts a student list whose view model arrives through SetViewModel and is reloaded through
 * Active. A check box click caps how many students can be chosen by disabling the others. Active
 * and ItemOnClick both depend on SetViewModel having been called first.
 */
using System.Linq;
using AddinService;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Ratio;
using RalmeNix.ResourcePush.ViewModel.RatioViewModel;

namespace RalmeNix.ResourcePush.View.ResultRatio
{
    /// <summary>
    /// RatioLibraryView.xaml 的交互逻辑
    /// </summary>
    public partial class RatioLibraryView : IResourceView, IActive
    {
        /// <summary>
        /// Set only by SetViewModel; stays null if the supplied object is not a
        /// RatioLibraryViewModel.
        /// </summary>
        private RatioLibraryViewModel _vm;
        
        /// <summary>
        /// 构造
        /// </summary>
        public RatioLibraryView()
        {
            this.InitializeComponent();
        }

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            _vm = viewModel as RatioLibraryViewModel;
            this.DataContext = _vm;
        }

        public System.Windows.Controls.UserControl GetUIObject()
        {
            return this;
        }


        private void ItemOnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsChoice is counted as it stands when Click fires; for example, with two students
            // chosen the count is 2, which is above 1, so every unchosen student gets
            // OperateEnabled false, while with one chosen nothing is disabled.
            if ((sender as System.Windows.Controls.CheckBox).IsChecked==true)
            {
                if (_vm.StudentList.Count(o => o.IsChoice) > 1)
                {
                    foreach (var studentCommentModel in _vm.StudentList.Where(o=>!o.IsChoice))
                    {
                        studentCommentModel.OperateEnabled = false;
                    }
                }
                   
            }
            else
            {
                // Unchecking any box re-enables every student, including those disabled by earlier
                // checks.
                foreach (var studentModel in _vm.StudentList)
                {
                    studentModel.OperateEnabled = true;
                }
            }
        }

        public void Active(object reserve)
        {
            if (_vm != null)
            {
                // The reserve argument goes unchanged to the view model, and the call is skipped
                // if no view model was set.
                _vm.Reload(reserve);
            }
        }
    }
}
