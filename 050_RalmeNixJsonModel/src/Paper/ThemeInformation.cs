/*
 * Holds one theme ID as a plain string, with no logic.
 */
namespace RalmeNix.JsonModel.Paper
{
    public class ThemeInformation
    {
        /// <summary>
        /// ID-专题Id
        /// </summary>
        public string themeId { get; set; }       
    }
}
