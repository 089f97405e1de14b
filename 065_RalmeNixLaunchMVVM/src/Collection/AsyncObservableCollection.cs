using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;

namespace RalmeNix.LaunchMVVM.Collection
{
    /// <summary>
    /// ObservableCollection that may be changed from any thread: its change events are raised on the
    /// synchronization context of the thread that created it (the UI thread), so bound views see them
    /// there.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                base.OnCollectionChanged(e);
            else
                _context.Send(state => base.OnCollectionChanged(e), null);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (_context == null || SynchronizationContext.Current == _context)
                base.OnPropertyChanged(e);
            else
                _context.Send(state => base.OnPropertyChanged(e), null);
        }
    }
}
