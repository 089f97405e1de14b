/*
 * Code-behind for a filter dropdown whose popup edits conditions held in a ScreenControlModel
 * DataContext. Opening the popup runs ReLoadResultCommand, and confirming runs SubmitCommand and
 * then closes it. Reset and a MSG_REFUSHRECATALOG message both restore the model through InitData.
 * Chapter selection opens a chapter dialog built from the current book, keeps the popup open
 * meanwhile, and copies the chosen catalog into the model. Checkbox clicks inside the option lists
 * enforce exclusion rules between the "all" entry, an empty-valued entry and specific values,
 * chosen by the list's selection mode.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService.Message;
using AddinService.Model.ResourceCenter;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.UIHelper;
using MelroRex.LaunchUtils;
using StringUtils = MelroRex.LaunchUtils.StringUtils;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 筛选下拉按钮
    /// </summary>
    public partial class ScreenControl
    {
        /// <summary>
        /// OnReset, chapter selection and RefushreCatalog read the model from DataContext, not from
        /// this property.
        /// </summary>
        public static readonly DependencyProperty ScreenControlViewModelProperty =
            DependencyProperty.Register("ScreenControlViewModel", typeof (ScreenControlModel), typeof (ScreenControl),
                new PropertyMetadata(null)); //筛选下拉按钮


        /// <summary>
        /// These three visibilities default to Collapsed, so the host must set any it wants shown.
        /// </summary>
        public static readonly DependencyProperty SceneVisibilityProperty = DependencyProperty.Register(
            "SceneVisibility", typeof (Visibility), typeof (ScreenControl), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty TypeVisibilityProperty = DependencyProperty.Register(
            "TypeVisibility", typeof (Visibility), typeof (ScreenControl), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty SortVisibilityProperty = DependencyProperty.Register(
            "SortVisibility", typeof (Visibility), typeof (ScreenControl), new PropertyMetadata(Visibility.Collapsed));
    
        public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.Register("PlacementTarget",
            typeof (UIElement), typeof (ScreenControl), new PropertyMetadata(null));

        public static readonly DependencyProperty PopupWidthProperty = DependencyProperty.Register("PopupWidth",
            typeof (double), typeof (ScreenControl), new PropertyMetadata(0.0));
        //刷新目录命令

        public static readonly DependencyProperty RefushreCatalogCommandProperty =
            DependencyProperty.Register("RefushreCatalogCommand", typeof (ICommand), typeof (ScreenControl),
                new PropertyMetadata(null));
        //条件选择确定命令;

        public static readonly DependencyProperty SubmitCommandProperty = DependencyProperty.Register("SubmitCommand",
            typeof (ICommand), typeof (ScreenControl), new PropertyMetadata(null));

        /// <summary>
        /// 重新加载查询结果
        /// </summary>
        public static readonly DependencyProperty ReLoadResultCommandProperty = DependencyProperty.Register(
            "ReLoadResultCommand", typeof (ICommand), typeof (ScreenControl), new PropertyMetadata(null));
        /// <summary>
        /// Per-instance id: the MD5 of a fresh GUID, computed once when the control is constructed.
        /// </summary>
        private readonly string _uuid = StringUtils.ToMD5(System.Guid.NewGuid().ToString());

        /// <summary>
        /// Chapter context captured on Loaded; when it is null, chapter selection falls back to the
        /// current lesson package's bookId.
        /// </summary>
        private ChapterInfo _chapterInfo;


        public ScreenControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Toggles the popup; ReLoadResultCommand runs only when the popup opens, not when it
        /// closes.
        /// </summary>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            if (screePanlen.IsOpen)
            {
                screePanlen.IsOpen = false;
            }
            else
            {
                screePanlen.IsOpen = true;
                if (ReLoadResultCommand!=null)
                {
                    ReLoadResultCommand.Execute(null);//重新加载显示结果
                }
            }
        }

        public Visibility SceneVisibility
        {
            get { return (Visibility)GetValue(SceneVisibilityProperty); }
            set { SetValue(SceneVisibilityProperty, value); }
        }

        public Visibility TypeVisibility
        {
            get { return (Visibility)GetValue(TypeVisibilityProperty); }
            set { SetValue(TypeVisibilityProperty, value); }
        }

        public Visibility SortVisibility
        {
            get { return (Visibility)GetValue(SortVisibilityProperty); }
            set { SetValue(SortVisibilityProperty, value); }
        }

        public UIElement PlacementTarget
        {
            get { return (UIElement) GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }

        public double PopupWidth
        {
            get { return (double) GetValue(PopupWidthProperty); }
            set { SetValue(PopupWidthProperty, value); }
        }

        public ICommand RefushreCatalogCommand
        {
            get { return (ICommand) GetValue(RefushreCatalogCommandProperty); }
            set { SetValue(RefushreCatalogCommandProperty, value); }
        }

        public ICommand SubmitCommand
        {
            get { return (ICommand) GetValue(SubmitCommandProperty); }
            set { SetValue(SubmitCommandProperty, value); }
        }

        public ICommand ReLoadResultCommand
        {
            get { return (ICommand) GetValue(ReLoadResultCommandProperty); }
            set { SetValue(ReLoadResultCommandProperty, value); }
        }

        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // Confirming applies the conditions through SubmitCommand and then closes the popup;
            // reset and clear only change the model and leave the popup open.
            SubmitCommand.Execute(null);
            screePanlen.IsOpen = false;
        }

        private void ScreenControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            var messangerService = CoreFactory.GetInstance().GetMessangerService();

            // Unregistering first keeps a repeated Loaded from adding a second MSG_REFUSHRECATALOG
            // subscription for this control.
            messangerService.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHRECATALOG,this);
            messangerService.GetMessanger().Register(SystemMsg.MSG_REFUSHRECATALOG,RefushreCatalog,this);

            // The chapter context is read once here; later changes to CurrentChapterInfo are only
            // picked up after the next Loaded.
            _chapterInfo = ContextService.AddInDataCtx.CurrentChapterInfo;
        }
        /// <summary>
        /// 刷新目录
        /// </summary>
        private void RefushreCatalog()
        {
            // Resets the filter model first, then lets the host refresh its catalog through
            // RefushreCatalogCommand when one is bound.
            var curr = DataContext as ScreenControlModel;
            if (curr != null)
            {
                curr.InitData();   
            }
            if (RefushreCatalogCommand != null)
            {
                RefushreCatalogCommand.Execute(null);
            }
        }


        /// <summary>
        /// 选择章节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            var contryCtl = new Selectchapter();
            // The book id comes from the chapter captured at load, or from the current lesson
            // package when none was captured.
            var bookId = _chapterInfo == null ? ContextService.AddInDataCtx.CurrentLessonPackage.bookId : _chapterInfo.BookId;
            var curr = DataContext as ScreenControlModel;
            if (curr != null)
            {
                var vm = new SelectChapeterViewModel(bookId, curr.ChapterId);
                contryCtl.DataContext = vm;
                // Popup.StaysOpen is set to true while the chapter dialog is shown, so the filter
                // popup does not close when the dialog takes the mouse or focus; it is set back to
                // false afterwards.
                screePanlen.StaysOpen = true;
                AiPopupWin.Show(Window.GetWindow(this), contryCtl,
                    LanguageFactory.GetStringByKey("ResourceCenter_SelectChapter"), ModelStatus.General, true, true, false,
                    false, false, true, true);
                // CurCatalogInfo is read once Show returns. A missing selection or catalogId
                // clears the chapter to empty strings rather than keeping the previous one.
                if (vm.CurCatalogInfo != null && vm.CurCatalogInfo.catalogId != null)
                {
                    curr.ChapterId = vm.CurCatalogInfo.catalogId;
                    curr.ChapterName = vm.CurCatalogInfo.catalogName;
                }
                else
                {
                    curr.ChapterId = "";
                    curr.ChapterName = "";
                }
                screePanlen.StaysOpen = false;
            }
        }

        private void ScreePanlen_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        //单击所触发的事件
        private void ACbItem_OnClick(object sender, RoutedEventArgs e)
        {

            //设置行为准则
            var dictInfo = (sender as AiCheckBox).DataContext as DictInfoViewModel;
            // The clicked checkbox's AiListView ancestor supplies both the sibling options and the
            // selection mode that picks the rule set below; with no such ancestor, or no
            // DictInfoViewModel, nothing changes.
            var listview = VisualHelper.GetParentObject<AiListView>((sender as AiCheckBox), "");
            //某些item没有选择赋默认值
            if (listview != null && dictInfo != null)
            {
                
                var itemsource = listview.ItemsSource as System.Collections.Generic.IEnumerable<DictInfoViewModel>;
                //Multiple多选规则块
                if (listview.SelectionMode == SelectionMode.Multiple)
                {
                    // Multiple mode: if the click left nothing checked, the entry whose DictValue
                    // is "all" is checked, so an emptied list falls back to "all" when such an
                    // entry exists.
                    if (!itemsource.Any(o => o.IsChecked))
                    {
                        var dictinfo = itemsource.FirstOrDefault(o => "all".Equals(o.DictValue));
                        if (dictinfo != null) dictinfo.IsChecked = true;
                        
                    }
                    else
                    {
                        // checkInfoVms is a lazy query, so each Count() and foreach re-reads the
                        // current IsChecked states, including after entries have been cleared
                        // earlier in this handler.
                        var checkInfoVms = itemsource.Where(o => o.IsChecked);
                        // When the clicked entry is "all" and more than one entry is checked,
                        // every checked entry other than "all" is cleared, including the
                        // empty-valued one.
                        if ("all".Equals(dictInfo.DictValue))
                        {

                            if (checkInfoVms.Count() > 1)
                            {
                                foreach (var dict in checkInfoVms)
                                {
                                    if (!"all".Equals(dict.DictValue))
                                    {
                                        dict.IsChecked = false;
                                    }
                                }


                            }

                        }
                        else if (string.IsNullOrEmpty(dictInfo.DictValue))//点击不限时取消其他的选项
                        {
                            
                            // With more than one entry checked, every checked entry with a
                            // non-empty value is cleared, and this includes "all".
                            if (checkInfoVms.Count() > 1)
                            {
                                foreach (var dict in checkInfoVms)
                                {
                                    if (!string.IsNullOrEmpty(dict.DictValue))
                                    {
                                       
                                        dict.IsChecked =false;
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            // Checking a specific value clears both the "all" entry and the
                            // empty-valued entry, leaving only specific values checked.
                            foreach (var dict in checkInfoVms)
                            {
                                if ("all".Equals(dict.DictValue))
                                {
                                    dict.IsChecked = false;
                                }
                                
                                if (string.IsNullOrEmpty(dict.DictValue))
                                {
                                    dict.IsChecked = false;
                                }
                            }
                            //当只剩下all是选中状态时候默认会给all选中
                            var needNotCheckCount =
                                itemsource.Count(o => o.IsChecked == false);//防止=0时进行设置修复只剩下不限时默认都不选中的情况
                            // When exactly one entry is left unchecked, the specific values are
                            // cleared and "all" is checked instead. Example with entries all, A,
                            // B, C: checking C while A and B are checked clears "all", which
                            // leaves only "all" unchecked, so A, B and C are cleared and "all" is
                            // checked. With an extra empty-valued entry, two entries stay
                            // unchecked and no collapse happens.
                            if (needNotCheckCount == 1)
                            {
                                
                                foreach (var dict in checkInfoVms)
                                {
                                    if (!"all".Equals(dict.DictValue))
                                    {
                                        dict.IsChecked = false;
                                    }
                                   
                                    
                                }
                                var dictinfo = itemsource.FirstOrDefault(o => "all".Equals(o.DictValue));
                               if (dictinfo != null) dictinfo.IsChecked = true;
                            }

                        }
                    }

                }

                //single单选规则
                if (listview.SelectionMode == SelectionMode.Single)
                {
                    // Single mode: an empty selection falls back to the first entry. When more
                    // than one entry is checked, only entries whose DictValue equals the clicked
                    // one's stay checked. Modes other than Multiple and Single get neither rule.
                    if (!itemsource.Any(o => o.IsChecked))
                    {
                        var dictinfo = itemsource.FirstOrDefault();
                        if (dictinfo != null) dictinfo.IsChecked = true;
                       
                    }
                    else
                    {
                        var checkInfoVms = itemsource.Where(o => o.IsChecked);
                        if (checkInfoVms.Count() > 1 && dictInfo != null)
                        {
                            foreach (var dict in checkInfoVms)
                            {
                                if (!dictInfo.DictValue.Equals(dict.DictValue))
                                {
                                    dict.IsChecked = false;
                                }
                            }
                            
                        }
                    }

                }

               
            }
        }

        /// <summary>
        /// 重置按钮选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnReset(object sender, RoutedEventArgs e)
        {
            // Reset only restores the model through InitData; the popup stays open and no command
            // runs.
            var curr = DataContext as ScreenControlModel;
            if (curr != null)
            {
                curr.InitData();   
            }
            
        }

        /// <summary>
        /// 清空章节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClear_OnClick(object sender, RoutedEventArgs e)
        {
            // Clears only the chapter and keeps every other condition.
            var curr = DataContext as ScreenControlModel;
            if (curr != null)
            {
                curr.ChapterId = "";
                curr.ChapterName = "";
            }
        }
    }
}
