/*
 * Draws a bar-style chart by writing a display height into each item of an observable list, scaled
 * so the largest value fills the available height. Assigning a new list, adding or removing items,
 * and the Loaded event all lead to one recalculation method. The list is watched only while the
 * control is loaded. A lazily created command toggles the selection of an item, updates
 * SelectedItemID and raises ChartItemClick with the resulting ID.
 */
using System.Linq;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Models;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.UIResources.Controls
{
    public class AiChart : Control
    {
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
            "ItemWidth",
            typeof(Double),
            typeof(AiChart),
            new PropertyMetadata((double)12));
        /// <summary>
        /// This is the height given to the largest item, default 340. Any value below 1 makes the
        /// recalculation use the control's ActualHeight instead.
        /// </summary>
        public static readonly DependencyProperty ItemMaxHeightProperty = DependencyProperty.Register(
            "ItemMaxHeight",
            typeof(Double),
            typeof(AiChart),
            new PropertyMetadata((double)340));
        /// <summary>
        /// The metadata default is one collection instance shared by every AiChart, so the
        /// constructor gives each control its own list.
        /// </summary>
        public static readonly DependencyProperty ItemListProperty = DependencyProperty.Register(
            "ItemList",
            typeof(ObservableCollection<AiChartItemData>),
            typeof(AiChart),
            new PropertyMetadata(new ObservableCollection<AiChartItemData>(), ItemListChanged));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(AiChart),
            new PropertyMetadata(Orientation.Horizontal));
        /// <summary>
        /// An empty string means nothing is selected. The click handler compares item IDs against
        /// it to choose between selecting and deselecting.
        /// </summary>
        public static readonly DependencyProperty SelectedItemIDProperty = DependencyProperty.Register(
            "SelectedItemID",
            typeof(String),
            typeof(AiChart),
            new PropertyMetadata(""));

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        public double ItemMaxHeight
        {
            get { return (double)GetValue(ItemMaxHeightProperty); }
            set { SetValue(ItemMaxHeightProperty, value); }
        }

        public ObservableCollection<AiChartItemData> ItemList
        {
            get { return (ObservableCollection<AiChartItemData>)GetValue(ItemListProperty); }
            set { SetValue(ItemListProperty, value); }
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old list to the new one, then
        /// recomputes heights. The new list is subscribed only if the control is already loaded;
        /// otherwise AiChart_Loaded subscribes it later.
        /// </summary>
        private static void ItemListChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var aiChart = obj as AiChart;
            if (aiChart == null)
                return;
            var oldList = e.OldValue as ObservableCollection<AiChartItemData>;
            if (oldList != null)
                oldList.CollectionChanged -= aiChart.ItemList_CollectionChanged;
            var newList = e.NewValue as ObservableCollection<AiChartItemData>;
            if (newList != null && aiChart.IsLoaded)
                newList.CollectionChanged += aiChart.ItemList_CollectionChanged;
            aiChart.ItemListChanged();
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public String SelectedItemID
        {
            get { return (String)GetValue(SelectedItemIDProperty); }
            set { SetValue(SelectedItemIDProperty, value); }
        }

        private ICommand chartItemClickCommand;

        public ICommand ChartItemClickCommand
        {
            get
            {
                // Created on first read and then cached, so every read returns the same command
                // instance; its parameter is the clicked item.
                return chartItemClickCommand ?? (chartItemClickCommand = new RelayCommand<AiChartItemData>(
                    chartItem =>
                    {
                        ChartItemClickCommandExecute(chartItem);
                    }));
            }
        }

        static AiChart()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiChart),
                new FrameworkPropertyMetadata(typeof(AiChart)));
        }

        public AiChart()
        {
            // SetCurrentValue gives this instance a private collection without making it a local
            // value. This runs the change callback, which does not subscribe yet because the
            // control is not loaded.
            SetCurrentValue(ItemListProperty, new ObservableCollection<AiChartItemData>());
            Loaded += AiChart_Loaded;
            Unloaded += AiChart_UnLoaded;
        }

        private void AiChart_UnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the current list so an unloaded control stops recalculating; Loaded
            // subscribes again if the control returns.
            ItemList.CollectionChanged -= ItemList_CollectionChanged;
        }

        private void AiChart_Loaded(object sender, RoutedEventArgs e)
        {
            ItemList.CollectionChanged += ItemList_CollectionChanged;
            ItemListChanged();
        }

        void ItemList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ItemListChanged();
        }

        void ItemListChanged()
        {
            // A null or empty list leaves every height untouched, which is the state right after
            // construction.
            if (ItemList == null || ItemList.Count < 1)
                return;
            var max = ItemList.Max(o => o.ItemValue);
            // For example, with ItemMaxHeight 340 the bars scale to 340, and with ItemMaxHeight 0
            // they scale to the current ActualHeight.
            var height = ItemMaxHeight < 1 ? ActualHeight : ItemMaxHeight;
            foreach (var aiChartItemData in ItemList)
            {
                // The largest value gets the full height directly and the others scale
                // proportionally: with max 50 and height 340, a value of 25 gives 25 * 340 / 50 =
                // 170.
                if (aiChartItemData.ItemValue.Equals(max))
                {
                    aiChartItemData.ItemHeight = height;
                }
                else
                {
                    aiChartItemData.ItemHeight = aiChartItemData.ItemValue * height / max;
                }
            }
        }

        public delegate void ChartItemClickHandler(string chartSelectedItemId, AiChartItemData chartItem);
        public event ChartItemClickHandler ChartItemClick;

        /// <summary>
        /// 选择时触发事件
        /// </summary>
        /// <param name="chartItem"></param>
        private void ChartItemClickCommandExecute(AiChartItemData chartItem)
        {
            if (chartItem != null)
            {
                // Clicking the item that is already selected deselects it, clears its check flag
                // and empties SelectedItemID. Any other item becomes the selection, and its check
                // flag is left unchanged here.
                if (chartItem.ItemID == SelectedItemID)
                {
                    chartItem.ChartItemIsChecked = false;
                    SelectedItemID = string.Empty;
                }
                else
                {
                    SelectedItemID = chartItem.ItemID;
                }
                if (ChartItemClick != null)
                {
                    // Handlers receive the ID after the toggle, so an empty string tells them the
                    // click removed the selection.
                    ChartItemClick.Invoke(SelectedItemID, chartItem);
                }
            }
        }
    }
}
