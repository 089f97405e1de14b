using System.Windows;

namespace RalmeNix.Formula.Language
{
    /// <summary>
    /// The add-in's texts, read from the language dictionary AddIn.Start loads
    /// (/RalmeNix.Formula;component/Language/*.xaml). One shared StringKey, made on first use.
    /// </summary>
    public static class LanguageFactory
    {
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }

    /// <summary>
    /// The formula editor's keys, beside the global ones it inherits (its view model reads both
    /// through one LanguageKeys). Each property looks its own name up as a resource key.
    /// </summary>
    public class StringKey : RalmeNix.GlobalLanguage.StringKey
    {
        public string Formula_CannotAccess
        {
            get { return TryFindResource("Formula_CannotAccess").ToString(); }
        }

        public string Formula_CannotFormulaServer
        {
            get { return TryFindResource("Formula_CannotFormulaServer").ToString(); }
        }

        public string Formula_ConstructionCompletion
        {
            get { return TryFindResource("Formula_ConstructionCompletion").ToString(); }
        }

        public string Formula_ContainChineseCharacters
        {
            get { return TryFindResource("Formula_ContainChineseCharacters").ToString(); }
        }

        public string Formula_DownloadError
        {
            get { return TryFindResource("Formula_DownloadError").ToString(); }
        }

        public string Formula_DownloadInstalled
        {
            get { return TryFindResource("Formula_DownloadInstalled").ToString(); }
        }

        public string Formula_GetDownloadFailedInfo
        {
            get { return TryFindResource("Formula_GetDownloadFailedInfo").ToString(); }
        }

        public string Formula_EnterFormula
        {
            get { return TryFindResource("Formula_EnterFormula").ToString(); }
        }

        public string Formula_EnterFormulaTitle
        {
            get { return TryFindResource("Formula_EnterFormulaTitle").ToString(); }
        }

        public string Formula_FinishedLoading
        {
            get { return TryFindResource("Formula_FinishedLoading").ToString(); }
        }

        public string Formula_GetFormulaDataError
        {
            get { return TryFindResource("Formula_GetFormulaDataError").ToString(); }
        }

        public string Formula_InstallationFileDoesNotExist
        {
            get { return TryFindResource("Formula_InstallationFileDoesNotExist").ToString(); }
        }

        public string Formula_InternetAccessError
        {
            get { return TryFindResource("Formula_InternetAccessError").ToString(); }
        }

        public string Formula_NoInstalledTip
        {
            get { return TryFindResource("Formula_NoInstalledTip").ToString(); }
        }

        public string Formula_SaveAs
        {
            get { return TryFindResource("Formula_SaveAs").ToString(); }
        }

        public string Formula_StartBuilding
        {
            get { return TryFindResource("Formula_StartBuilding").ToString(); }
        }

        public string Formula_UnableNetworkTip
        {
            get { return TryFindResource("Formula_UnableNetworkTip").ToString(); }
        }

        public string Formula_UnableToGetData
        {
            get { return TryFindResource("Formula_UnableToGetData").ToString(); }
        }

        public string Formula_UnableToLoadFile
        {
            get { return TryFindResource("Formula_UnableToLoadFile").ToString(); }
        }

        public string Formula_UnableToLoadFileDetails
        {
            get { return TryFindResource("Formula_UnableToLoadFileDetails").ToString(); }
        }

        public string Formula_UnableToObtainData
        {
            get { return TryFindResource("Formula_UnableToObtainData").ToString(); }
        }

        public string Formula_UnableToObtainDataDetail
        {
            get { return TryFindResource("Formula_UnableToObtainDataDetail").ToString(); }
        }

        public string Formula_UnableToReadResourceFile
        {
            get { return TryFindResource("Formula_UnableToReadResourceFile").ToString(); }
        }

        public string Formula_UnableToResolveTheFormula
        {
            get { return TryFindResource("Formula_UnableToResolveTheFormula").ToString(); }
        }
    }
}
