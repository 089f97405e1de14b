/*
 * Lists the evaluation items of one evaluation mode as radio buttons and tracks which one is
 * chosen. SceneType picks the mode, and Loaded rebuilds the list from the evaluate service and
 * marks the item matching SelectedEvaluateItemId. A checked button writes its item back to
 * SelectedItem and SelectedEvaluateItemId, so bindings can read the choice.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.UIResources.Controls;
using static RalmeNix.CommonUIControl.ContextService;

namespace RalmeNix.CommonUIControl.RankControls
{
    /// <summary>
    /// Interaction logic for RankControl.xaml
    /// </summary>
    public partial class RankControl : UserControl
    {
        /// <summary>
        /// The default is computed once, when the static field is initialized. It is the service's
        /// PrepareLessonEvaluateMode if set, else the configured value for the prepare-lesson
        /// module, and later changes to either do not reach that default.
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty =
         DependencyProperty.Register("SceneType", typeof(string), typeof(RankControl),
             new PropertyMetadata(BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode??
                 AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings[AddinService.Model.SystemConfig.ModuleKey.P_PrepareLesson]
       .FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.Cnt00001].KeyValue)
         );

        public string SceneType
        {
            get { return (string)GetValue(SceneTypeProperty); }
            set { SetValue(SceneTypeProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof (EvaluateItem), typeof (RankControl),
                                        new PropertyMetadata(null));

        public EvaluateItem SelectedItem
        {
            get { return (EvaluateItem) GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty SelectedEvaluateItemIdProperty =
            DependencyProperty.Register("SelectedEvaluateItemId", typeof (string), typeof (RankControl),
                                        new PropertyMetadata(null));

        public string SelectedEvaluateItemId
        {
            get { return (string) GetValue(SelectedEvaluateItemIdProperty); }
            set { SetValue(SelectedEvaluateItemIdProperty, value); }
        }


        public RankControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IEvaluateService evaluateService = BusinessFactory.GetInstance().GetEvaluateService();
            if (evaluateService.EvaluateItemList == null || evaluateService.EvaluateItemList.evaluateTypeList == null)
            {
                albRank.ItemsSource = null;
                return;
            }
           


            // Modules are matched by exact, case-sensitive string equality of evaluateType with
            // SceneType, and only the first match is shown.
            var tmpModules = evaluateService.EvaluateItemList.evaluateTypeList.Where(o => o.evaluateType == SceneType);
            // Materializing once keeps Any and FirstOrDefault from running the filter twice.
            var evaluateItems = tmpModules as EvaluateModule[] ?? tmpModules.ToArray();
            if (evaluateItems.Any())
            {
                var evaluateModule = evaluateItems.FirstOrDefault();
                if (evaluateModule == null) return;
                foreach (EvaluateItem evaluateItem in evaluateModule.evaluateSectionItemList)
                {
                    // Sets the flag on every item, so earlier selections are cleared. Both ids are
                    // trimmed, so "A1 " matches "A1", and an empty SelectedEvaluateItemId leaves
                    // all items unselected.
                    evaluateItem.EvaluateSelected =
                        !string.IsNullOrEmpty(SelectedEvaluateItemId) &&
                        evaluateItem.itemId.Trim() == SelectedEvaluateItemId.Trim();
                }
                albRank.ItemsSource = evaluateModule.evaluateSectionItemList;
            }
            else
            {
                albRank.ItemsSource = null;
            }
        }

        private void AiRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var aiRb = sender as AiRadioButton;
            // The button's Tag carries its EvaluateItem; buttons without one are ignored.
            if (aiRb == null || aiRb.Tag == null) return;
            var evalItem = aiRb.Tag as EvaluateItem;
            if (evalItem == null) return;
            // Both the item and its id are set, so the id is there for the next Loaded to restore
            // the selection.
            SelectedItem = evalItem;
            SelectedEvaluateItemId = evalItem.itemId;
        }
    }
}
