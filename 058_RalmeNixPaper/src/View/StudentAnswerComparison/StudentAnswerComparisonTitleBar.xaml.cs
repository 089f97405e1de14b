/*
 * A title bar control declared for outdated-course tasks in the AIPLAYER environment. SetViewModel
 * and Dispose do nothing, and GetEnvironment reports the same environment that the attribute
 * names.
 */
using AddinService.Message;
using AddinService.Model.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Paper.Language;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Paper.ViewModel.StudentAnswerComparison;
namespace RalmeNix.Paper.View.StudentAnswerComparison
{
    /// <summary>
    /// StudentAnswerComparisonTitleBar.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Outdatedcoursetask, UsageEnvironment = ResourceEnvironment.AIPLAYER, ShowType = ResourceShowType.COMPONENT)]
    public partial class StudentAnswerComparisonTitleBar : UserControl
    {
        public StudentAnswerComparisonTitleBar()
        {
            InitializeComponent();
        }

        #region 开放方法

        /// <summary>
        /// The argument is ignored, so calling this method changes nothing about the control's
        /// DataContext.
        /// </summary>
        public void SetViewModel(object viewModel)
        {
        }

        public FrameworkElement GetUIObject()
        {
            return this;
        }

        public ResourceEnvironment GetEnvironment()
        {
            // This value is fixed and matches the UsageEnvironment in the ResourceContract
            // attribute above.
            return ResourceEnvironment.AIPLAYER;
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
