// The strings of Resource.resx (Chinese) and Resource.en.resx (English), looked up for the UI
// culture the add-in takes from Word's UI language.
using System.Globalization;
using System.Resources;

namespace TWPaperImport
{
    public static class Resource
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return _resourceManager ?? (_resourceManager = new ResourceManager("TWPaperImport.Resource", typeof(Resource).Assembly)); }
        }

        /// <summary>The culture to look up; null means the thread's UI culture.</summary>
        public static CultureInfo Culture { get; set; }

        public static string TwPaperImport_AddinName { get { return ResourceManager.GetString("TwPaperImport_AddinName", Culture); } }
        public static string TwPaperImport_Opr { get { return ResourceManager.GetString("TwPaperImport_Opr", Culture); } }
        public static string TwPaperImport_Format { get { return ResourceManager.GetString("TwPaperImport_Format", Culture); } }
        public static string TwPaperImport_FormatTip { get { return ResourceManager.GetString("TwPaperImport_FormatTip", Culture); } }
        public static string TwPaperImport_Check { get { return ResourceManager.GetString("TwPaperImport_Check", Culture); } }
        public static string TwPaperImport_CheckTip { get { return ResourceManager.GetString("TwPaperImport_CheckTip", Culture); } }
        public static string TwPaperImport_Import { get { return ResourceManager.GetString("TwPaperImport_Import", Culture); } }
        public static string TwPaperImport_ImportTip { get { return ResourceManager.GetString("TwPaperImport_ImportTip", Culture); } }
        public static string TwPaperImport_FormatSetting { get { return ResourceManager.GetString("TwPaperImport_FormatSetting", Culture); } }
        public static string TwPaperImport_QuestionType { get { return ResourceManager.GetString("TwPaperImport_QuestionType", Culture); } }
        public static string TwPaperImport_QuestionTypeTip { get { return ResourceManager.GetString("TwPaperImport_QuestionTypeTip", Culture); } }
        public static string TwPaperImport_Option { get { return ResourceManager.GetString("TwPaperImport_Option", Culture); } }
        public static string TwPaperImport_OptionTip { get { return ResourceManager.GetString("TwPaperImport_OptionTip", Culture); } }
        public static string TwPaperImport_Answer { get { return ResourceManager.GetString("TwPaperImport_Answer", Culture); } }
        public static string TwPaperImport_AnswerTip { get { return ResourceManager.GetString("TwPaperImport_AnswerTip", Culture); } }
        public static string TwPaperImport_Analyse { get { return ResourceManager.GetString("TwPaperImport_Analyse", Culture); } }
        public static string TwPaperImport_AnalyseTip { get { return ResourceManager.GetString("TwPaperImport_AnalyseTip", Culture); } }
        public static string TwPaperImport_Score { get { return ResourceManager.GetString("TwPaperImport_Score", Culture); } }
        public static string TwPaperImport_ScoreTip { get { return ResourceManager.GetString("TwPaperImport_ScoreTip", Culture); } }
        public static string TwPaperImport_Difficulty { get { return ResourceManager.GetString("TwPaperImport_Difficulty", Culture); } }
        public static string TwPaperImport_DifficultyTip { get { return ResourceManager.GetString("TwPaperImport_DifficultyTip", Culture); } }
        public static string TwPaperImport_Choice { get { return ResourceManager.GetString("TwPaperImport_Choice", Culture); } }
        public static string TwPaperImport_ChoiceTip { get { return ResourceManager.GetString("TwPaperImport_ChoiceTip", Culture); } }
        public static string TwPaperImport_ShortAnswer { get { return ResourceManager.GetString("TwPaperImport_ShortAnswer", Culture); } }
        public static string TwPaperImport_ShortAnswerTip { get { return ResourceManager.GetString("TwPaperImport_ShortAnswerTip", Culture); } }
        public static string TwPaperImport_Judge { get { return ResourceManager.GetString("TwPaperImport_Judge", Culture); } }
        public static string TwPaperImport_JudgeTip { get { return ResourceManager.GetString("TwPaperImport_JudgeTip", Culture); } }
        public static string TwPaperImport_FillBlank { get { return ResourceManager.GetString("TwPaperImport_FillBlank", Culture); } }
        public static string TwPaperImport_FillBlankTip { get { return ResourceManager.GetString("TwPaperImport_FillBlankTip", Culture); } }
        public static string TwPaperImport_Comprehensive { get { return ResourceManager.GetString("TwPaperImport_Comprehensive", Culture); } }
        public static string TwPaperImport_ComprehensiveTip { get { return ResourceManager.GetString("TwPaperImport_ComprehensiveTip", Culture); } }
        public static string TwPaperImport_Other { get { return ResourceManager.GetString("TwPaperImport_Other", Culture); } }
        public static string TwPaperImport_ClearFormat { get { return ResourceManager.GetString("TwPaperImport_ClearFormat", Culture); } }
        public static string TwPaperImport_ClearFormatTip { get { return ResourceManager.GetString("TwPaperImport_ClearFormatTip", Culture); } }
        public static string TwPaperImport_SetBlank { get { return ResourceManager.GetString("TwPaperImport_SetBlank", Culture); } }
        public static string TwPaperImport_SetBlankTip { get { return ResourceManager.GetString("TwPaperImport_SetBlankTip", Culture); } }
        public static string TwPaperImport_BatchChange { get { return ResourceManager.GetString("TwPaperImport_BatchChange", Culture); } }
        public static string TwPaperImport_BatchChangeTip { get { return ResourceManager.GetString("TwPaperImport_BatchChangeTip", Culture); } }
        public static string TwPaperImport_BatchChangeTitle { get { return ResourceManager.GetString("TwPaperImport_BatchChangeTitle", Culture); } }
        public static string TwPaperImport_ViewTemplate { get { return ResourceManager.GetString("TwPaperImport_ViewTemplate", Culture); } }
        public static string TwPaperImport_ViewTemplateTip { get { return ResourceManager.GetString("TwPaperImport_ViewTemplateTip", Culture); } }
        public static string TwPaperImport_About { get { return ResourceManager.GetString("TwPaperImport_About", Culture); } }
        public static string TwPaperImport_AboutTip { get { return ResourceManager.GetString("TwPaperImport_AboutTip", Culture); } }
        public static string TwPaperImport_Promt { get { return ResourceManager.GetString("TwPaperImport_Promt", Culture); } }
        public static string TwPaperImport_FormatBeforeCheck { get { return ResourceManager.GetString("TwPaperImport_FormatBeforeCheck", Culture); } }
        public static string TwPaperImport_FormatFirst { get { return ResourceManager.GetString("TwPaperImport_FormatFirst", Culture); } }
        public static string TwPaperImport_OpenAiClass { get { return ResourceManager.GetString("TwPaperImport_OpenAiClass", Culture); } }
        public static string TwPaperImport_ChooseBlankQuestion { get { return ResourceManager.GetString("TwPaperImport_ChooseBlankQuestion", Culture); } }
        public static string TwPaperImport_SelectType { get { return ResourceManager.GetString("TwPaperImport_SelectType", Culture); } }
        public static string TwPaperImport_NoTemplate { get { return ResourceManager.GetString("TwPaperImport_NoTemplate", Culture); } }
        public static string TwPaperImport_ErrorOccured { get { return ResourceManager.GetString("TwPaperImport_ErrorOccured", Culture); } }
        public static string TwPaperImport_ReplaceWith { get { return ResourceManager.GetString("TwPaperImport_ReplaceWith", Culture); } }
        public static string TwPaperImport_OK { get { return ResourceManager.GetString("TwPaperImport_OK", Culture); } }
        public static string TwPaperImport_Cancel { get { return ResourceManager.GetString("TwPaperImport_Cancel", Culture); } }
        public static string TwPaperImport_Processing { get { return ResourceManager.GetString("TwPaperImport_Processing", Culture); } }
        public static string TwPaperImport_Version { get { return ResourceManager.GetString("TwPaperImport_Version", Culture); } }
    }
}
