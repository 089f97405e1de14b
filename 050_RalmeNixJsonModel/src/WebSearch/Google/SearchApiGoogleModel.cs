using System.Collections.Generic;

namespace RalmeNix.JsonModel.WebSearch.Google.SearchApiGoogleModel
{
    /// <summary>
    /// Reply of the Google custom search: the hits are in items.
    /// </summary>
    public class RootObject
    {
        public List<Item> items { get; set; }
    }

    /// <summary>
    /// One hit; image is set only for image searches.
    /// </summary>
    public class Item
    {
        public string title { get; set; }
        public string link { get; set; }
        public string displayLink { get; set; }
        public string snippet { get; set; }
        public string mime { get; set; }
        public Image image { get; set; }
    }

    public class Image
    {
        public string thumbnailLink { get; set; }
        public long byteSize { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }
}
