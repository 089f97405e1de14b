namespace RalmeNix.PinYinHelper.Entity
{
    /// <summary>
    /// A recognized Chinese character with its pinyin.
    /// </summary>
    public class WordModel
    {
        public string Word { get; set; }

        public string PinYin { get; set; }
    }
}
