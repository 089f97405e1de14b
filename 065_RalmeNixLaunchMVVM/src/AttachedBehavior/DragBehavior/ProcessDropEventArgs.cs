using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.LaunchMVVM.AttachedBehavior.DragBehavior
{
    /// <summary>
    /// A drop onto a list: the list's items, the dropped item, where it was (-1 when it came from
    /// another list) and where it was dropped.
    /// </summary>
    public class ProcessDropEventArgs<ItemType> : EventArgs where ItemType : class
    {
        public ProcessDropEventArgs(ObservableCollection<ItemType> itemsSource, ItemType dataItem, int oldIndex, int newIndex, DragDropEffects allowedEffects)
        {
            ItemsSource = itemsSource;
            DataItem = dataItem;
            OldIndex = oldIndex;
            NewIndex = newIndex;
            AllowedEffects = allowedEffects;
        }

        public ObservableCollection<ItemType> ItemsSource { get; private set; }

        public ItemType DataItem { get; private set; }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }

        public DragDropEffects AllowedEffects { get; private set; }

        public DragDropEffects Effects { get; set; }
    }
}
