/*
 * Lets the user pick a rank or score item and hands it to a caller-supplied callback. On load, the
 * rank control's scene type is chosen from the evaluation settings, and the confirm button gets a
 * highlighted style in preview mode. Clicking the button passes rankCtrl's current selection to
 * SelScoreAction.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.TaskRecord.Service;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.TaskRecord.Controls.View
{

    public partial class RankOperateContrl : UserControl
    {
        public Action CloseAction;
        public Action<object> SelScoreAction;
        public RankOperateContrl()
        {
            this.InitializeComponent();
            this.Loaded += RankOperateContrl_Loaded;
        }
        void RankOperateContrl_Loaded(object sender, RoutedEventArgs e)
        {
            // The evaluate service's mode wins when it is non-null. Otherwise the scene type falls
            // back to the topic module's evaluation setting.
            rankCtrl.SceneType = BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ?? TaskRecord.Service.ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.A_Topic]
                .FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.技能].KeyValue;
            // In the preview environment only, the confirm button takes the highlight style and a
            // fixed height of 34; other environments keep the XAML defaults.
            if (TaskRecord.Service.ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Preview)
            {
                BtnSure.Style = TryFindResource("T_ButtonHighlight") as Style;
                BtnSure.Height = 34;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var item = rankCtrl.SelectedItem;
            // SelScoreAction must be assigned before the button is clicked. The selected item is
            // passed as is, even when nothing is selected.
            SelScoreAction(item);
        }

    }
}
