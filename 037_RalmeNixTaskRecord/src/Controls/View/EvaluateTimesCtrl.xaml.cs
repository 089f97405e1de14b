/*
 * Holds the evaluation scene type in the SceneType dependency property. Its default is computed
 * once, when the type is first initialised, from the evaluate service's TopicEvaluateMode or, when
 * that is null, the evaluate function's KeyValue in the topic module settings. Each Loaded then
 * resets SceneType from the service and falls back to that stored default.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Enums;
using AddinService.Model.SystemConfig;

namespace RalmeNix.TaskRecord.Controls.View
{
    /// <summary>
    /// EvaluateTimesCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class EvaluateTimesCtrl : UserControl
    {
        #region 依赖属性

        /// <summary>
        ///     Identifies the SceneType dependency property.
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty =
            DependencyProperty.Register("SceneType", typeof(string), typeof(EvaluateTimesCtrl),
                new PropertyMetadata(BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                                     ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[ModuleKey.A_Topic]
                                     .FunctionSettings[FunctionKey.EvaluateFunction].KeyValue));

        /// <summary>
        ///     评价场景类型
        /// </summary>
        public string SceneType
        {
            get { return (string)this.GetValue(SceneTypeProperty); }
            set { this.SetValue(SceneTypeProperty, value); }
        }

        #endregion
        public EvaluateTimesCtrl()
        {
            InitializeComponent();
            Loaded += EvaluateTimesCtrl_Loaded;
        }

        /// <summary>
        /// The default is a snapshot taken at registration, so a later change to the module setting
        /// never reaches this fallback.
        /// </summary>
        private void EvaluateTimesCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Reloaded on each Loaded; a null mode from the service falls back to the registered
            // default.
            SceneType = BusinessFactory.GetInstance().GetEvaluateService().TopicEvaluateMode ??
                        (string)SceneTypeProperty.DefaultMetadata.DefaultValue; // 获取评价模式
        }
    }
}
