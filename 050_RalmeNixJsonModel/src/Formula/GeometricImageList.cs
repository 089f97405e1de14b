/*
 * Holds one geometric image entry: an id, a display name, image and source file paths with their
 * URL forms, and a TextColor flag. The id and TextColor setters return early when the new value
 * equals the current one, so assigning the same value again changes nothing.
 */
namespace RalmeNix.JsonModel.Formula
{
    public class GeometricImageList
    {
        private string _id;
        private bool _textColor;

        public string id
        {
            get => 
                this._id;
            set
            {
                if (this._id == value)
                {
                    return;
                }
                this._id = value;
            }
        }

        public string imageFilePath { get; set; }

        public string imagePathUrl { get; set; }

        public string name { get; set; }

        public string sourceFilePath { get; set; }

        public string sourceFilePathUrl { get; set; }

        public bool TextColor
        {
            get => 
                this._textColor;
            set
            {
                if (this._textColor == value)
                {
                    return;
                }
                this._textColor = value;
            }
        }
    }
}
