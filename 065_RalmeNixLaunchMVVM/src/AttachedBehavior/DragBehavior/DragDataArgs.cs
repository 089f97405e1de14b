namespace RalmeNix.LaunchMVVM.AttachedBehavior.DragBehavior
{
    /// <summary>
    /// What a ListBoxDragDropManager puts into the drag data: the dragged item, so drop targets
    /// outside the list can take it.
    /// </summary>
    public class DragDataArgs
    {
        public object Data { get; set; }
    }
}
