// Stand-in for NetOffice (core assembly, namespace NetOffice) and for stdole's IPictureDisp: the base
// of every Office object the parts hold. The stand-in wraps no COM proxy, so releasing one frees
// nothing but the object itself.
using System;

namespace NetOffice
{
    /// <summary>Base of the Office objects (NetOffice's COMObject).</summary>
    public class COMObject : IDisposable
    {
        /// <summary>True once Dispose was called.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>Releases the object (Excel's app.Dispose() after Quit).</summary>
        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        /// <summary>NetOffice drops a child wrapper from its parent's list of proxies; the stand-in
        /// keeps no such list, so the child is only disposed.</summary>
        public void RemoveChildObject(COMObject childObject)
        {
            if (childObject != null)
                childObject.Dispose();
        }
    }
}

namespace stdole
{
    /// <summary>The OLE picture a ribbon's loadImage callback hands back to Office.</summary>
    public interface IPictureDisp
    {
        int Handle { get; }
        int Type { get; }
        int Width { get; }
        int Height { get; }
    }
}
