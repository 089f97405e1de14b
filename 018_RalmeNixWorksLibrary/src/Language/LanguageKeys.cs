/*
 * Supplies localized strings from WPF resources. LanguageFactory lazily creates one shared
 * StringKey. Each StringKey property looks up a fixed resource key with TryFindResource on every
 * read, so its value follows whatever resources are loaded at that moment. GetStringByKey does the
 * same lookup for any key name passed to it. Both the lazy creation and the lookup run inside
 * DispatcherUtils.Invoke, since each of them constructs a FrameworkElement.
 */
using System.ComponentModel;
using System.Windows;
using AddinService.Attributes.Language;
using RalmeNix.LaunchMVVM.Command;

namespace RalmeNix.WorksLibrary.Language
{
    internal static class LanguageFactory
    {
        /// <summary>
        /// Single shared instance, created on the first read of LanguageKeys and not replaced
        /// afterwards.
        /// </summary>
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get
            {
                MelroRex.LaunchUtils.DispatcherUtils.Invoke(() =>
                {
                    // Because of this null check, later reads reuse the first StringKey.
                    if (_languageKeys == null)
                    {
                        _languageKeys = new StringKey();
                    }
                });

                return _languageKeys;
            }
        }

        /// <summary>
        /// Returns string.Empty for a null or empty key and when no resource with that name is
        /// found; otherwise it returns the resource's ToString().
        /// </summary>
        public static string GetStringByKey(string keyName)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(keyName))
            {
                MelroRex.LaunchUtils.DispatcherUtils.Invoke(() =>
                {
                    // A new element is in no tree, so TryFindResource finds no element resources
                    // and searches only the application, theme and system resources.
                    var fe = new FrameworkElement();
                    var resource = fe.TryFindResource(keyName);
                    result = resource == null ? string.Empty : resource.ToString();
                });
            }
            return result;
        }

    }

    /// <summary>
    /// Derives from FrameworkElement so its getters can call TryFindResource, and each getter
    /// returns the current text for its key. OnPropertyChanged lets callers raise PropertyChanged
    /// so that bindings re-read these values.
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        //标题
        [Notify]
        public string StrWorksLibrary
        {
            get { return TryFindResource("StrWorksLibrary").ToString(); }
        }

        //作品排行榜
        public string WorksRanking
        {
            get { return TryFindResource("WorksRanking").ToString(); }
        }

       
        //作品点赞状态--点赞
        public string LikeClick
        {
            get { return TryFindResource("LikeClick").ToString(); }
        }

        //作品点赞状态--取消点赞
        public string UndoLikeClick
        {
            get { return TryFindResource("UndoLikeClick").ToString(); }
        }

        //无班级作品提示语        
        public string BrieflyNamesFormat1
        {
            get { return TryFindResource("BrieflyNamesFormat1").ToString(); }
        }

        //无班级作品提示语
        public string BrieflyNamesFormat2
        {
            get { return TryFindResource("BrieflyNamesFormat2").ToString(); }
        }


        //点评
        public string EvaluateTitle
        {
            get { return TryFindResource("EvaluateTitle").ToString(); }
        }


        public string WorkTypeAll
        {
            get { return TryFindResource("WorkTypeAll").ToString(); }
        }

        public string WorkType1
        {
            get { return TryFindResource("WorkType1").ToString(); }
        }

        public string WorkType2
        {
            get { return TryFindResource("WorkType2").ToString(); }
        }
        public string WorkType3
        {
            get { return TryFindResource("WorkType3").ToString(); }
        }
        public string WorkType4
        {
            get { return TryFindResource("WorkType4").ToString(); }
        }
        public string WorkType5
        {
            get { return TryFindResource("WorkType5").ToString(); }
        }
        public string WorkType6
        {
            get { return TryFindResource("WorkType6").ToString(); }
        }

        public string WorksLibrary_OpenDeleteWork
        {
            get { return TryFindResource("WorksLibrary_OpenDeleteWork").ToString(); }
        }


        public string WorksLibrary_EvaluateDeleteWork
        {
            get { return TryFindResource("WorksLibrary_EvaluateDeleteWork").ToString(); }
        }


        public string WorksLibrary_Title_Info
        {
            get { return TryFindResource("WorksLibrary_Title_Info").ToString(); }
        }


        public string WorksLibrary_UploadWorks
        {
            get { return TryFindResource("WorksLibrary_UploadWorks").ToString(); }
        }


        public string WorksLibrary_DeleteSuccess
        {
            get { return TryFindResource("WorksLibrary_DeleteSuccess").ToString(); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Passing args with a null or
        /// empty property name asks bindings to refresh every property.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
