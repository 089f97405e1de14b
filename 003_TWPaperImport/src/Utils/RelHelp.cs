using System.Drawing;
using System.IO;

namespace TWPaperImport.Utils
{
    /// <summary>Reads the ribbon's images, embedded in the add-in as Resources/Images/&lt;id&gt;.png.</summary>
    public class RelHelp
    {
        public Image GetResourceImage(string imageId)
        {
            var name = "TWPaperImport.Resources.Images." + imageId + ".png";
            var stream = typeof(RelHelp).Assembly.GetManifestResourceStream(name);
            if (stream == null)
                throw new FileNotFoundException("The add-in holds no image " + imageId + ".", name);
            // Bitmap keeps reading its stream, so the stream stays open with it.
            return new Bitmap(stream);
        }
    }
}
