/*
 * Holds one registered float window through a weak reference, together with its ordering index and
 * whether it may currently be forced topmost.
 */
using System;

namespace RalmeNix.TeacherCenter.Service
{
    internal class IndexedRefrence
    {
        private bool _isVisible = true;

        public int Index { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }
        public WeakReference Reference { get; set; }
    }
}
