/*
 * Lists the evaluation items for one scene type and lets the user pick one of them. On load it
 * reads the evaluate service's item list and keeps the first module whose evaluateType equals
 * SceneType. It marks the item whose trimmed itemId matches SelectedEvaluateItemId as selected,
 * then binds that module's items to albRank. Checking a radio button whose Tag is an EvaluateItem
 * writes that item back to SelectedItem and SelectedEvaluateItemId. A caller therefore presets
 * SelectedEvaluateItemId before the control loads to get a preselected item, and reads the user's
 * choice from those two properties afterwards.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.TaskRecord.Service;
using RalmeNix.UIResources.Controls;
using System.Linq;
using System.Windows;

namespace RalmeNix.TaskRecord.Controls.View
{
    #region Class Member Declarations

    /// <summary>
    /// RankControl.xaml 的交互逻辑
    /// </summary>
    public partial class RankControl 
    {
        /// <summary>
        /// The default is computed once, when the type is first initialized. It is the
        /// prepare-lesson evaluate mode when that is non-null, otherwise the ModeController key
        /// value of the prepare-lesson module settings. A mode change made later does not alter
        /// this default.
        /// </summary>
        public static readonly DependencyProperty SceneTypeProperty =
            DependencyProperty.Register("SceneType", typeof(string), typeof(RankControl),
                                        new PropertyMetadata(BusinessFactory.GetInstance().GetEvaluateService().PrepareLessonEvaluateMode ??
                                                                         ContextService.AddInDataCtx.SystemConfig
                                                                             .PreparationConfig.ModuleSettings[
                                                                                 ModuleKey.P_PrepareLesson].FunctionSettings[
                                                                                     FunctionKey.ModeController].KeyValue));

        public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register("SelectedItem", typeof(EvaluateItem), typeof(RankControl),
                                    new PropertyMetadata(null));

        /// <summary>
        /// Matched against each item's itemId on load after both are trimmed. A null or empty value
        /// selects nothing.
        /// </summary>
        public static readonly DependencyProperty SelectedEvaluateItemIdProperty =
        DependencyProperty.Register("SelectedEvaluateItemId", typeof(string), typeof(RankControl),
                                    new PropertyMetadata(null));
        #endregion //Class Member Declarations

        public string SceneType
        {
            get { return (string)GetValue(SceneTypeProperty); }
            set { SetValue(SceneTypeProperty, value); }
        }

        public EvaluateItem SelectedItem
        {
            get { return (EvaluateItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public string SelectedEvaluateItemId
        {
            get { return (string)GetValue(SelectedEvaluateItemIdProperty); }
            set { SetValue(SelectedEvaluateItemIdProperty, value); }
        }

        public RankControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IEvaluateService evaluateService = BusinessFactory.GetInstance().GetEvaluateService();
            // If either level is missing, the list is emptied instead of showing items from an
            // earlier load.
            if (evaluateService.EvaluateItemList == null || evaluateService.EvaluateItemList.evaluateTypeList == null)
            {
                albRank.ItemsSource = null;
                return;
            }
            var query = from o in evaluateService.EvaluateItemList.evaluateTypeList
                        where o.evaluateType == SceneType
                        select o;
            // The query is materialized once, so Any and FirstOrDefault do not run the filter
            // twice.
            EvaluateModule[] items = query as EvaluateModule[] ?? query.ToArray();
            if (items.Any())
            {
                // Only the first matching module is shown. Further modules with the same
                // evaluateType are ignored.
                EvaluateModule module = items.FirstOrDefault();
                if (module == null) { return; }
                foreach (var evaluateItem in module.evaluateSectionItemList)
                {
                    // Every item's flag is rewritten, which clears selections left from an earlier
                    // load. For example, an id of " 7 " still selects itemId "7" because both
                    // sides are trimmed.
                    evaluateItem.EvaluateSelected = !string.IsNullOrEmpty(SelectedEvaluateItemId) && evaluateItem.itemId.Trim() == SelectedEvaluateItemId.Trim();
                }
                albRank.ItemsSource = module.evaluateSectionItemList;
            }
            else
            {
                albRank.ItemsSource = null;
            }
        }

        private void AiRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            AiRadioButton button = sender as AiRadioButton;
            // The item to select travels in the button's Tag. Any other sender, or a missing Tag,
            // is ignored.
            if (button == null || button.Tag == null) { return; }
            EvaluateItem curItem = button.Tag as EvaluateItem;
            if (curItem == null) { return; }
            // SelectedItem is set before the id, so bindings on both properties end up describing
            // the same item.
            SelectedItem = curItem;
            SelectedEvaluateItemId = curItem.itemId;
        }
    }
}
