// Stand-in for NetOffice.OfficeApi (Office's shared objects): the ribbon contract between an Office
// program and an add-in, the language settings and the enums the parts use.
using System;
using System.Globalization;

namespace NetOffice.OfficeApi
{
    /// <summary>The ribbon control a callback is called for (Office's IRibbonControl).</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        string Tag { get; }
        object Context { get; }
    }

    /// <summary>The loaded ribbon handed to the add-in's onLoad callback (Office's IRibbonUI).</summary>
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string controlId);
    }

    /// <summary>The call through which an Office program asks an add-in for its ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string ribbonId);
    }

    /// <summary>Office's language settings: the stand-in program speaks the machine's UI language.</summary>
    public class LanguageSettings : COMObject
    {
        public int get_LanguageID(NetOffice.OfficeApi.Enums.MsoAppLanguageID id)
        {
            return CultureInfo.CurrentUICulture.LCID;
        }
    }
}

namespace NetOffice.OfficeApi.Enums
{
    public enum MsoAppLanguageID
    {
        msoLanguageIDInstall = 1,
        msoLanguageIDUI = 2,
        msoLanguageIDHelp = 3,
        msoLanguageIDExeMode = 4,
        msoLanguageIDUIPrevious = 5
    }

    public enum MsoShapeType
    {
        msoShapeTypeMixed = -2,
        msoAutoShape = 1,
        msoCallout = 2,
        msoChart = 3,
        msoComment = 4,
        msoFreeform = 5,
        msoGroup = 6,
        msoEmbeddedOLEObject = 7,
        msoFormControl = 8,
        msoLine = 9,
        msoLinkedOLEObject = 10,
        msoLinkedPicture = 11,
        msoOLEControlObject = 12,
        msoPicture = 13,
        msoPlaceholder = 14,
        msoTextEffect = 15,
        msoMedia = 16,
        msoTextBox = 17
    }

    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }
}

namespace NetOffice.OfficeApi.Tools.Contribution
{
    public static class DialogUtils
    {
        /// <summary>Tells the user that registering or unregistering the add-in failed.</summary>
        public static void ShowRegisterError(string addinName, NetOffice.Tools.RegisterErrorMethodKind methodKind, Exception exception)
        {
            System.Windows.Forms.MessageBox.Show(string.Format("{0}: {1} failed.\r\n{2}", addinName, methodKind, exception),
                addinName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }
    }
}
