namespace TWPaperImport.Model
{
    /// <summary>
    /// What the add-in hands the client for an import: the saved copy of the document, the name of
    /// the document, and the ini file whose first byte the client sets when it took the import.
    /// </summary>
    public class InterMsgModel
    {
        public string filePath { get; set; }
        public string fileName { get; set; }
        public string iniPath { get; set; }
    }
}
