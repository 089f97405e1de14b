// Stand-in for GeckoFX (Gecko.GeckoWebBrowser and its event arguments): a blank control that renders
// nothing; navigating records the address and reports the document as completed.
using System;
using System.Drawing;
using System.Windows.Forms;
using Gecko.Events;

namespace Gecko
{
    public class GeckoWebBrowser : Control
    {
        private bool _completedPending;

        public bool UseHttpActivityObserver { get; set; }

        public string DocumentTitle { get; private set; } = "";

        public GeckoDomDocument Document { get; private set; } = new GeckoDomDocument("about:blank");

        public event EventHandler WindowClosed;
        public event EventHandler<GeckoWindowSetBoundsEventArgs> WindowSetBounds;
        public event EventHandler DocumentTitleChanged;
        public event EventHandler<GeckoCreateWindowEventArgs> CreateWindow;
        public event EventHandler<GeckoDocumentCompletedEventArgs> DocumentCompleted;

        /// <summary>Shows the address as the document's; DocumentCompleted follows from the message loop.</summary>
        public void Navigate(string url)
        {
            Document = new GeckoDomDocument(url);
            if (IsHandleCreated) BeginInvoke(new Action(RaiseCompleted));
            else _completedPending = true;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!_completedPending) return;
            _completedPending = false;
            BeginInvoke(new Action(RaiseCompleted));
        }

        private void RaiseCompleted()
        {
            var handler = DocumentCompleted;
            if (handler != null) handler(this, new GeckoDocumentCompletedEventArgs());
        }
    }

    public class GeckoDomDocument
    {
        public GeckoDomDocument(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    public class GeckoCreateWindowEventArgs : EventArgs
    {
        public GeckoCreateWindowEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
        public bool Cancel { get; set; }
    }

    public class GeckoWindowSetBoundsEventArgs : EventArgs
    {
        public GeckoWindowSetBoundsEventArgs(Rectangle bounds, BoundsSpecified boundsSpecified)
        {
            Bounds = bounds;
            BoundsSpecified = boundsSpecified;
        }

        public Rectangle Bounds { get; private set; }
        public BoundsSpecified BoundsSpecified { get; private set; }
    }
}

namespace Gecko.Events
{
    public class GeckoDocumentCompletedEventArgs : EventArgs
    {
    }
}
