/*
 * Exposes the question module's localized UI texts as read-only string properties. Each property
 * looks up the resource whose key is exactly its own name and returns that resource as text. The
 * class derives from FrameworkElement, which supplies TryFindResource. Nothing is cached, so every
 * read searches the resources again and a changed dictionary shows up on the next read. No
 * property has a setter, so OnPropertyChanged is the only way this class prompts bound targets to
 * read again. A key that no reachable dictionary defines makes its getter throw.
 */
namespace RalmeNix.Question.Language
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Internal, since no access modifier is given. A default-constructed instance has no parent
    /// and an empty Resources collection. Unless it is added to an element tree, TryFindResource
    /// goes straight on to Application.Resources and then to theme and system resources.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region common module string
        /// <summary>
        /// The 15 is only part of the key text; this getter applies no count of any kind.
        /// </summary>
        public string msg_QuestionItemThan15
        {
            get
            {
                // TryFindResource yields null for an absent key, so this ToString call throws
                // NullReferenceException instead of returning fallback text. A dictionary without
                // msg_QuestionItemThan15 makes every read of this property fail.
                return TryFindResource("msg_QuestionItemThan15").ToString();
            }
        }

        public string msg_Note1
        {
            get
            {
                // When the resource is a string, ToString returns it unchanged. A non-string
                // resource under this key would come back as that object's ToString result; for a
                // type that doesn't override ToString, that is its full type name.
                return TryFindResource("msg_Note1").ToString();
            }
        }
        
        public string msg_Title
        {
            get
            {
                // Lookup stops at the first match going outward. An msg_Title entry in this
                // element's own Resources would win over one in Application.Resources.
                return TryFindResource("msg_Title").ToString();
            }
        }
       
      
        /// <summary>
        /// msg_Note2 reads its own key, separate from msg_Note1. The digits are plain key text, so
        /// changing one entry leaves the other untouched.
        /// </summary>
        public string msg_Note2
        {
            get
            {
                return TryFindResource("msg_Note2").ToString();
            }
        }
        

        public string msg_AddQuestion
        {
            get
            {
                // The property name and the literal key are written separately. Every property
                // here keeps them identical, and a rename has to change both for that to stay
                // true.
                return TryFindResource("msg_AddQuestion").ToString();
            }
        }
        
        public string msg_Draft
        {
            get
            {
                // Example: if msg_Draft is a string in Application.Resources, each read returns
                // it. After that dictionary is replaced with one holding a different msg_Draft,
                // the next read returns the new text.
                return TryFindResource("msg_Draft").ToString();
            }
        }
        

        public string msg_PrimaryPending
        {
            get
            {
                return TryFindResource("msg_PrimaryPending").ToString();
            }
        }
        

        public string msg_SelectQuestionTypeLevel
        {
            get
            {
                // Each read runs a full resource search. Code that reads this property repeatedly
                // repeats the search each time, since no value is stored.
                return TryFindResource("msg_SelectQuestionTypeLevel").ToString();
            }
        }
        

        public string msg_InputCorrectScore
        {
            get
            {
                // Nothing is looked up at construction. A dictionary loaded after this object is
                // created is still found on the first read.
                return TryFindResource("msg_InputCorrectScore").ToString();
            }
        }
        
        public string msg_ConnectionProblem
        {
            get
            {
                return TryFindResource("msg_ConnectionProblem").ToString();
            }
        }


        public string msg_RequireFailed
        {
            get
            {
                // The getter catches nothing, so an exception thrown here surfaces to whatever
                // code or binding reads the property.
                return TryFindResource("msg_RequireFailed").ToString();
            }
        }
        

        public string msg_NoAnswerReturned
        {
            get
            {
                return TryFindResource("msg_NoAnswerReturned").ToString();
            }
        }
        

        public string msg_MultiOption
        {
            get
            {

                // Keys are compared as whole strings, so msg_MultiOption and msg_SingleOption
                // never resolve to each other's entry even though most of their text is shared.
                return TryFindResource("msg_MultiOption").ToString();
            }
        }
        

        public string msg_SingleOption
        {
            get
            {
                return TryFindResource("msg_SingleOption").ToString();
            }
        }


        public string msg_DelQuestion
        {
            get
            {
                return TryFindResource("msg_DelQuestion").ToString();
            }
        }
        

        public string msg_AddQuestionAndCopy
        {
            get
            {
                return TryFindResource("msg_AddQuestionAndCopy").ToString();
            }
        }
        
        /// <summary>
        /// The obj_ and cmd_ prefixes are only part of the key text; those getters use the same
        /// lookup as the msg_ ones.
        /// </summary>
        public string obj_Abcd
        {
            get
            {
                return TryFindResource("obj_Abcd").ToString();
            }
        }
        public string obj_Numeral
        {
            get
            {
                return TryFindResource("obj_Numeral").ToString();
            }
        }
        public string obj_RomanNumeral
        {
            get
            {
                return TryFindResource("obj_RomanNumeral").ToString();
            }
        }
        public string msg_Analyse
        {
            get
            {
                // Only a dictionary key equal to the string "msg_Analyse" is found here, because
                // lookup compares keys by equality. An entry stored under a key of another type is
                // never matched.
                return TryFindResource("msg_Analyse").ToString();
            }
        }

        public string msg_ChooseSubjects
        {
            get
            {
                return TryFindResource("msg_ChooseSubjects").ToString();
            }
        }

        public string msg_TestFailed
        {
            get
            {
                // If neither the element's own resources nor the application's define the key, the
                // search still checks theme and system resources before returning null.
                return TryFindResource("msg_TestFailed").ToString();
            }
        }
        

        public string msg_SelectKnowledgeList
        {
            get
            {
                return TryFindResource("msg_SelectKnowledgeList").ToString();
            }
        }
        

        public string msg_PleaseSelectKnowledge
        {
            get
            {
                return TryFindResource("msg_PleaseSelectKnowledge").ToString();
            }
        }
        

        public string msg_NoCorrespondingKnowledgee
        {
            get
            {
                // Key text is matched exactly, including the final doubled e. The dictionary entry
                // needs the same spelling, as msg_ProhibitOperatione does below.
                return TryFindResource("msg_NoCorrespondingKnowledgee").ToString();
            }
        }
        
        public string msg_QueryOperation
        {
            get
            {
                return TryFindResource("msg_QueryOperation").ToString();
            }
        }
        

        public string msg_ProhibitOperatione
        {
            get
            {
                return TryFindResource("msg_ProhibitOperatione").ToString();
            }
        }
        

        public string msg_RemoveColumns
        {
            get
            {
                return TryFindResource("msg_RemoveColumns").ToString();
            }
        }
        

        /// <summary>
        /// msg_AddColumns further down reads a different key from this one. Each getter resolves
        /// only its own literal, so one can succeed while the other throws.
        /// </summary>
        public string msg_AddColums
        {
            get
            {
                return TryFindResource("msg_AddColums").ToString();
            }
        }
        

        public string msg_PictureSaveFlowdocument
        {
            get
            {
                return TryFindResource("msg_PictureSaveFlowdocument").ToString();
            }
        }
        
        public string msg_DeleteFile
        {
            get
            {
                return TryFindResource("msg_DeleteFile").ToString();
            }
        }
        
        public string msg_QuestionNumber
        {
            get
            {
                // No formatting is applied; any placeholders in the stored text come back
                // untouched for the caller to fill.
                return TryFindResource("msg_QuestionNumber").ToString();
            }
        }
        

        public string msg_TheCurrentVersion
        {
            get
            {
                return TryFindResource("msg_TheCurrentVersion").ToString();
            }
        }
        

        public string msg_QuestionLoadFaild
        {
            get
            {
                return TryFindResource("msg_QuestionLoadFaild").ToString();
            }
        }
        

        public string msg_DetailsAsFollows
        {
            get
            {
                return TryFindResource("msg_DetailsAsFollows").ToString();
            }
        }
        

        public string msg_SaveQuestionsFailed
        {
            get
            {
                // No culture is involved in the lookup. Which language comes back depends only on
                // which dictionary currently holds the key.
                return TryFindResource("msg_SaveQuestionsFailed").ToString();
            }
        }
        

        public string msg_QuestionBackground
        {
            get
            {
                return TryFindResource("msg_QuestionBackground").ToString();
            }
        }
        

        public string msg_PleaseUpdateFile
        {
            get
            {
                return TryFindResource("msg_PleaseUpdateFile").ToString();
            }
        }

        

        public string msg_StandardPronunciation
        {
            get
            {
                return TryFindResource("msg_StandardPronunciation").ToString();
            }
        }
        

        public string msg_SetStandardPronunciation
        {
            get
            {
                // The three Pronunciation keys resolve independently. A dictionary lacking one of
                // them makes only that getter throw.
                return TryFindResource("msg_SetStandardPronunciation").ToString();
            }
        }
        

        public string msg_NoStandardPronunciation
        {
            get
            {
                return TryFindResource("msg_NoStandardPronunciation").ToString();
            }
        }
        

        public string msg_UnsatisfactoryQuestionsPaper
        {
            get
            {
                return TryFindResource("msg_UnsatisfactoryQuestionsPaper").ToString();
            }
        }
        

        public string msg_GeneratingAudioAttachment
        {
            get
            {
                return TryFindResource("msg_GeneratingAudioAttachment").ToString();
            }
        }
        

        public string msg_SelectGameTemplate
        {
            get
            {
                return TryFindResource("msg_SelectGameTemplate").ToString();
            }
        }
        

        public string msg_QuestionsSelectedFail
        {
            get
            {
                return TryFindResource("msg_QuestionsSelectedFail").ToString();
            }
        }
        

        public string msg_GameExerciseReleaseAgain
        {
            get
            {
                return TryFindResource("msg_GameExerciseReleaseAgain").ToString();
            }
        }


        /// <summary>
        /// These are instance properties. Two StringKey objects placed in different element trees
        /// can return different text for obj_VoteScore, since each search starts from its own
        /// element.
        /// </summary>
        public string obj_VoteScore
        {
            get
            {
                return TryFindResource("obj_VoteScore").ToString();
            }
        }

        public string msg_CannotSaveQuestions
        {
            get
            {
                return TryFindResource("msg_CannotSaveQuestions").ToString();
            }
        }

        public string msg_CellorRowWrong
        {
            get
            {
                return TryFindResource("msg_CellorRowWrong").ToString();
            }
        }

        public string msg_EnteredIncorrectly
        {
            get
            {
                return TryFindResource("msg_EnteredIncorrectly").ToString();
            }
        }
        

        public string msg_PleaseInputAgain
        {
            get
            {
                return TryFindResource("msg_PleaseInputAgain").ToString();
            }
        }
        

        public string msg_ColumnsNumber10
        {
            get
            {
                // The 10 is key text only; nothing in this class limits a column count.
                return TryFindResource("msg_ColumnsNumber10").ToString();
            }
        }

        public string msg_QuestionClear
        {
            get
            {
                return TryFindResource("msg_QuestionClear").ToString();
            }
        }
        public string msg_RowNumber20
        {
            get
            {
                return TryFindResource("msg_RowNumber20").ToString();
            }
        }

        public string msg_LimitOperation
        {
            get
            {
                return TryFindResource("msg_LimitOperation").ToString();
            }
        }
        

        public string msg_Row20
        {
            get
            {
                // msg_Row, msg_Row20 and msg_RowNumber20 are three distinct keys, and none of them
                // is derived from another.
                return TryFindResource("msg_Row20").ToString();
            }
        }
        
        public string msg_ViceQuestion
        {
            get
            {
                return TryFindResource("msg_ViceQuestion").ToString();
            }
        }
        

        public string msg_QuestionKeyWord
        {
            get
            {
                return TryFindResource("msg_QuestionKeyWord").ToString();
            }
        }
        

        public string msg_QuestionSubjects
        {
            get
            {
                // msg_QuestionSubjects through msg_QuestionSemester are separate lookups. None is
                // computed from another, so each needs its own dictionary entry.
                return TryFindResource("msg_QuestionSubjects").ToString();
            }
        }
        

        public string msg_QuestionSection
        {
            get
            {
                return TryFindResource("msg_QuestionSection").ToString();
            }
        }
        

        public string msg_QuestionGrades
        {
            get
            {
                return TryFindResource("msg_QuestionGrades").ToString();
            }
        }
        
        public string msg_QuestionSemester
        {
            get
            {
                return TryFindResource("msg_QuestionSemester").ToString();
            }
        }
        
        public string msg_PleaseAddQuestions
        {
            get
            {
                return TryFindResource("msg_PleaseAddQuestions").ToString();
            }
        }
        

        public string msg_CopyQuestionsSuccess
        {
            get
            {
                return TryFindResource("msg_CopyQuestionsSuccess").ToString();
            }
        }
        
        public string msg_Row
        {
            get
            {
                return TryFindResource("msg_Row").ToString();
            }
        }
      
        public string msg_MsgPass
        {
            get
            {
                return TryFindResource("msg_MsgPass").ToString();
            }
        }
        

        public string msg_MsgNoPass
        {
            get
            {
                return TryFindResource("msg_MsgNoPass").ToString();
            }
        }
        

        public string msg_AnalyticTable
        {
            get
            {
                return TryFindResource("msg_AnalyticTable").ToString();
            }
        }
        

        public string msg_clipboardTable
        {
            get
            {
                return TryFindResource("msg_clipboardTable").ToString();
            }
        }

        public string msg_TableMaxRange
        {
            get
            {
                // Like every getter here, this returns text only and checks no table size itself.
                return TryFindResource("msg_TableMaxRange").ToString();
            }
        }


        public string msg_DocumentTransformation
        {
            get
            {
                return TryFindResource("msg_DocumentTransformation").ToString();
            }
        }


        public string msg_ValviRaZhuanYong
        {
            get
            {
                return TryFindResource("msg_ValviRaZhuanYong").ToString();
            }
        }

        public string msg_NoteMessage
        {
            get
            {
                return TryFindResource("msg_NoteMessage").ToString();
            }
        }

        public string msg_Filed
        {
            get
            {
                return TryFindResource("msg_Filed").ToString();
            }
        }

        public string msg_TooBigOrDamage
        {
            get
            {
                return TryFindResource("msg_TooBigOrDamage").ToString();
            }
        }

        public string cmd_Topics
        {
            get
            {
                return TryFindResource("cmd_Topics").ToString();
            }
        }


        public string cmd_Selected
        {
            get
            {
                return TryFindResource("cmd_Selected").ToString();
            }
        }
        

        public string msg_file_maxlength
        {
            get
            {
                // Case and underscores are matched as written, so msg_File_Max5 would be a
                // different key from msg_file_max5.
                return TryFindResource("msg_file_maxlength").ToString();
            }
        }
        

        public string msg_file_max5
        {
            get
            {
                return TryFindResource("msg_file_max5").ToString();
            }
        }

        public string msg_FormatTransError
        {
            get
            {
                return TryFindResource("msg_FormatTransError").ToString();
            }
        }


        public string msg_PictureAddressTransFailed
        {
            get
            {
                return TryFindResource("msg_PictureAddressTransFailed").ToString();
            }
        }


        public string msg_PictureSaveFailed
        {
            get
            {
                return TryFindResource("msg_PictureSaveFailed").ToString();
            }
        }


        public string msg_InitialFile
        {
            get
            {
                return TryFindResource("msg_InitialFile").ToString();
            }
        }


        public string msg_TransFile
        {
            get
            {
                return TryFindResource("msg_TransFile").ToString();
            }
        }


        public string msg_RealException
        {
            get
            {
                // This getter inspects no exception; it returns the stored text for its key like
                // the rest.
                return TryFindResource("msg_RealException").ToString();
            }
        }


        #endregion


        #region 标题
        /// <summary>
        /// Regions only group the source. Moving a property between regions changes neither its key
        /// nor its lookup.
        /// </summary>
        public string cmd_AndQuestionAndContinueMsg
        {
            get
            {
                return TryFindResource("cmd_AndQuestionAndContinueMsg").ToString();
            }
        }
        #endregion


        #region 题目管理
        public string Question_ManagerAddQuestionType
        {
            get
            {
                return TryFindResource("Question_ManagerAddQuestionType").ToString();
            }
        }

        public string Question_PleaseSelectedQuestionType
        {
            get
            {
                return TryFindResource("Question_PleaseSelectedQuestionType").ToString();
            }
        }

        public string Question_AddFileMostThree
        {
            get
            {
                // Question_AddFileMostThree, Question_AddNoteFileMostFive and
                // Question_UploadFileMostThree carry their numbers only in key text; nothing here
                // counts files.
                return TryFindResource("Question_AddFileMostThree").ToString();
            }
        }

        public string Question_AddNoteFileMostFive
        {
            get
            {
                return TryFindResource("Question_AddNoteFileMostFive").ToString();
            }
        }

        public string Question_AddSubjectAndSection
        {
            get
            {
                return TryFindResource("Question_AddSubjectAndSection").ToString();
            }
        }

        public string Question_Item
        {
            get
            {
                return TryFindResource("Question_Item").ToString();
            }
        }

        public string Question_Answer
        {
            get
            {
                return TryFindResource("Question_Answer").ToString();
            }
        }

        public string Question_UploadFileMostThree
        {
            get
            {
                return TryFindResource("Question_UploadFileMostThree").ToString();
            }
        }

        public string Question_Score
        {
            get
            {
                return TryFindResource("Question_Score").ToString();
            }
        }

        public string Question_Type
        {
            get
            {
                return TryFindResource("Question_Type").ToString();
            }
        }

        public string Question_SaveAndAdd
        {
            get
            {
                return TryFindResource("Question_SaveAndAdd").ToString();
            }
        }

        public string Question_QuestionSubmit
        {
            get
            {
                return TryFindResource("Question_QuestionSubmit").ToString();
            }
        }

        public string Question_SaveQuestion
        {
            get
            {
                return TryFindResource("Question_SaveQuestion").ToString();
            }
        }

        public string Question_GeneratingAudioFile
        {
            get
            {
                return TryFindResource("Question_GeneratingAudioFile").ToString();
            }
        }

        public string Question_ModifyQuestionFailed
        {
            get
            {
                return TryFindResource("Question_ModifyQuestionFailed").ToString();
            }
        }


        public string Question_CloseEditQuestion
        {
            get
            {
                return TryFindResource("Question_CloseEditQuestion").ToString();
            }
        }




        public string msg_AddColumns
        {
            get
            {
                // This is the counterpart of msg_AddColums above. Both exist as separate
                // properties with separate keys.
                return TryFindResource("msg_AddColumns").ToString();
            }
        }

        public string msg_QuestionsEdit
        {
            get
            {
                return TryFindResource("msg_QuestionsEdit").ToString();
            }
        }


        public string Question_OptionType
        {
            get
            {
                return TryFindResource("Question_OptionType").ToString();
            }
        }
        public string Question_EnglishCompositionTip
        {
            get
            {
                return TryFindResource("Question_EnglishCompositionTip").ToString();
            }
        }


        public string Question_GistMoreThan
        {
            get
            {
                return TryFindResource("Question_GistMoreThan").ToString();
            }
        }


        public string Question_Gist
        {
            get
            {
                // GistIndexConverter reads a Question_Gist member through
                // LanguageFactory.LanguageKeys to prefix each gist number.
                return TryFindResource("Question_Gist").ToString();
            }
        }
        public string Question_TextLength2
        {
            get
            {
                // The trailing 2 is part of the key; no length is measured here.
                return TryFindResource("Question_TextLength2").ToString();
            }
        }

#endregion


        #region INotifyPropertyChanged 成员

        /// <summary>
        /// 当一个属性发生改变的时候，触发该事件。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性改变触发该方法。
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Handlers run synchronously on the calling thread, and with no subscriber nothing
            // happens. Args with a null or empty property name tell WPF bindings that every
            // property may have changed, which makes them read these getters again.
            if (PropertyChanged != null)
            {
                //第一个参数：代表哪个对象发生的变化。
                //第二个参数：哪个属性发生了变化。
                PropertyChanged(this, e);
            }
        }
        #endregion

    }
}
