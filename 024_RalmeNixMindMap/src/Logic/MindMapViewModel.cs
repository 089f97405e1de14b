using System.IO;

namespace RalmeNix.MindMap.Logic
{
    /// <summary>
    /// The folders a map keeps under its data folder, which is packed as the root of the .zip_mm:
    /// snapshot\snapshot.jpg (the server turns ".../abc.zip_mm" into ".../abc/snapshot/snapshot.jpg")
    /// and Attachments\Image\ for its pictures.
    /// </summary>
    public static class MindMapViewModel
    {
        /// <summary>Creates dataDir\snapshot and returns the snapshot file path in it.</summary>
        public static string CreateSnapShotPath(string dataDir)
        {
            string dir = Path.Combine(dataDir, "snapshot");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "snapshot.jpg");
        }

        /// <summary>Creates dataDir\Attachments\Image and returns it with a trailing separator.</summary>
        public static string CreateImageAttchmentsPath(string dataDir)
        {
            string dir = Path.Combine(dataDir, "Attachments", "Image");
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }
    }
}
