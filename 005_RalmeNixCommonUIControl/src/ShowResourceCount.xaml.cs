/*
 * Presents a list of resourceNum options as checkboxes and keeps the SelectType string collection
 * in step with their IsChecked flags. Assigning TypeList seeds SelectType from the items already
 * checked. A preview mouse handler blocks clicks that would empty the selection or uncheck an
 * "all" entry, and the click handler applies the single or multiple selection rules before raising
 * SelectItemsChanged. With NeedInit set, the Loaded handler works the other way and checks items
 * to match an existing SelectType. TextConverter builds a label and appends a bracketed value when
 * its first input is true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;

namespace RalmeNix.CommonUIControl
{
    /// <summary>
    /// ShowResourceCount.xaml 的交互逻辑
    /// </summary>
    public partial class ShowResourceCount : UserControl
    {
        /// <summary>
        /// Only loads the XAML; TypeList and SelectType stay null until a caller or a binding
        /// assigns them.
        /// </summary>
        public ShowResourceCount()
        {
            InitializeComponent();
        }


        #region 是否需要初始化

        /// <summary>
        /// 是否需要初始化
        /// </summary>
        public bool NeedInit
        {
            get { return (bool)GetValue(NeedInitProperty); }
            set { SetValue(NeedInitProperty, value); }
        }
        /// <summary>
        /// Defaults to false, and the Loaded handler does nothing unless it is true.
        /// </summary>
        public static readonly DependencyProperty NeedInitProperty = DependencyProperty.Register("NeedInit", typeof(bool), typeof(ShowResourceCount), new PropertyMetadata(false));

        #endregion

        #region 标题字体大小

        /// <summary>
        ///  标题字体大小
        /// </summary>
        public FontWeight TitleFontWeight
        {
            get { return (FontWeight)GetValue(TitleFontWeightProperty); }
            set { SetValue(TitleFontWeightProperty, value); }
        }
        public static readonly DependencyProperty TitleFontWeightProperty = DependencyProperty.Register("TitleFontWeight", typeof(FontWeight), typeof(ShowResourceCount), new PropertyMetadata(FontWeights.Normal));

        #endregion

        #region 选项样式

        /// <summary>
        /// 选项样式
        /// </summary>
        public Style CheckStyle
        {
            get { return (Style)GetValue(CheckStyleProperty); }
            set { SetValue(CheckStyleProperty, value); }
        }

        public static readonly DependencyProperty CheckStyleProperty = DependencyProperty.Register("CheckStyle", typeof(Style), typeof(ShowResourceCount), new PropertyMetadata(null));

        #endregion

        #region SelctionMode
        /// <summary>
        /// 多选模式
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(SelectionModeEnum), typeof(ShowResourceCount), new PropertyMetadata(SelectionModeEnum.Single, new PropertyChangedCallback(SelecttionModeChanage)));

        /// <summary>
        /// Runs each time SelectionMode changes, and does nothing while SelectType is null. When
        /// the new mode is Single and SelectType holds more than one entry, only TypeList[0] stays
        /// checked. For example, with "video" and "doc" selected in ["all","video","doc"],
        /// switching to Single leaves "all" checked and the other two unchecked, whatever was
        /// selected before.
        /// </summary>
        private static void SelecttionModeChanage(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var sender = dependencyObject as ShowResourceCount;
            if (sender == null)
            {
                return;
            }
            if (sender.SelectType == null)
            {
                return;
            }
            if (sender.SelectionMode == SelectionModeEnum.Single && sender.SelectType.Count > 1)
            {
                // Index 0 serves as the fallback item, the same one the click handler turns back
                // on when a selection would become empty.
                sender.TypeList[0].IsChecked = true;
                for (int i = 1; i < sender.TypeList.Count; i++)
                    sender.TypeList[i].IsChecked = false;
            }
        }

        /// <summary>
        /// 多选模式
        /// </summary>
        public SelectionModeEnum SelectionMode
        {
            get { return (SelectionModeEnum)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        #endregion

        #region IsShowCount

        /// <summary>
        /// 是否显示数量
        /// </summary>
        public bool IsShowCount
        {
            get { return (bool)GetValue(IsShowCountProperty); }
            set { SetValue(IsShowCountProperty, value); }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsShowCountProperty = DependencyProperty.Register("IsShowCount", typeof(bool), typeof(ShowResourceCount), new PropertyMetadata(false));

        #endregion

        #region Title

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(ShowResourceCount), new PropertyMetadata(null));

        #endregion

        #region TypeList

        /// <summary>
        /// 选项列表
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="dependencyPropertyChangedEventArgs"></param>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // Fires only when the TypeList property itself is replaced, not when items inside the
            // collection change. It then discards any previous SelectType and rebuilds it from the
            // items whose IsChecked is already true, in list order.
            var sender = dependencyObject as ShowResourceCount;
            if (sender == null)
            {
                return;
            }
            if (sender.TypeList == null)
            {
                return;
            }
            sender.SelectType = new ObservableCollection<string>();
            var list = from o in sender.TypeList where o.IsChecked select o;
            // The query is deferred, so ToArray evaluates it once before the loop adds each
            // resourcetype.
            var listArray = list as resourceNum[] ?? list.ToArray();
            foreach (var item in listArray)
            {
                sender.SelectType.Add(item.resourcetype);
            }
        }


        public ObservableCollection<resourceNum> TypeList
        {
            get { return (ObservableCollection<resourceNum>)GetValue(TypeListProperty); }
            set { SetValue(TypeListProperty, value); }
        }

        /// <summary>
        /// Hooks the callback above, so assigning a new TypeList rebuilds SelectType.
        /// </summary>
        public static readonly DependencyProperty TypeListProperty = DependencyProperty.Register("TypeList", typeof(ObservableCollection<resourceNum>), typeof(ShowResourceCount), new PropertyMetadata(null, PropertyChangedCallback));




        #endregion
        #region SelectItemsChanged

        /// <summary>
        /// 选择项改变
        /// </summary>
        [Description("选项发生改变")]
        public event RoutedPropertyChangedEventHandler<ShowResourceCount> SelectItemsChanged
        {
            add { AddHandler(SelectItemsChangedEvent, value); }
            remove { RemoveHandler(SelectItemsChangedEvent, value); }
        }

        /// <summary>
        /// Registered with bubbling routing, so an ancestor element can handle SelectItemsChanged
        /// without holding a reference to this control.
        /// </summary>
        public static readonly RoutedEvent SelectItemsChangedEvent = EventManager.RegisterRoutedEvent("SelectItemsChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ShowResourceCount>), typeof(ShowResourceCount));
        #endregion
        #region 选中的类型
        /// <summary>
        /// 选中的类型
        /// </summary>
        public ObservableCollection<string> SelectType
        {
            get { return (ObservableCollection<string>)GetValue(SelectTypeProperty); }
            set { SetValue(SelectTypeProperty, value); }
        }
        /// <summary>
        /// Holds resourcetype strings, not resourceNum objects; the TypeList callback and the click
        /// handler create it when it is null.
        /// </summary>
        public static readonly DependencyProperty SelectTypeProperty = DependencyProperty.Register("SelectType", typeof(ObservableCollection<string>), typeof(ShowResourceCount), new PropertyMetadata(null));
        #endregion

        private void SelItemChanageEvent()
        {
            // ReSharper disable once UseNullPropagation
            if (SelectItemsChangedEvent != null)
            {
                // Old and new values are both null, so handlers have to read SelectType from the
                // control to learn the current selection.
                var arg = new RoutedPropertyChangedEventArgs<ShowResourceCount>(null, null, SelectItemsChangedEvent);
                RaiseEvent(arg);
            }
        }

        /// <summary>
        /// 选项项PreviewMouseLeftButtonDown事件
        /// 用于处理选中全部事件
        /// 全部选择后无法取消选择，如果需取消必须选择别的项。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ReSharper disable once UseNullPropagation
            var checkbox = sender as CheckBox;
            // Runs in the preview phase, before the CheckBox toggles, so the checkbox's IsChecked
            // still shows the state before this click. Setting e.Handled here stops the toggle.
            if (checkbox != null)
            {
                var dictInfo = checkbox.Tag as resourceNum;
                if (dictInfo != null)
                {
                    if (checkbox.IsChecked == true)
                    {
                        // This lookup needs an exact "all", while the later check accepts "all"
                        // anywhere in resourcetype. Example: with options "video" and "doc", only
                        // "video" checked and SelectType ["video"], clicking "video" is swallowed,
                        // so it stays checked.
                        var item = TypeList.FirstOrDefault(o => o.resourcetype.Equals("all"));
                        //无All选项且仅选中一项时不可取消
                        if (item == null && SelectType != null && SelectType.Count == 1)
                        {
                            e.Handled = true;
                            return;
                        }
                    }
                    //All项一旦选中则不可取消
                    if (dictInfo.resourcetype.IndexOf("all", StringComparison.Ordinal) > -1 && dictInfo.IsChecked)
                        e.Handled = true;
                }


            }
        }

        /// <summary>
        /// 选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Type_OnClick(object sender, RoutedEventArgs e)
        {
            //自动初始化已选择子项
            if (SelectType == null)
            {
                // When no selection exists yet, it is seeded from the items currently flagged as
                // checked before the click is applied.
                SelectType = new ObservableCollection<string>();
                var items = from item in TypeList where item.IsChecked select item;
                //从选中的项中选择
                var resourceNums = items as resourceNum[] ?? items.ToArray();
                if (resourceNums.Any())
                {
                    foreach (var r in resourceNums) SelectType.Add(r.resourcetype);
                }
            }
            // ReSharper disable once UseNullPropagation
            var checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                var dictInfo = checkbox.Tag as resourceNum;
                if (dictInfo != null)
                {
                    // Branches on the tagged item's IsChecked flag, not on the CheckBox.
                    if (dictInfo.IsChecked)
                    {
                        if (SelectionMode == SelectionModeEnum.Mutiple)
                        {
                            // Choosing "all" in multiple mode makes it the only entry. For
                            // TypeList ["all","video","doc"] with "video" and "doc" selected,
                            // SelectType becomes ["all"] and both other items are unchecked.
                            if (dictInfo.resourcetype.Equals("all"))
                            {
                                //移除其他项
                                SelectType.Clear();
                                SelectType.Add(dictInfo.resourcetype);
                                foreach (var resourceTypeInfo in TypeList)
                                {
                                    // Items whose type contains "all" keep their flag, and items
                                    // with a null type are unchecked as well.
                                    if (resourceTypeInfo.resourcetype == null || resourceTypeInfo.resourcetype.IndexOf("all", StringComparison.Ordinal) < 0)
                                        resourceTypeInfo.IsChecked = false;
                                }
                            }
                            else
                            {
                                // A type that is already present is not added a second time.
                                var s1 = SelectType.FirstOrDefault(o => o.Equals(dictInfo.resourcetype));
                                if (s1 == null)
                                    SelectType.Add(dictInfo.resourcetype);
                                //如果包含了all则移除之，同时需更新列表的ALL项为未选中
                                var item = TypeList.FirstOrDefault(o => o.resourcetype.Equals("all") && o.IsChecked);
                                // Selecting a specific type drops "all". For example, with "all"
                                // selected, clicking "doc" yields SelectType ["doc"] and unchecks
                                // the "all" item.
                                if (item != null)
                                {
                                    item.IsChecked = false;
                                    var all = SelectType.FirstOrDefault(o => o.Equals("all"));
                                    if (all != null)
                                        SelectType.Remove(all);
                                }
                            }
                        }
                        else
                        {
                            // In single mode every other item is unchecked and SelectType is
                            // reduced to just the clicked type; the clicked item's own flag is
                            // left untouched.
                            SelectType.Clear();
                            foreach (var item in TypeList)
                            {
                                if (item.resourcetype != dictInfo.resourcetype) item.IsChecked = false;
                            }
                            SelectType.Add(dictInfo.resourcetype);
                        }
                    }
                    else
                    {
                        // Unchecking removes the type. If that empties the selection, TypeList[0]
                        // is added back and rechecked, so this handler never leaves the selection
                        // empty. For example, unchecking the only selected "doc" in
                        // ["all","video","doc"] selects "all".
                        var s = SelectType.FirstOrDefault(o => o.Equals(dictInfo.resourcetype));
                        if (s != null)
                            SelectType.Remove(s);
                        if (SelectType.Count == 0)
                        {
                            //强制必须选中一个
                            SelectType.Add(TypeList[0].resourcetype);
                            TypeList[0].IsChecked = true;
                        }
                    }
                    //选择项发生改变
                    SelItemChanageEvent();
                }

            }
        }

        /// <summary>
        /// Acts only when NeedInit is true and SelectType has entries. It clears every item, then
        /// checks each item whose resourcetype equals a selected string and skips strings with no
        /// match. For example, SelectType ["doc"] over ["all","video","doc"] leaves only "doc"
        /// checked.
        /// </summary>
        private void ShowResourceCount_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!NeedInit)
            {
                return;
            }
            //初始化选中项目
            if (SelectType == null || SelectType.Count == 0) return;
            foreach (var resourceTypeInfo in TypeList)
            {
                resourceTypeInfo.IsChecked = false;
            }
            foreach (var selectType in SelectType)
            {
                var checkType = TypeList.FirstOrDefault(o => o.resourcetype.Equals(selectType));
                if (checkType == null) continue;
                checkType.IsChecked = true;
            }
        }
    }
    /// <summary>
    /// A multi-binding converter that expects at least three inputs: a flag, a label and a value.
    /// With fewer than three inputs it returns an empty string, and ConvertBack returns an empty
    /// array.
    /// </summary>
    public class TextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length > 2)
            {
                // With inputs (true, "Video", 12) the result is "Video(12)". With false, or a
                // first value that isn't a bool, values[1] is returned as it is, which may be a
                // non-string object.
                if (values[0] is bool && (bool)values[0])
                    return values[1] + "(" + values[2] + ")";
                else
                {
                    return values[1];
                }
            }
            return "";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { };
        }
    }
}
