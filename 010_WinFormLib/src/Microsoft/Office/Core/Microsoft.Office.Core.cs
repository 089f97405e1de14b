/*
 * Office core enums for sync events and tri-state flags, plus the CommandBars dispatch interface,
 * all marked with TypeIdentifier so they count as equivalent to the Office library's own types.
 * The PowerPoint interop types use MsoTriState for their saved flag and MsoSyncEventType for sync
 * event arguments.
 */
namespace Microsoft.Office.Core
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoSyncEventType")]
    public enum MsoSyncEventType : int
    {
        msoSyncEventDownloadFailed = 2,
        msoSyncEventDownloadInitiated = 0,
        msoSyncEventDownloadNoChange = 6,
        msoSyncEventDownloadSucceeded = 1,
        msoSyncEventOffline = 7,
        msoSyncEventUploadFailed = 5,
        msoSyncEventUploadInitiated = 3,
        msoSyncEventUploadSucceeded = 4,
    }
}

namespace Microsoft.Office.Core
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
    public enum MsoTriState : int
    {
        /// <summary>
        /// msoCTrue is 1 and is a separate value from msoTrue.
        /// </summary>
        msoCTrue = 1,
        msoFalse = 0,
        msoTriStateMixed = -2,
        msoTriStateToggle = -3,
        /// <summary>
        /// msoTrue is -1, not 1, so a test for "true" on a tri-state property such as
        /// Presentation.Saved has to compare with msoTrue.
        /// </summary>
        msoTrue = -1,
    }
}

namespace Microsoft.Office.Core
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The ribbon commands DsoPPT reads and runs by their idMso; a dispatch interface, so each call
    /// goes to Office by its member name.
    /// </summary>
    [ComImport, Guid("000C0302-0000-0000-C000-000000000046"), TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface CommandBars
    {
        /// <summary>
        /// Takes an idMso string and returns whether that ribbon control is visible; ExecuteMso
        /// below runs the same kind of id.
        /// </summary>
        bool GetVisibleMso(string idMso);

        void ExecuteMso(string idMso);
    }
}
