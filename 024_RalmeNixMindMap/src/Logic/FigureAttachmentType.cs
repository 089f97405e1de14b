namespace RalmeNix.MindMap.Logic
{
    /// <summary>
    /// Values of FigureAttachmentInfo.figureAttachmentType: 0 is a picture stored in the map's own
    /// Attachments\Image folder (local), 1 a resource on the server.
    /// </summary>
    public static class FigureAttachmentType
    {
        public const int Image = 0;
    }
}
