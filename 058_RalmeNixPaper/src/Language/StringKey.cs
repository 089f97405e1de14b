/*
 * Exposes localized text as read-only string properties that bindings or code can read by name.
 * Each getter passes a key spelled like its own property name to WPF resource lookup and converts
 * the result with ToString. Nothing is cached, so each read reflects the resource dictionaries
 * loaded at that moment. LanguageFactory builds the instance with a plain constructor, so it has
 * no parent element. Lookup therefore moves past its own Resources to application resources, then
 * theme and system resources. Bound views re-read these strings only when OnPropertyChanged is
 * raised.
 */
using System.ComponentModel;
using System.Resources;
using System.Windows;

namespace RalmeNix.Paper.Language
{
    /// <summary>
    /// Inheriting FrameworkElement supplies the TryFindResource method every getter calls.
    /// INotifyPropertyChanged makes the object usable as a binding source that can announce
    /// refreshes. No getter raises the event itself, so whoever replaces the dictionaries has to
    /// call OnPropertyChanged for open views to update.
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// Pattern shared by every getter below. TryFindResource returns the resource object, or
        /// null when no reachable dictionary defines the key. A string resource comes back
        /// unchanged from ToString, and any other object yields its own ToString text. A missing
        /// key makes the ToString call throw NullReferenceException; no fallback text is returned.
        /// </summary>
        public string msg_Advanced
        {
            get
            {

                // The search starts at this element's own Resources and then continues outward, so
                // an entry placed directly on this instance would win over the application-level
                // one.
                return this.TryFindResource("msg_Advanced").ToString();
            }
        }
        /// <summary>
        /// Because each read repeats the lookup, a string variable filled from this property keeps
        /// its old text after the dictionaries change. Only a fresh read returns the current entry.
        /// </summary>
        public string msg_Expansion
        {
            get
            {

                return this.TryFindResource("msg_Expansion").ToString();
            }
        }
        /// <summary>
        /// The property name and the quoted key serve different readers. Bindings and callers find
        /// the property by its name, while resource lookup sees only the quoted key. Either can be
        /// renamed, but each rename must be matched wherever that name is used: at binding paths
        /// for the property, or in the dictionaries for the key.
        /// </summary>
        public string msg_Competition
        {
            get
            {

                return this.TryFindResource("msg_Competition").ToString();
            }
        }
        /// <summary>
        /// String resource keys compare with ordinary case-sensitive equality, so a dictionary
        /// entry keyed msg_reward would not satisfy this lookup.
        /// </summary>
        public string msg_Reward
        {
            get
            {

                return this.TryFindResource("msg_Reward").ToString();
            }
        }
        /// <summary>
        /// This key is separate from Paper_Layer1 further down; the two entries are resolved
        /// independently and may hold different text.
        /// </summary>
        public string msg_LayerOne
        {
            get
            {

                return this.TryFindResource("msg_LayerOne").ToString();
            }
        }
        /// <summary>
        /// The dictionary value is returned verbatim, with no trimming, formatting or argument
        /// substitution. Anything composed around it is left to the caller.
        /// </summary>
        public string msg_LayerNameEmpty
        {
            get
            {

                return this.TryFindResource("msg_LayerNameEmpty").ToString();
            }
        }
        public string msg_LayerNameSame
        {
            get
            {

                return this.TryFindResource("msg_LayerNameSame").ToString();
            }
        }
        /// <summary>
        /// While this element has no parent, the entry has to be defined in application, theme or
        /// system resources. A definition inside one window's local resources is not reachable from
        /// here.
        /// </summary>
        public string msg_LeveledEdit
        {
            get
            {

                return this.TryFindResource("msg_LeveledEdit").ToString();
            }
        }
        public string msg_SelQuestionsTotal
        {
            get
            {

                return this.TryFindResource("msg_SelQuestionsTotal").ToString();
            }
        }
        /// <summary>
        /// LanguageFactory hands out a single instance, so every caller reading through
        /// LanguageFactory.LanguageKeys shares this lookup and sees the same text.
        /// </summary>
        public string msg_LayerDelete
        {
            get
            {

                return this.TryFindResource("msg_LayerDelete").ToString();
            }
        }
        public string msg_In
        {
            get
            {

                return this.TryFindResource("msg_In").ToString();
            }
        }
        /// <summary>
        /// Only exact matches count: msg_Layer does not find msg_LayerOne or msg_LayerDelete, which
        /// have their own getters.
        /// </summary>
        public string msg_Layer
        {
            get
            {

                return this.TryFindResource("msg_Layer").ToString();
            }
        }
        /// <summary>
        /// Like the others, this getter takes no arguments and carries no state of its own, so
        /// reading it has no side effects beyond the lookup.
        /// </summary>
        public string msg_NoticeObjectiveQuestions
        {
            get
            {

                return this.TryFindResource("msg_NoticeObjectiveQuestions").ToString();
            }
        }
        public string msg_NoticeFinishedSubjective
        {
            get
            {

                return this.TryFindResource("msg_NoticeFinishedSubjective").ToString();
            }
        }
        /// <summary>
        /// A non-string resource still comes back as text because ToString is applied. For example,
        /// an int 5 stored under this key returns "5".
        /// </summary>
        public string msg_PositiveInteger
        {
            get
            {

                return this.TryFindResource("msg_PositiveInteger").ToString();
            }
        }
        /// <summary>
        /// The cmd_ prefix is part of the key, so the dictionary must define cmd_QuestionTo. An
        /// entry named QuestionTo, or one with a different prefix, is not found.
        /// </summary>
        public string cmd_QuestionTo
        {
            get
            {

                return this.TryFindResource("cmd_QuestionTo").ToString();
            }
        }
        /// <summary>
        /// This key is distinct from Paper_AdvancingRules and msg_SetAdvancingRules; each getter
        /// reads only its own entry.
        /// </summary>
        public string msg_AdvancingRules
        {
            get
            {

                return this.TryFindResource("msg_AdvancingRules").ToString();
            }
        }
        /// <summary>
        /// The name differs from msg_Step1SelectedTemplate by a single word form. When a getter is
        /// copied to make a new one, both the property name and the quoted key must be changed
        /// together.
        /// </summary>
        public string msg_Step1SelectTemplate
        {
            get
            {

                return this.TryFindResource("msg_Step1SelectTemplate").ToString();
            }
        }
        public string msg_Step1SelectedTemplate
        {
            get
            {

                return this.TryFindResource("msg_Step1SelectedTemplate").ToString();
            }
        }
        public string msg_Step2SelectQuestion
        {
            get
            {

                return this.TryFindResource("msg_Step2SelectQuestion").ToString();
            }
        }
        /// <summary>
        /// The obj_ getters use the same lookup. Adding an entry means defining the key in the
        /// dictionaries and adding a getter whose quoted key matches it character for character.
        /// </summary>
        public string obj_QuestionSingleOptions
        {
            get
            {

                return this.TryFindResource("obj_QuestionSingleOptions").ToString();
            }
        }
        public string obj_QuestionMultipleOptions
        {
            get
            {

                return this.TryFindResource("obj_QuestionMultipleOptions").ToString();
            }
        }
        /// <summary>
        /// Reading several of these question-option labels in a row performs one separate lookup
        /// per property.
        /// </summary>
        public string obj_QuestionFillingOptions
        {
            get
            {

                return this.TryFindResource("obj_QuestionFillingOptions").ToString();
            }
        }
        public string obj_QuestionConnectionOptions
        {
            get
            {

                return this.TryFindResource("obj_QuestionConnectionOptions").ToString();
            }
        }
        public string obj_QuestionConnectionLine
        {
            get
            {

                return this.TryFindResource("obj_QuestionConnectionLine").ToString();
            }
        }
        public string obj_QuestionsSupported
        {
            get
            {

                return this.TryFindResource("obj_QuestionsSupported").ToString();
            }
        }
        public string obj_PleaseRightSelectQuestion
        {
            get
            {

                return this.TryFindResource("obj_PleaseRightSelectQuestion").ToString();
            }
        }
        /// <summary>
        /// The Paper_ prefix starts a long run of independent keys. Removing one dictionary entry
        /// breaks only the getter that names it, and only at the moment that getter is read.
        /// </summary>
        public string Paper_Passing
        {
            get
            {

                return this.TryFindResource("Paper_Passing").ToString();
            }
        }
        /// <summary>
        /// The trailing digit is part of the key, so this reads a different entry from
        /// Paper_NoQuestionSelected.
        /// </summary>
        public string Paper_NoQuestionSelected1
        {
            get
            {

                return this.TryFindResource("Paper_NoQuestionSelected1").ToString();
            }
        }
        public string Paper_SaveAs
        {
            get
            {

                return this.TryFindResource("Paper_SaveAs").ToString();
            }
        }
        /// <summary>
        /// Nothing here measures or limits any length; the getter only supplies the message text
        /// for a caller to show.
        /// </summary>
        public string Paper_GameNameTooLong
        {
            get
            {

                return this.TryFindResource("Paper_GameNameTooLong").ToString();
            }
        }
        /// <summary>
        /// This key spells Template, whereas Paper_SelectGameTemplete further down uses a different
        /// spelling. They are two separate entries, and neither lookup finds the other.
        /// </summary>
        public string Paper_PleaseSelectGameTemplate
        {
            get
            {

                return this.TryFindResource("Paper_PleaseSelectGameTemplate").ToString();
            }
        }
        public string Paper_PaperNameTooLong
        {
            get
            {

                return this.TryFindResource("Paper_PaperNameTooLong").ToString();
            }
        }
        /// <summary>
        /// The key uses exactly the letters shown here. The dictionary must spell it the same way,
        /// and changing the spelling on one side only turns every read into a
        /// NullReferenceException.
        /// </summary>
        public string Paper_AnserAndAnalyseFailed
        {
            get
            {

                return this.TryFindResource("Paper_AnserAndAnalyseFailed").ToString();
            }
        }
        public string Paper_PleasePaperFirst
        {
            get
            {

                return this.TryFindResource("Paper_PleasePaperFirst").ToString();
            }
        }
        public string Paper_NotSelectQuestions
        {
            get
            {

                return this.TryFindResource("Paper_NotSelectQuestions").ToString();
            }
        }
        /// <summary>
        /// This entry is paired in meaning with Paper_ExpandQuestion, but each is looked up on its
        /// own, and neither read affects the other.
        /// </summary>
        public string Paper_CollapseQuestion
        {
            get
            {

                return this.TryFindResource("Paper_CollapseQuestion").ToString();
            }
        }
        public string Paper_PleaseAddStage
        {
            get
            {

                return this.TryFindResource("Paper_PleaseAddStage").ToString();
            }
        }
        public string Paper_PleaseAddSubject
        {
            get
            {

                return this.TryFindResource("Paper_PleaseAddSubject").ToString();
            }
        }
        public string Paper_NoQuestionType
        {
            get
            {

                return this.TryFindResource("Paper_NoQuestionType").ToString();
            }
        }
        /// <summary>
        /// The key keeps the spelling shown, including the doubled t. It is resolved independently
        /// of its counterpart Paper_TheLastQuestionCannotMoveDown.
        /// </summary>
        public string Paper_TheFirstQuestionCannottMoveUp
        {
            get
            {

                return this.TryFindResource("Paper_TheFirstQuestionCannottMoveUp").ToString();
            }
        }
        public string Paper_TheLastQuestionCannotMoveDown
        {
            get
            {

                return this.TryFindResource("Paper_TheLastQuestionCannotMoveDown").ToString();
            }
        }
        public string Paper_DeleteQuestion
        {
            get
            {

                return this.TryFindResource("Paper_DeleteQuestion").ToString();
            }
        }
        public string Paper_EditQuestion
        {
            get
            {

                return this.TryFindResource("Paper_EditQuestion").ToString();
            }
        }
        /// <summary>
        /// This entry is separate from Paper_SelectedQuestion1 and Paper_SelectedSameQuestion
        /// despite the shared stem.
        /// </summary>
        public string Paper_SelectedQuestion
        {
            get
            {

                return this.TryFindResource("Paper_SelectedQuestion").ToString();
            }
        }
        public string Paper_SendBackSingly
        {
            get
            {

                return this.TryFindResource("Paper_SendBackSingly").ToString();
            }
        }
        public string Paper_PleaseFirstSendBack
        {
            get
            {

                return this.TryFindResource("Paper_PleaseFirstSendBack").ToString();
            }
        }
        public string Paper_PleaseQuestionSendBack
        {
            get
            {

                return this.TryFindResource("Paper_PleaseQuestionSendBack").ToString();
            }
        }
        public string Paper_FailedSendBackQuestion
        {
            get
            {

                return this.TryFindResource("Paper_FailedSendBackQuestion").ToString();
            }
        }
        public string Paper_SuccessSendBackQuestion
        {
            get
            {

                return this.TryFindResource("Paper_SuccessSendBackQuestion").ToString();
            }
        }
        /// <summary>
        /// Each read costs a resource search. Code that needs this text for many list rows can read
        /// it once into a local, for example one read instead of 200 for 200 rows, at the cost of
        /// missing a dictionary swap during that loop.
        /// </summary>
        public string Paper_Selected
        {
            get
            {

                return this.TryFindResource("Paper_Selected").ToString();
            }
        }
        public string Paper_GameName
        {
            get
            {

                return this.TryFindResource("Paper_GameName").ToString();
            }
        }
        public string Paper_ContinueSelect
        {
            get
            {

                return this.TryFindResource("Paper_ContinueSelect").ToString();
            }
        }
        /// <summary>
        /// Paper_TotalQuestions and Paper_TotalQuestion further down differ only by the final s and
        /// name separate entries.
        /// </summary>
        public string Paper_TotalQuestions
        {
            get
            {

                return this.TryFindResource("Paper_TotalQuestions").ToString();
            }
        }
        public string Paper_TotalScore
        {
            get
            {

                return this.TryFindResource("Paper_TotalScore").ToString();
            }
        }
        public string Paper_ProblematicQuestion
        {
            get
            {

                return this.TryFindResource("Paper_ProblematicQuestion").ToString();
            }
        }
        public string Paper_ReselectSelectedQuestion
        {
            get
            {

                return this.TryFindResource("Paper_ReselectSelectedQuestion").ToString();
            }
        }
        public string Paper_GameDemo
        {
            get
            {

                return this.TryFindResource("Paper_GameDemo").ToString();
            }
        }
        /// <summary>
        /// The extra blank lines in the getters from here through Paper_CloseCreatePaper change
        /// nothing; they behave exactly like the rest.
        /// </summary>
        public string Paper_Subject
        {

            get
            {


                return this.TryFindResource("Paper_Subject").ToString();

            }

        }
        public string Paper_TextbookChapter
        {

            get
            {


                return this.TryFindResource("Paper_TextbookChapter").ToString();

            }

        }
        public string Paper_BoutiquePaper
        {

            get
            {


                return this.TryFindResource("Paper_BoutiquePaper").ToString();

            }

        }
        public string Paper_Scope
        {

            get
            {


                return this.TryFindResource("Paper_Scope").ToString();

            }

        }
        public string Paper_BoutiqueQuestion
        {

            get
            {


                return this.TryFindResource("Paper_BoutiqueQuestion").ToString();

            }

        }
        public string Paper_SelectAllPapers
        {

            get
            {


                return this.TryFindResource("Paper_SelectAllPapers").ToString();

            }

        }
        /// <summary>
        /// This is one of several delete-related keys, alongside Paper_DeleteQuestion,
        /// Paper_DeleteQuestionSuccess, Paper_DeleteQuestionSelected and
        /// Paper_DeleteThoseQuestions, each resolved separately.
        /// </summary>
        public string Paper_DeleteQuestionRecovered
        {

            get
            {


                return this.TryFindResource("Paper_DeleteQuestionRecovered").ToString();

            }
        }
        public string Paper_DeleteQuestionSuccess
        {

            get
            {


                return this.TryFindResource("Paper_DeleteQuestionSuccess").ToString();

            }
        }
        public string Paper_SelectedTemplate
        {

            get
            {


                return this.TryFindResource("Paper_SelectedTemplate").ToString();

            }

        }
        public string Paper_AdvancingRules
        {

            get
            {


                return this.TryFindResource("Paper_AdvancingRules").ToString();

            }

        }
        public string Paper_SubjectiveQuestionsAllFinished
        {

            get
            {


                return this.TryFindResource("Paper_SubjectiveQuestionsAllFinished").ToString();

            }

        }
        public string Paper_PleaseQuestionComparison
        {

            get
            {


                return this.TryFindResource("Paper_PleaseQuestionComparison").ToString();

            }

        }
        public string Paper_PleaseSelectOnlyQuestion
        {

            get
            {


                return this.TryFindResource("Paper_PleaseSelectOnlyQuestion").ToString();

            }

        }
        public string Paper_ManualSelect
        {

            get
            {


                return this.TryFindResource("Paper_ManualSelect").ToString();

            }

        }
        public string Paper_Previous
        {

            get
            {


                return this.TryFindResource("Paper_Previous").ToString();

            }

        }
        public string Paper_Next
        {

            get
            {


                return this.TryFindResource("Paper_Next").ToString();

            }

        }
        public string Paper_Querying
        {

            get
            {


                return this.TryFindResource("Paper_Querying").ToString();

            }

        }
        public string Paper_NoQuestionSelected
        {

            get
            {


                return this.TryFindResource("Paper_NoQuestionSelected").ToString();

            }

        }
        public string Paper_SelectGameTemplete
        {

            get
            {


                return this.TryFindResource("Paper_SelectGameTemplete").ToString();

            }
        }
        public string Paper_CloseCreatePaper
        {

            get
            {


                return this.TryFindResource("Paper_CloseCreatePaper").ToString();

            }
        }
        public string Paper_CloseCreateGame
        {
            get
            {

                return this.TryFindResource("Paper_CloseCreateGame").ToString();
            }
        }
        public string Paper_SaveQuestionBeingEdited
        {
            get
            {

                return this.TryFindResource("Paper_SaveQuestionBeingEdited").ToString();
            }
        }
        public string Paper_AccuracyOfObjective
        {
            get
            {

                return this.TryFindResource("Paper_AccuracyOfObjective").ToString();
            }
        }
        /// <summary>
        /// Paper_Questions1 further down is a different key; the digit is significant to the
        /// lookup.
        /// </summary>
        public string Paper_Questions
        {
            get
            {

                return this.TryFindResource("Paper_Questions").ToString();
            }
        }
        public string Paper_SaveAsGame
        {
            get
            {

                return this.TryFindResource("Paper_SaveAsGame").ToString();
            }
        }
        public string Paper_NoModificationsGame
        {
            get
            {

                return this.TryFindResource("Paper_NoModificationsGame").ToString();
            }
        }
        public string Paper_ModifiedGameExercise
        {
            get
            {

                return this.TryFindResource("Paper_ModifiedGameExercise").ToString();
            }
        }
        public string Paper_UnableReleaseGame
        {
            get
            {

                return this.TryFindResource("Paper_UnableReleaseGame").ToString();
            }
        }
        /// <summary>
        /// Paper_GameExercisePushSuccessFully and Paper_GameExercisePushedSuccessfully below differ
        /// in tense and in the capital F. Since keys are case-sensitive, each needs its own
        /// dictionary entry.
        /// </summary>
        public string Paper_GameExercisePush
        {
            get
            {

                return this.TryFindResource("Paper_GameExercisePush").ToString();
            }
        }
        public string Paper_GameExercisePushSuccessFully
        {
            get
            {

                return this.TryFindResource("Paper_GameExercisePushSuccessFully").ToString();
            }
        }
        public string Paper_SaveTheGameExercise
        {
            get
            {

                return this.TryFindResource("Paper_SaveTheGameExercise").ToString();
            }
        }
        public string Paper_PushGameExercise
        {
            get
            {

                return this.TryFindResource("Paper_PushGameExercise").ToString();
            }
        }
        public string Paper_GamePushAgain
        {
            get
            {

                return this.TryFindResource("Paper_GamePushAgain").ToString();
            }
        }
        public string Paper_FailedPush
        {
            get
            {

                return this.TryFindResource("Paper_FailedPush").ToString();
            }
        }
        public string Paper_GameExercisePushedSuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_GameExercisePushedSuccessfully").ToString();
            }
        }
        public string Paper_NoModificationsPaper
        {
            get
            {

                return this.TryFindResource("Paper_NoModificationsPaper").ToString();
            }
        }
        /// <summary>
        /// This entry is distinct from Paper_QuestionHasErrors and Paper_ProblematicQuestion, which
        /// read their own entries.
        /// </summary>
        public string Paper_QuestionSomethingWrong
        {
            get
            {

                return this.TryFindResource("Paper_QuestionSomethingWrong").ToString();
            }
        }
        public string Paper_PaperModifySuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_PaperModifySuccessfully").ToString();
            }
        }
        public string Paper_PaperCannotRelease
        {
            get
            {

                return this.TryFindResource("Paper_PaperCannotRelease").ToString();
            }
        }
        public string Paper_PaperCannotModify
        {
            get
            {

                return this.TryFindResource("Paper_PaperCannotModify").ToString();
            }
        }
        public string Paper_PaperReleasedFailed
        {
            get
            {

                return this.TryFindResource("Paper_PaperReleasedFailed").ToString();
            }
        }
        public string Paper_PaperReleasedSuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_PaperReleasedSuccessfully").ToString();
            }
        }
        public string Paper_FailedImportQuestion
        {
            get
            {

                return this.TryFindResource("Paper_FailedImportQuestion").ToString();
            }
        }
        public string Paper_SaveThePaper
        {
            get
            {

                return this.TryFindResource("Paper_SaveThePaper").ToString();
            }
        }
        public string Paper_CompletionTimeCreate
        {
            get
            {

                return this.TryFindResource("Paper_CompletionTimeCreate").ToString();
            }
        }
        public string Paper_PaperPushedSuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_PaperPushedSuccessfully").ToString();
            }
        }
        public string Paper_FailedPushPaper
        {
            get
            {

                return this.TryFindResource("Paper_FailedPushPaper").ToString();
            }
        }
        public string Paper_ChapterDataError
        {
            get
            {

                return this.TryFindResource("Paper_ChapterDataError").ToString();
            }
        }
        public string Paper_ImportQuestionEmptySelectQuestion
        {
            get
            {

                return this.TryFindResource("Paper_ImportQuestionEmptySelectQuestion").ToString();
            }
        }
        public string Paper_UnableDownloadQuestion
        {
            get
            {

                return this.TryFindResource("Paper_UnableDownloadQuestion").ToString();
            }
        }
        public string Paper_EmptyTheSelectedQuestions
        {
            get
            {

                return this.TryFindResource("Paper_EmptyTheSelectedQuestions").ToString();
            }
        }
        public string Paper_UnfitLeveledGame
        {
            get
            {

                return this.TryFindResource("Paper_UnfitLeveledGame").ToString();
            }
        }
        /// <summary>
        /// The number in the name belongs only to the key text; this getter contains no logic tied
        /// to a count.
        /// </summary>
        public string Paper_CreateFiveLevels
        {
            get
            {

                return this.TryFindResource("Paper_CreateFiveLevels").ToString();
            }
        }
        public string Paper_DeleteQuestionSelected
        {
            get
            {

                return this.TryFindResource("Paper_DeleteQuestionSelected").ToString();
            }
        }
        public string Paper_InTotal
        {
            get
            {

                return this.TryFindResource("Paper_InTotal").ToString();
            }
        }
        public string Paper_ExpandQuestion
        {
            get
            {

                return this.TryFindResource("Paper_ExpandQuestion").ToString();
            }
        }
        public string Paper_NotSelectUnavailable
        {
            get
            {

                return this.TryFindResource("Paper_NotSelectUnavailable").ToString();
            }
        }
        /// <summary>
        /// The scoring messages from here to Paper_CorrectedSuccessfully are plain text lookups. No
        /// score values are checked or compared in this class.
        /// </summary>
        public string Paper_SetCorrectionResult
        {
            get
            {

                return this.TryFindResource("Paper_SetCorrectionResult").ToString();
            }
        }
        public string Paper_CorrectionCannotBeEmpty
        {
            get
            {

                return this.TryFindResource("Paper_CorrectionCannotBeEmpty").ToString();
            }
        }
        public string Paper_CorrectionOnlyNumber
        {
            get
            {

                return this.TryFindResource("Paper_CorrectionOnlyNumber").ToString();
            }
        }
        /// <summary>
        /// The key is case-sensitive and spelled as shown, with a lowercase l in less and the digit
        /// 0; the dictionary entry must match exactly.
        /// </summary>
        public string Paper_CoreCannotless0
        {
            get
            {

                return this.TryFindResource("Paper_CoreCannotless0").ToString();
            }
        }
        public string Paper_CorrectCannotlessAndEqual0
        {
            get
            {

                return this.TryFindResource("Paper_CorrectCannotlessAndEqual0").ToString();
            }
        }
        /// <summary>
        /// This key and Paper_ScoreCannotGreateTotalScore share most of their spelling but are
        /// separate entries.
        /// </summary>
        public string Paper_WrongScoreCannotGreateTotalScore
        {
            get
            {

                return this.TryFindResource("Paper_WrongScoreCannotGreateTotalScore").ToString();
            }
        }
        public string Paper_ScoreCannotGreateTotalScore
        {
            get
            {

                return this.TryFindResource("Paper_ScoreCannotGreateTotalScore").ToString();
            }
        }
        public string Paper_CorrectedUnsuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_CorrectedUnsuccessfully").ToString();
            }
        }
        public string Paper_CorrectedSuccessfully
        {
            get
            {

                return this.TryFindResource("Paper_CorrectedSuccessfully").ToString();
            }
        }
        public string Paper_SelectedQuestion1
        {
            get
            {

                return this.TryFindResource("Paper_SelectedQuestion1").ToString();
            }
        }
        public string Paper_Questions1
        {
            get
            {

                return this.TryFindResource("Paper_Questions1").ToString();
            }
        }
        public string Paper_NextStep
        {
            get
            {

                return this.TryFindResource("Paper_NextStep").ToString();
            }
        }
        public string Paper_GameExerciseReleasedFailed
        {
            get
            {

                return this.TryFindResource("Paper_GameExerciseReleasedFailed").ToString();
            }
        }
        /// <summary>
        /// Even short words like this come from the dictionaries. A missing Paper_Yes entry throws
        /// on read rather than falling back to any built-in text.
        /// </summary>
        public string Paper_Yes
        {
            get
            {

                return this.TryFindResource("Paper_Yes").ToString();
            }
        }
        public string Paper_No
        {
            get
            {

                return this.TryFindResource("Paper_No").ToString();
            }
        }
        public string Paper_DownloadFailed
        {
            get
            {

                return this.TryFindResource("Paper_DownloadFailed").ToString();
            }
        }
        public string msg_SetAdvancingRules
        {
            get
            {

                return this.TryFindResource("msg_SetAdvancingRules").ToString();
            }
        }
        /// <summary>
        /// The question-type labels from here through Paper_ListenAndRepeat are each looked up
        /// separately, and the getters do not depend on one another.
        /// </summary>
        public string Paper_TrueOrFalse
        {
            get
            {

                return this.TryFindResource("Paper_TrueOrFalse").ToString();
            }
        }
        public string Paper_GapFilling
        {

            get
            {

                return this.TryFindResource("Paper_GapFilling").ToString();
            }
        }
        public string Paper_ShortAnswer
        {

            get
            {

                return this.TryFindResource("Paper_ShortAnswer").ToString();
            }
        }
        public string Paper_ListeningComprehension
        {

            get
            {

                return this.TryFindResource("Paper_ListeningComprehension").ToString();
            }
        }
        public string Paper_Comprehensive
        {

            get
            {

                return this.TryFindResource("Paper_Comprehensive").ToString();
            }
        }
        public string Paper_Matching
        {

            get
            {

                return this.TryFindResource("Paper_Matching").ToString();
            }
        }
        public string Paper_ListenAndRepeat
        {

            get
            {

                return this.TryFindResource("Paper_ListenAndRepeat").ToString();
            }
        }
        public string Paper_QuestionHasErrors
        {

            get
            {

                return this.TryFindResource("Paper_QuestionHasErrors").ToString();
            }
        }
        /// <summary>
        /// This entry is separate from Paper_SaveAs, Paper_SaveAsGame and Paper_SaveThePaper.
        /// </summary>
        public string Paper_SaveAsPaper
        {

            get
            {

                return this.TryFindResource("Paper_SaveAsPaper").ToString();
            }
        }
        public string Paper_ReleaseHomework
        {

            get
            {

                return this.TryFindResource("Paper_ReleaseHomework").ToString();
            }
        }
        public string Paper_FailedToModify
        {

            get
            {

                return this.TryFindResource("Paper_FailedToModify").ToString();
            }
        }
        /// <summary>
        /// Paper_Layer1 and Paper_Layer2 are separate entries, and neither shares a key with
        /// msg_LayerOne.
        /// </summary>
        public string Paper_Layer1
        {

            get
            {

                return this.TryFindResource("Paper_Layer1").ToString();
            }
        }
        public string Paper_TotalQuestion
        {

            get
            {

                return this.TryFindResource("Paper_TotalQuestion").ToString();
            }
        }
        public string Paper_Layer2
        {

            get
            {

                return this.TryFindResource("Paper_Layer2").ToString();
            }
        }
        public string Paper_SelectedSameQuestion
        {

            get
            {

                return this.TryFindResource("Paper_SelectedSameQuestion").ToString();
            }
        }
        public string Paper_PushExercise
        {

            get
            {

                return this.TryFindResource("Paper_PushExercise").ToString();
            }
        }
        /// <summary>
        /// Paper_PushHomework, Paper_PushExercise and Paper_ReleaseHomework each name their own
        /// entry.
        /// </summary>
        public string Paper_PushHomework
        {

            get
            {

                return this.TryFindResource("Paper_PushHomework").ToString();
            }
        }
        public string Paper_DeleteThoseQuestions
        {

            get
            {

                return this.TryFindResource("Paper_DeleteThoseQuestions").ToString();
            }
        }

        /// <summary>
        /// WPF bindings subscribe to this event when the instance is their source. Until something
        /// binds or subscribes, the delegate is null.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Forwards the caller's event args unchanged. A PropertyName of null or an empty string
        /// tells WPF bindings that every property changed, so all bound strings are re-read after
        /// the dictionaries are replaced. A single name refreshes only bindings to that property.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers, the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
