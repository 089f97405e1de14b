namespace WpfWebControl.model
{
    /// <summary>
    /// A page's request to open a resource in a player (exePlugPlayer(type, jsonStr)).
    /// </summary>
    public class exePlugPlayerJson
    {
        public EpubResourceType type;
        public string filePath;
        public string fileName;
        /// <summary>Where the page wants the player; null opens it as a dialog.</summary>
        public playerPosition position;
    }

    /// <summary>The player's box on the page, in page pixels.</summary>
    public class playerPosition
    {
        public double left;
        public double top;
        public double width;
        public double height;
    }

    public enum EpubResourceType
    {
        epub,
        player2,
        player5,
        player6
    }
}
