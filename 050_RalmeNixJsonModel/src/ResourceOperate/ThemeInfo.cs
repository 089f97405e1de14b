/*
 * Carries a single theme id string and no other data.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public class ThemeInfo
    {
        public string themeid { get; set; }
    }
}
