namespace RalmeNix.MindMap.Model.XMind
{
    /// <summary>
    /// One file-entry of an XMind package's META-INF/manifest.xml: its full-path and media-type
    /// attributes.
    /// </summary>
    public class ManifestMetaInfo
    {
        public string FullPath { get; set; }

        public string MediaType { get; set; }
    }
}
