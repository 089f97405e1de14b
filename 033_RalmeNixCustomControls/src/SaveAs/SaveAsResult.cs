/*
 * Holds a save-as outcome: the entered name, the chosen share value, and the close status.
 */
namespace RalmeNix.CustomControls.SaveAs
{
    public class SaveAsResult
    {
        public string Name { get; set; }

        public string Share { get; set; }

        public SaveAsStatus Status { get; set; }
    }
}
