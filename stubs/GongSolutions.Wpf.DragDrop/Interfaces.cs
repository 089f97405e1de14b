// Stand-in for gong-wpf-dragdrop (GongSolutions.Wpf.DragDrop): the handler interfaces and the
// drag/drop information that 062's handlers read and set.
using System;
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>Decides whether and what an ItemsControl lets drag, and hears how the drag ended.</summary>
    public interface IDragSource
    {
        /// <summary>Fills in Data and Effects; a drag starts only with both set.</summary>
        void StartDrag(IDragInfo dragInfo);

        bool CanStartDrag(IDragInfo dragInfo);

        /// <summary>Called after the drop target's Drop.</summary>
        void Dropped(IDropInfo dropInfo);

        void DragCancelled();

        /// <summary>True when the handler took care of an exception raised while dragging.</summary>
        bool TryCatchOccurredException(Exception exception);
    }

    /// <summary>Decides what a drop onto an ItemsControl does.</summary>
    public interface IDropTarget
    {
        /// <summary>Sets Effects (None refuses the drop).</summary>
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    /// <summary>The drag as it starts: the item under the mouse and the collection it came from.</summary>
    public interface IDragInfo
    {
        object Data { get; set; }
        DragDropEffects Effects { get; set; }
        object SourceItem { get; }
        IEnumerable SourceCollection { get; }
        UIElement VisualSource { get; }
    }

    /// <summary>A drag over or a drop onto an ItemsControl.</summary>
    public interface IDropInfo
    {
        object Data { get; }
        IDragInfo DragInfo { get; }
        IEnumerable TargetCollection { get; }
        /// <summary>Where in the target collection the item would go.</summary>
        int InsertIndex { get; }
        DragDropEffects Effects { get; set; }
        /// <summary>The adorner type to show at the insert position (none here).</summary>
        Type DropTargetAdorner { get; set; }
        /// <summary>True lets the drop event travel on as not handled.</summary>
        bool NotHandled { get; set; }
        UIElement VisualTarget { get; }
    }

    internal class DragInfo : IDragInfo
    {
        public DragInfo(UIElement source, object item, IEnumerable collection)
        {
            VisualSource = source;
            SourceItem = item;
            SourceCollection = collection;
        }

        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }
        public object SourceItem { get; private set; }
        public IEnumerable SourceCollection { get; private set; }
        public UIElement VisualSource { get; private set; }
    }

    internal class DropInfo : IDropInfo
    {
        public DropInfo(object data, IDragInfo dragInfo, UIElement target, IEnumerable collection, int insertIndex)
        {
            Data = data;
            DragInfo = dragInfo;
            VisualTarget = target;
            TargetCollection = collection;
            InsertIndex = insertIndex;
        }

        public object Data { get; private set; }
        public IDragInfo DragInfo { get; private set; }
        public IEnumerable TargetCollection { get; private set; }
        public int InsertIndex { get; private set; }
        public DragDropEffects Effects { get; set; }
        public Type DropTargetAdorner { get; set; }
        public bool NotHandled { get; set; }
        public UIElement VisualTarget { get; private set; }
    }
}
