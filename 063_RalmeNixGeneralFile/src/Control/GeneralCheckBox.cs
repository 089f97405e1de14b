using System.Windows.Controls;

namespace RalmeNix.GeneralFile.Control
{
    /// <summary>
    /// The add-in's check box (the handwriting tool bar's language and pen switches).
    /// </summary>
    public class GeneralCheckBox : CheckBox
    {
    }
}
