using System.Windows;

namespace RalmeNix.QuestionImport.Language
{
    /// <summary>
    /// The add-in's texts, read from /RalmeNix.QuestionImport;component/Language/{zh_CN|en_US}.xaml,
    /// which the add-in's Start merges into the application's resources.
    /// </summary>
    internal class StringKey : FrameworkElement
    {
        public string QuestionImport_AnalyzingFormula
        {
            get { return this.TryFindResource("QuestionImport_AnalyzingFormula").ToString(); }
        }

        public string QuestionImport_AnalyzingPictures
        {
            get { return this.TryFindResource("QuestionImport_AnalyzingPictures").ToString(); }
        }

        public string QuestionImport_AnalyzingTable
        {
            get { return this.TryFindResource("QuestionImport_AnalyzingTable").ToString(); }
        }

        public string QuestionImport_Analyzingquestions
        {
            get { return this.TryFindResource("QuestionImport_Analyzingquestions").ToString(); }
        }

        public string QuestionImport_Analyzingthetextformat
        {
            get { return this.TryFindResource("QuestionImport_Analyzingthetextformat").ToString(); }
        }

        public string QuestionImport_BeginWriteLog
        {
            get { return this.TryFindResource("QuestionImport_BeginWriteLog").ToString(); }
        }

        public string QuestionImport_Cancelling
        {
            get { return this.TryFindResource("QuestionImport_Cancelling").ToString(); }
        }

        public string QuestionImport_CheckingTemporaryDic
        {
            get { return this.TryFindResource("QuestionImport_CheckingTemporaryDic").ToString(); }
        }

        public string QuestionImport_CompleteAnalyzeDoc
        {
            get { return this.TryFindResource("QuestionImport_CompleteAnalyzeDoc").ToString(); }
        }

        public string QuestionImport_CopyDoc
        {
            get { return this.TryFindResource("QuestionImport_CopyDoc").ToString(); }
        }

        public string QuestionImport_Dealingwithspecialsymbols
        {
            get { return this.TryFindResource("QuestionImport_Dealingwithspecialsymbols").ToString(); }
        }

        public string QuestionImport_DocIsEmpty
        {
            get { return this.TryFindResource("QuestionImport_DocIsEmpty").ToString(); }
        }

        public string QuestionImport_FailToOpenDoc
        {
            get { return this.TryFindResource("QuestionImport_FailToOpenDoc").ToString(); }
        }

        public string QuestionImport_FailedtoAnalyzeDoc
        {
            get { return this.TryFindResource("QuestionImport_FailedtoAnalyzeDoc").ToString(); }
        }

        public string QuestionImport_Fraction
        {
            get { return this.TryFindResource("QuestionImport_Fraction").ToString(); }
        }

        public string QuestionImport_NoAnalyzingquestions
        {
            get { return this.TryFindResource("QuestionImport_NoAnalyzingquestions").ToString(); }
        }

        public string QuestionImport_NoTemplateDocument
        {
            get { return this.TryFindResource("QuestionImport_NoTemplateDocument").ToString(); }
        }

        public string QuestionImport_Obtainingblanksofthegapfillingquestion
        {
            get { return this.TryFindResource("QuestionImport_Obtainingblanksofthegapfillingquestion").ToString(); }
        }

        public string QuestionImport_Preformattingthedocument
        {
            get { return this.TryFindResource("QuestionImport_Preformattingthedocument").ToString(); }
        }

        public string QuestionImport_PreparingDisplayQuestions
        {
            get { return this.TryFindResource("QuestionImport_PreparingDisplayQuestions").ToString(); }
        }

        public string QuestionImport_ReleasingRes
        {
            get { return this.TryFindResource("QuestionImport_ReleasingRes").ToString(); }
        }

        public string QuestionImport_Root
        {
            get { return this.TryFindResource("QuestionImport_Root").ToString(); }
        }

        public string QuestionImport_SelectDocumentFirst
        {
            get { return this.TryFindResource("QuestionImport_SelectDocumentFirst").ToString(); }
        }

        public string QuestionImport_StartingTheWord
        {
            get { return this.TryFindResource("QuestionImport_StartingTheWord").ToString(); }
        }
    }
}
