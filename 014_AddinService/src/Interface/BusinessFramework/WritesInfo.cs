/*
 * Holds one text cell: a column span, a bold flag and the text, which default to span 1, not bold
 * and empty.
 */
namespace AddinService.Interface.BusinessFramework
{
    public class WritesInfo
    {
        public int crossColumns;
        public bool isBlod;
        public string text;
        public WritesInfo()
        {
            this.crossColumns = 1;
            this.isBlod = false;
            this.text = "";
        }

    }
}
