namespace AddinService.Model.BusinessFramework
{
    /// <summary>
    /// Property names are lowercase so they line up with the field names of the JSON media
    /// description being deserialized.
    /// </summary>
    public class MediaDetailInfo
    {
        public Stream[] streams { get; set; }
        public Format format { get; set; }
    }

    /// <summary>
    /// One stream of the media; duration is in seconds as text and may be empty.
    /// </summary>
    public class Stream
    {
        public string duration { get; set; }
        public Disposition disposition { get; set; }
        public Tags1 tags { get; set; }
    }

    /// <summary>
    /// The container: format_name lists the format names, separated by commas.
    /// </summary>
    public class Format
    {
        public string format_name { get; set; }
        public string duration { get; set; }
    }
    public class Disposition
    {
        /// <summary>
        /// The leading underscore lets the JSON field "default" map here, since default is a C#
        /// keyword.
        /// </summary>
        public long _default { get; set; }
        public long dub { get; set; }
        public long original { get; set; }
        public long comment { get; set; }
        public long lyrics { get; set; }
        public long karaoke { get; set; }
        public long forced { get; set; }
        public long hearing_impaired { get; set; }
        public long visual_impaired { get; set; }
        public long clean_effects { get; set; }
        public long attached_pic { get; set; }
    }

    /// <summary>
    /// Holds stream tags: language and handler name.
    /// </summary>
    public class Tags1
    {
        public string language { get; set; }
        public string handler_name { get; set; }
    }
}
