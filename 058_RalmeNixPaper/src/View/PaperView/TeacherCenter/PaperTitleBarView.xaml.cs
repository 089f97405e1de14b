/*
 * Provides the teacher-side title bar for a paper resource and forwards its two publish buttons to
 * PushHomeWorkOrExcise on the shared PaperDetailViewModel. Both buttons use the Excise kind and
 * differ only in the flag they pass. SetViewModel must run before either button has any effect,
 * and for a Kid-level model it calls HideButtons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourcePlayer.Component.Bottom;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.Paper.ViewModel.PaperViewModel.TeacherCenter;

namespace RalmeNix.Paper.View.PaperView.TeacherCenter
{
    /// <summary>
    /// PaperTitleBarView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.Ainori, UsageEnvironment = ResourceEnvironment.TeacherPc, ShowType = ResourceShowType.Other)]
    public partial class PaperTitleBarView : IResourceTitleBarView
    {
        /// <summary>
        /// Stays null until SetViewModel receives a PaperDetailViewModel. While it is null, both
        /// button handlers do nothing.
        /// </summary>
        private PaperDetailViewModel PaperDetailVm;

        public PaperTitleBarView()
        {
            InitializeComponent();
            Loaded += PaperTitleBarView_Loaded;
        }

        private void PaperTitleBarView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void HideButtons()
        {
        }

        public void SetViewModel(object viewModel)
        {
            // Any other object is ignored, and the previously stored model is kept.
            if (viewModel is PaperDetailViewModel)
            {
                PaperDetailVm = viewModel as PaperDetailViewModel;
                if (PaperDetailVm.Level == ResourceLevel.Kid)
                    HideButtons();//低段试卷不能再发试卷
            }
        }

        public FrameworkElement GetUIObject()
        {
            return this;
        }

        public ResourceEnvironment GetEnvironment()
        {
            // Always reports TeacherPc, matching the ResourceContract on the class.
            return ResourceEnvironment.TeacherPc;
        }

        public void Dispose()
        {
        }

        private void ButtonPublishExercise_OnClick(object sender, RoutedEventArgs e)
        {
            if (PaperDetailVm != null)
            {
                // Passes true as the second argument. The other publish button passes false with
                // the same Excise kind.
                PaperDetailVm.PushHomeWorkOrExcise(HomeWorkOrExciseEnum.Excise, true);
            }
        }

        //做题并提交
        private void ButtonPublishExerciseAll_OnClick(object sender, RoutedEventArgs e)
        {
            if (PaperDetailVm != null)
            {
                PaperDetailVm.PushHomeWorkOrExcise(HomeWorkOrExciseEnum.Excise, false);
            }
        }
    }
}
