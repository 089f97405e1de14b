using System.Collections.Generic;

namespace RalmeNix.TeacherCenter.Helper
{
    /// <summary>
    /// A stack whose items can also be fetched from anywhere in it back to the top (the desktop
    /// window's stack of working effect buttons: pressing a button already on it raises it).
    /// </summary>
    public class FetchStack<T> : Stack<T>
    {
        /// <summary>
        /// Moves the item to the top, keeping the order of the others; an item not on the stack is
        /// pushed.
        /// </summary>
        public void Fetch(T item)
        {
            var above = new Stack<T>();
            while (Count > 0)
            {
                T top = Pop();
                if (EqualityComparer<T>.Default.Equals(top, item))
                {
                    break;
                }
                above.Push(top);
            }
            while (above.Count > 0)
            {
                Push(above.Pop());
            }
            Push(item);
        }
    }
}
