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
    /// <summary>The OLE picture a ribbon's loadImage callback hands back to Office (the COM
    /// interface, so that an OLE picture object casts to it as to stdole's).</summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPictureDisp
    {
        [System.Runtime.InteropServices.DispId(0)] int Handle { get; }
        [System.Runtime.InteropServices.DispId(2)] int hPal { get; }
        [System.Runtime.InteropServices.DispId(5)] short Type { get; }
        [System.Runtime.InteropServices.DispId(3)] int Width { get; }
        [System.Runtime.InteropServices.DispId(4)] int Height { get; }
    }
}
