/*
 * Wraps a RankControl with a confirm button for topic evaluation. On Loaded it points the
 * RankControl at the topic evaluation mode, and clicking the button passes the RankControl's
 * SelectedItem to OnSelectedScore subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum;
using RalmeNix.UIResources.Controls;
using static RalmeNix.CommonUIControl.ContextService;

namespace RalmeNix.CommonUIControl.RankControls
{
    /// <summary>
    /// Interaction logic for RankOperateContrl.xaml
    /// </summary>
    public partial class RankOperateContrl : UserControl
    {
         #region 事件

        public delegate void OnSelectedScoreHandler(object sender, JsonModel.PrepareLesson.EvaluateItem args);

        public event OnSelectedScoreHandler OnSelectedScore;

        #endregion


        public RankOperateContrl()
        {
            InitializeComponent();
            this.Loaded += RankOperateContrl_Loaded;
        }

        void RankOperateContrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces RankControl's default SceneType with the service's TopicEvaluateMode, or
            // with the configured value for the topic module when that is null.
            rankCtrl.SceneType = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                                 AddInDataCtx.SystemConfig.PreparationConfig
                                     .ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.A_Topic]
                                     .FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.Topic00001].KeyValue;

            if (AddInDataCtx.Environment.Equals(AddinService.Enum.ResourcePlayer.ResourceEnvironment.Pad))
            {
                // In the Pad environment the button gets a fixed height and takes the
                // T_ButtonHighlight style, or a null style if that resource is not found.
                BtnSure.Style = TryFindResource("T_ButtonHighlight") as Style;
                BtnSure.Height = 34;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // With no item chosen yet, subscribers receive null.
            var score = rankCtrl.SelectedItem;
            if (OnSelectedScore != null) OnSelectedScore(this, score);
        }
    }
}
