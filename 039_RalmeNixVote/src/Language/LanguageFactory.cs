/*
 * Supplies the vote add-in's localized strings as properties of one shared StringKey object.
 * LanguageFactory creates that object on the first read of LanguageKeys, inside
 * DispatcherUtils.Invoke, and hands back the same instance afterwards. Each StringKey property
 * looks up its key with TryFindResource at the moment it is read, so the text follows whatever
 * resources are loaded at that time. The class also implements INotifyPropertyChanged, and
 * OnPropertyChanged lets callers tell bindings on these properties to read them again.
 */
using System.Windows;
using System.ComponentModel;
using AddinService.Attributes.Language;

namespace RalmeNix.Vote.Language
{
    /// <summary>
    /// 语言工厂
    /// </summary>
    static class LanguageFactory
    {
        /// <summary>
        /// Cached StringKey instance; null until LanguageKeys is first read, and never reset
        /// afterwards.
        /// </summary>
        static StringKey _languageKeys;
        /// <summary>
        /// 返回语言key对象
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                // The element is created inside DispatcherUtils.Invoke because a FrameworkElement
                // is tied to the dispatcher thread it is built on, and the getters later use that
                // element for resource lookup.
                MelroRex.LaunchUtils.DispatcherUtils.Invoke(() =>
                {
                    // The null check keeps a single instance, so every caller shares the same
                    // element.
                    if (_languageKeys == null)
                    {
                        _languageKeys = new StringKey();
                    }
                });
                // Every read of LanguageKeys goes through the dispatcher call, even after the
                // instance exists.
                return _languageKeys;
            }
        }
    }


    /// <summary>
    /// Derives from FrameworkElement to reach TryFindResource. The element is not placed in a
    /// visual tree, so lookups fall through from its own resources to application and theme
    /// resources.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        [NotifyAttribute]
        public string Vote_NumOfVoteCanNotBeLessThan2
        {
            // Every getter follows this pattern: the key equals the property name, and
            // TryFindResource returns null when no resource has that key. ToString is then called
            // on that null, so each key must exist in the loaded resources or reading the property
            // throws NullReferenceException.
            get { return this.TryFindResource("Vote_NumOfVoteCanNotBeLessThan2").ToString(); }
        }

        public string Vote_TopicCanNotMore
        {
            get { return this.TryFindResource("Vote_TopicCanNotMore").ToString(); }
        }

        public string Vote_DeleteVote
        {
            get { return this.TryFindResource("Vote_DeleteVote").ToString(); }
        }

        public string Vote_EnterSelItem
        {
            get { return this.TryFindResource("Vote_EnterSelItem").ToString(); }
        }

        public string Vote_EnterContentOfSelectedItem
        {
            get { return this.TryFindResource("Vote_EnterContentOfSelectedItem").ToString(); }
        }

        public string Vote_Content
        {
            get { return this.TryFindResource("Vote_Content").ToString(); }
        }

        public string Vote_LenghtCannotOver200
        {
            get { return this.TryFindResource("Vote_LenghtCannotOver200").ToString(); }
        }

        public string Vote_SavieVoteSuccessful
        {
            get { return this.TryFindResource("Vote_SavieVoteSuccessful").ToString(); }
        }

        public string Vote_SaveVoteFailed
        {
            get { return this.TryFindResource("Vote_SaveVoteFailed").ToString(); }
        }

        public string Vote_VoteCountNotContainMoreThan8Items
        {
            get { return this.TryFindResource("Vote_VoteCountNotContainMoreThan8Items").ToString(); }
        }

        public string Vote_VoteName
        {
            get { return this.TryFindResource("Vote_VoteName").ToString(); }
        }

        public string Vote_VoteDescription
        {
            get { return this.TryFindResource("Vote_VoteDescription").ToString(); }
        }

        public string Vote_JoinDegree
        {
            get { return this.TryFindResource("Vote_JoinDegree").ToString(); }
        }
        public string Vote_FinishVote
        {
            get { return this.TryFindResource("Vote_FinishVote").ToString(); }
        }

        public string Vote_FinishVoteSuccess
        {
            get { return this.TryFindResource("Vote_FinishVoteSuccess").ToString(); }
        }

        public string Vote_FinishVoteFailed
        {
            get { return this.TryFindResource("Vote_FinishVoteFailed").ToString(); }
        }

        /// <summary>
        /// Read by FileInfoConverter as the text of its error log entry when a file record fails to
        /// convert.
        /// </summary>
        public string Vote_FileTransferException
        {
            get { return this.TryFindResource("Vote_FileTransferException").ToString(); }
        }

        public string Vote_DeleteOption
        {
            get { return this.TryFindResource("Vote_DeleteOption").ToString(); }
        }

        public string Vote_SelectStudents
        {
            get { return this.TryFindResource("Vote_SelectStudents").ToString(); }
        }

        public string Vote_VoteType
        {
            get { return this.TryFindResource("Vote_VoteType").ToString(); }
        }

        public string Vote_VoteTypeChoice
        {
            get { return this.TryFindResource("Vote_VoteTypeChoice").ToString(); }
        }

        public string Vote_VoteTypeScoreType
        {
            get { return this.TryFindResource("Vote_VoteTypeScoreType").ToString(); }
        }

        public string Vote_ModelConvertFailure
        {
            get { return this.TryFindResource("Vote_ModelConvertFailure").ToString(); }
        }

        public string Vote_PushToVote
        {
            get { return this.TryFindResource("Vote_PushToVote").ToString(); }
        }

        public string Vote_SendVote
        {
            get { return this.TryFindResource("Vote_SendVote").ToString(); }
        }

        public string Vote_FailedToVote
        {
            get { return this.TryFindResource("Vote_FailedToVote").ToString(); }
        }

        public string Vote_PlatformReturnInfo
        {
            get { return this.TryFindResource("Vote_PlatformReturnInfo").ToString(); }
        }

        public string Vote_SuccessfulToVote
        {
            get { return this.TryFindResource("Vote_SuccessfulToVote").ToString(); }
        }

        public string Vote_TaskOrResourceIsEmpty
        {
            get { return this.TryFindResource("Vote_TaskOrResourceIsEmpty").ToString(); }
        }

        public string Vote_GetStudentsStateFailure
        {
            get { return this.TryFindResource("Vote_GetStudentsStateFailure").ToString(); }
        }

        public string Vote_GetStudentsFail
        {
            get { return this.TryFindResource("Vote_GetStudentsFail").ToString(); }
        }

        public string Vote_ChooseStudentPublish
        {
            get { return this.TryFindResource("Vote_ChooseStudentPublish").ToString(); }
        }

        public string Vote_ExceptionDescription
        {
            get { return this.TryFindResource("Vote_ExceptionDescription").ToString(); }
        }

        public string Vote_SaveAs
        {
            get { return this.TryFindResource("Vote_SaveAs").ToString(); }
        }

        public string Vote_SaveAndRefresh
        {
            get { return this.TryFindResource("Vote_SaveAndRefresh").ToString(); }
        }

        public string Vote_WantSave
        {
            get { return this.TryFindResource("Vote_WantSave").ToString(); }
        }

        public string Vote_TaskRecordDeleted
        {
            get { return this.TryFindResource("Vote_TaskRecordDeleted").ToString(); }
        }


        /// <summary>
        /// Raised only through OnPropertyChanged; no getter raises it on its own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public so code outside the class can signal that one string, or all of them when the
        /// property name is empty, changed. With no subscribers, the null check makes it a no-op.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public string Vote_DetermineEnd
        {
            get { return this.TryFindResource("Vote_DetermineEnd").ToString(); }
        }

        public string Vote_OptionCount
        {
            get { return this.TryFindResource("Vote_OptionCount").ToString(); }
        }

        public string Vote_NOChange
        {
            get { return this.TryFindResource("Vote_NOChange").ToString(); }
        }

        public string Vote_LimitSelectionCount
        {
            get { return this.TryFindResource("Vote_LimitSelectionCount").ToString(); }
        }

        public string Vote_PlsInputSelectCnt
        {
            get { return this.TryFindResource("Vote_PlsInputSelectCnt").ToString(); }
        }
        /// <summary>
        /// Keys are read exactly as written, including odd spellings, so renaming a property
        /// without renaming its resource key breaks the lookup.
        /// </summary>
        public string Vote_LimitSelLargerActual
        {
            get { return this.TryFindResource("Vote_LimitSelLargerActual").ToString(); }
        }


        #region 错误信息
        public string Vote_ShareIsNotNull
        {
            get { return this.TryFindResource("Vote_ShareIsNotNull").ToString(); }
        }
        #endregion
    }
}
