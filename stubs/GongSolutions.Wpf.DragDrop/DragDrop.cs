// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop): the attached properties that make
// an ItemsControl a drag source or a drop target, and the default handlers. The drag itself is
// WPF's DragDrop.DoDragDrop; the dragged item travels in the data object under this library's
// format. No drag or insert adorner is drawn.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        private const string DataFormat = "GongSolutions.Wpf.DragDrop";

        /// <summary>The drag being prepared or under way (set on mouse down, cleared when it ends).</summary>
        private static DragInfo _dragInfo;
        private static Point _dragStart;
        private static DragDropEffects _lastEffects;

        public static IDragSource DefaultDragHandler { get; } = new DefaultDragHandler();
        public static IDropTarget DefaultDropHandler { get; } = new DefaultDropHandler();

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(UIElement target) { return (bool)target.GetValue(IsDragSourceProperty); }
        public static void SetIsDragSource(UIElement target, bool value) { target.SetValue(IsDragSourceProperty, value); }

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new UIPropertyMetadata(false, IsDropTargetChanged));

        public static bool GetIsDropTarget(UIElement target) { return (bool)target.GetValue(IsDropTargetProperty); }
        public static void SetIsDropTarget(UIElement target, bool value) { target.SetValue(IsDropTargetProperty, value); }

        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));

        public static IDragSource GetDragHandler(UIElement target) { return (IDragSource)target.GetValue(DragHandlerProperty); }
        public static void SetDragHandler(UIElement target, IDragSource value) { target.SetValue(DragHandlerProperty, value); }

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static IDropTarget GetDropHandler(UIElement target) { return (IDropTarget)target.GetValue(DropHandlerProperty); }
        public static void SetDropHandler(UIElement target, IDropTarget value) { target.SetValue(DropHandlerProperty, value); }

        private static void IsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= SourceMouseDown;
            element.PreviewMouseMove -= SourceMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += SourceMouseDown;
                element.PreviewMouseMove += SourceMouseMove;
            }
        }

        private static void IsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.PreviewDragEnter -= TargetDragOver;
            element.PreviewDragOver -= TargetDragOver;
            element.PreviewDrop -= TargetDrop;
            if ((bool)e.NewValue)
            {
                element.PreviewDragEnter += TargetDragOver;
                element.PreviewDragOver += TargetDragOver;
                element.PreviewDrop += TargetDrop;
            }
        }

        private static void SourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            _dragInfo = null;
            var itemsControl = sender as ItemsControl;
            var element = e.OriginalSource as DependencyObject;
            // A press on a button, a text box or a scroll bar inside an item is theirs, not a drag.
            if (itemsControl == null || element == null || Within<ButtonBase>(element) || Within<TextBoxBase>(element) || Within<ScrollBar>(element))
                return;
            var container = itemsControl.ContainerFromElement(element);
            if (container == null)
                return;
            var item = itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            _dragInfo = new DragInfo(itemsControl, item, itemsControl.ItemsSource ?? itemsControl.Items);
            _dragStart = e.GetPosition(itemsControl);
        }

        private static void SourceMouseMove(object sender, MouseEventArgs e)
        {
            var info = _dragInfo;
            var element = (UIElement)sender;
            if (info == null || info.VisualSource != element || e.LeftButton != MouseButtonState.Pressed)
                return;
            var position = e.GetPosition(element);
            if (Math.Abs(position.X - _dragStart.X) < SystemParameters.MinimumHorizontalDragDistance
                && Math.Abs(position.Y - _dragStart.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            var handler = GetDragHandler(element) ?? DefaultDragHandler;
            try
            {
                if (!handler.CanStartDrag(info))
                    return;
                handler.StartDrag(info);
                if (info.Effects == DragDropEffects.None || info.Data == null)
                    return;
                var result = System.Windows.DragDrop.DoDragDrop(element, new DataObject(DataFormat, info.Data), info.Effects);
                if (result == DragDropEffects.None)
                    handler.DragCancelled();
            }
            catch (Exception ex)
            {
                if (!handler.TryCatchOccurredException(ex))
                    throw;
            }
            finally
            {
                _dragInfo = null;
            }
        }

        private static void TargetDragOver(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            var dropInfo = NewDropInfo(element, e);
            (GetDropHandler(element) ?? DefaultDropHandler).DragOver(dropInfo);
            _lastEffects = dropInfo.Effects;
            e.Effects = dropInfo.Effects;
            e.Handled = true;
        }

        private static void TargetDrop(object sender, DragEventArgs e)
        {
            var element = (UIElement)sender;
            var dropInfo = NewDropInfo(element, e);
            dropInfo.Effects = _lastEffects;
            (GetDropHandler(element) ?? DefaultDropHandler).Drop(dropInfo);
            var source = _dragInfo != null ? GetDragHandler(_dragInfo.VisualSource) ?? DefaultDragHandler : null;
            if (source != null)
                source.Dropped(dropInfo);
            e.Effects = dropInfo.Effects;
            e.Handled = !dropInfo.NotHandled;
        }

        /// <summary>The drop's data, the target's items and the index under the mouse: before the
        /// item in whose upper half it is, after it in the lower half, at the end elsewhere.</summary>
        private static DropInfo NewDropInfo(UIElement target, DragEventArgs e)
        {
            var data = e.Data.GetDataPresent(DataFormat) ? e.Data.GetData(DataFormat) : null;
            var itemsControl = target as ItemsControl;
            IEnumerable collection = null;
            int index = 0;
            if (itemsControl != null)
            {
                collection = itemsControl.ItemsSource ?? itemsControl.Items;
                index = itemsControl.Items.Count;
                var container = e.OriginalSource is DependencyObject
                    ? itemsControl.ContainerFromElement((DependencyObject)e.OriginalSource) as FrameworkElement : null;
                if (container != null)
                {
                    index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
                    if (e.GetPosition(container).Y > container.ActualHeight / 2)
                        index++;
                }
            }
            return new DropInfo(data, _dragInfo, target, collection, index);
        }

        private static bool Within<T>(DependencyObject element) where T : DependencyObject
        {
            for (var e = element; e != null; e = e is Visual ? VisualTreeHelper.GetParent(e) : LogicalTreeHelper.GetParent(e))
            {
                if (e is T)
                    return true;
                if (e is ItemsControl)
                    return false;
            }
            return false;
        }
    }

    /// <summary>Drags the item under the mouse, to be copied or moved.</summary>
    internal class DefaultDragHandler : IDragSource
    {
        public void StartDrag(IDragInfo dragInfo)
        {
            dragInfo.Data = dragInfo.SourceItem;
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        public bool CanStartDrag(IDragInfo dragInfo)
        {
            return dragInfo.SourceItem != null;
        }

        public void Dropped(IDropInfo dropInfo)
        {
        }

        public void DragCancelled()
        {
        }

        public bool TryCatchOccurredException(Exception exception)
        {
            return false;
        }
    }

    /// <summary>Accepts an item its target list can hold: moved within the same list, copied from another.</summary>
    internal class DefaultDropHandler : IDropTarget
    {
        public void DragOver(IDropInfo dropInfo)
        {
            var list = dropInfo.TargetCollection as IList;
            if (dropInfo.Data == null || list == null || list.IsReadOnly || list.IsFixedSize || !Holds(list, dropInfo.Data))
            {
                dropInfo.Effects = DragDropEffects.None;
                return;
            }
            var fromHere = dropInfo.DragInfo != null && ReferenceEquals(dropInfo.DragInfo.SourceCollection, list);
            dropInfo.Effects = fromHere ? DragDropEffects.Move : DragDropEffects.Copy;
        }

        public void Drop(IDropInfo dropInfo)
        {
            var list = dropInfo.TargetCollection as IList;
            if (dropInfo.Data == null || list == null || list.IsReadOnly || list.IsFixedSize || !Holds(list, dropInfo.Data))
                return;
            var index = dropInfo.InsertIndex;
            var fromHere = dropInfo.DragInfo != null && ReferenceEquals(dropInfo.DragInfo.SourceCollection, list);
            var oldIndex = fromHere ? list.IndexOf(dropInfo.Data) : -1;
            if (oldIndex >= 0)
            {
                list.RemoveAt(oldIndex);
                if (oldIndex < index)
                    index--;
            }
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), dropInfo.Data);
        }

        /// <summary>Whether the list's item type (IList&lt;T&gt;) takes the data; an untyped list takes anything.</summary>
        private static bool Holds(IList list, object data)
        {
            foreach (var type in list.GetType().GetInterfaces())
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                    return type.GetGenericArguments()[0].IsInstanceOfType(data);
            }
            return true;
        }
    }
}
