/*
 * Holds three string settings, set once through the constructor and editable afterwards through
 * public setters.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    public class Background
    {
        public Background(string colour, string width, string bckGround)
        {

            Colour = colour;
            Width = width;
            BckGround = bckGround;

        }

        public string Colour { get; set; }
        public string Width { get; set; }
        public string BckGround { get; set; }
    }
}
