using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.LaunchMVVM.AttachedBehavior.DragBehavior
{
    /// <summary>
    /// Drag and drop of the items of a ListBox bound to an ObservableCollection&lt;ItemType&gt;: an
    /// item dragged with the left button travels as DragDataArgs; a drop onto the list raises
    /// ProcessDrop, or, with no handler, moves the item there (or inserts it when it came from
    /// elsewhere).
    /// </summary>
    public class ListBoxDragDropManager<ItemType> where ItemType : class
    {
        private readonly ListBox _listBox;
        private readonly bool _showDragAdorner;
        private Point _startPoint;
        private int _startIndex = -1;
        private DragAdorner _adorner;

        public ListBoxDragDropManager(ListBox listBox, bool showDragAdorner)
        {
            _listBox = listBox;
            _showDragAdorner = showDragAdorner;
            listBox.AllowDrop = true;
            listBox.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            listBox.PreviewMouseMove += OnPreviewMouseMove;
            listBox.DragOver += OnDragOver;
            listBox.Drop += OnDrop;
        }

        public event EventHandler<ProcessDropEventArgs<ItemType>> ProcessDrop;

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _startIndex = IndexUnder(e.GetPosition);
            _startPoint = e.GetPosition(_listBox);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_startIndex < 0 || e.LeftButton != MouseButtonState.Pressed) return;
            Vector moved = e.GetPosition(_listBox) - _startPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) return;

            var item = _listBox.Items[_startIndex] as ItemType;
            var container = _listBox.ItemContainerGenerator.ContainerFromIndex(_startIndex) as UIElement;
            _startIndex = -1;
            if (item == null) return;

            AdornerLayer layer = null;
            if (_showDragAdorner && container != null)
            {
                layer = AdornerLayer.GetAdornerLayer(_listBox);
                if (layer != null)
                {
                    _adorner = new DragAdorner(container, e.GetPosition(container));
                    layer.Add(_adorner);
                }
            }
            try
            {
                DragDrop.DoDragDrop(_listBox, new DataObject(typeof(DragDataArgs), new DragDataArgs { Data = item }), DragDropEffects.Move);
            }
            finally
            {
                if (layer != null && _adorner != null) layer.Remove(_adorner);
                _adorner = null;
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (_adorner != null) _adorner.UpdatePosition(e.GetPosition(_adorner.AdornedElement));
            e.Effects = DroppedItem(e) != null ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            var item = DroppedItem(e);
            var items = _listBox.ItemsSource as ObservableCollection<ItemType>;
            if (item == null || items == null) return;

            int oldIndex = items.IndexOf(item);
            int newIndex = IndexUnder(e.GetPosition);
            if (newIndex < 0) newIndex = oldIndex < 0 ? items.Count : items.Count - 1;

            var handler = ProcessDrop;
            if (handler != null)
            {
                var args = new ProcessDropEventArgs<ItemType>(items, item, oldIndex, newIndex, e.AllowedEffects);
                handler(this, args);
                e.Effects = args.Effects;
            }
            else
            {
                if (oldIndex < 0) items.Insert(newIndex, item);
                else if (oldIndex != newIndex) items.Move(oldIndex, newIndex);
                e.Effects = DragDropEffects.Move;
            }
            e.Handled = true;
        }

        private static ItemType DroppedItem(DragEventArgs e)
        {
            var data = e.Data.GetData(typeof(DragDataArgs)) as DragDataArgs;
            return data == null ? null : data.Data as ItemType;
        }

        private int IndexUnder(Func<IInputElement, Point> getPosition)
        {
            for (int i = 0; i < _listBox.Items.Count; i++)
            {
                var container = _listBox.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                if (container != null && new Rect(container.RenderSize).Contains(getPosition(container))) return i;
            }
            return -1;
        }
    }
}
