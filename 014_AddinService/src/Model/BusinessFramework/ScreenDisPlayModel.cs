/*
 * Holds a display width and height as integers, both set to zero by the constructor.
 */
namespace AddinService.Model.BusinessFramework
{
    public class ScreenDisplayModel
    {
        public ScreenDisplayModel()
        {
            PelsWidth = 0;
            PelsHeight = 0;
        }

        public int PelsWidth { get; set; }

        public int PelsHeight { get; set; }
    }
}
