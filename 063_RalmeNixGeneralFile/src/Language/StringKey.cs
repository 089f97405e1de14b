using System.Windows;

namespace RalmeNix.GeneralFile.Language
{
    /// <summary>
    /// The add-in's texts by key, looked up on every read in the language dictionary that
    /// AddIn.Start merged (Language/zh_CN.xaml or en_US.xaml).
    /// </summary>
    internal class StringKey : FrameworkElement
    {
        public string GeneralFile_ContentIsNull
        {
            get { return this.TryFindResource("GeneralFile_ContentIsNull").ToString(); }
        }
        public string GeneralFile_OfficeCantSave
        {
            get { return this.TryFindResource("GeneralFile_OfficeCantSave").ToString(); }
        }
        public string GeneralFile_OpenFileError
        {
            get { return this.TryFindResource("GeneralFile_OpenFileError").ToString(); }
        }
        public string GeneralFile_ResultIsNull
        {
            get { return this.TryFindResource("GeneralFile_ResultIsNull").ToString(); }
        }
        public string GeneralFile_ScanCapture_Capture
        {
            get { return this.TryFindResource("GeneralFile_ScanCapture_Capture").ToString(); }
        }
        public string GeneralFile_VocabularyAnimation
        {
            get { return this.TryFindResource("GeneralFile_VocabularyAnimation").ToString(); }
        }
    }
}
