/*
 * Command numbers for the framer control's file actions (new, open, close, save, save as, print,
 * page setup, properties, print preview), marked with TypeIdentifier so the enum counts as
 * equivalent to the control's own COM type.
 */
namespace DSOFramer
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("00460180-9e5e-11d5-b7c8-b8269041dd57", "DSOFramer.dsoFileCommandType")]
    public enum dsoFileCommandType : int
    {
        dsoFileClose = 2,
        dsoFileNew = 0,
        dsoFileOpen = 1,
        dsoFilePageSetup = 6,
        dsoFilePrint = 5,
        dsoFilePrintPreview = 8,
        dsoFileProperties = 7,
        dsoFileSave = 3,
        dsoFileSaveAs = 4,
    }
}
