using System;

namespace MelroRex.LaunchUtils
{
    /// <summary>A typed weak reference: it lets its target be collected.</summary>
    public class WeakReferencePlus<T> where T : class
    {
        private readonly WeakReference _reference;

        public WeakReferencePlus(T target)
        {
            _reference = new WeakReference(target);
        }

        /// <summary>The target; null once it was collected.</summary>
        public T Target
        {
            get { return _reference.Target as T; }
        }
    }
}
