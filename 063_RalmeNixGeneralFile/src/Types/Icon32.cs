namespace RalmeNix.GeneralFile.Types
{
    /// <summary>
    /// The add-in's own 32-pixel file icons (Resources/Icon32/*.png), one per file type.
    /// </summary>
    public enum Icon32
    {
        UNKNOW,
        APK,
        DOC,
        GIF,
        JAR,
        JPEG,
        JPG,
        PDF,
        PNG,
        SWF,
        TXT,
        ZIP,
        M4A,
        MP3,
        NOTE,
        MP4,
        OGG,
        THREE_GP,
        TS,
        VOB,
        AVI,
        RMVB,
        FLV,
        EXE,
        PPT,
        PPTX,
        XLS,
        BMP
    }
}
