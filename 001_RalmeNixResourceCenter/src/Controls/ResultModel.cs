/*
 * Carries the filter choices that ScreenControlModel.GetResult collects: the selected values for
 * share range, file type and scene, the sort key and direction, the chapter, and a readable
 * summary in ResultText. InitSelected reads the same object back to restore the checked options.
 */
using RalmeNix.GlobalLanguage;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceCenter.ViewModel;
using System.Collections.Generic;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// /筛选控件返回类
    /// </summary>
    public class ResultModel : ViewModelBase
    {
        /// <summary>
        /// 排序值
        /// </summary>
        public string SortValue { get; set; }

        /// <summary>
        /// 排序方式,ASC |DESC
        /// </summary>
        public string SortMethod { get; set; }

        private List<string> _shareRangeValueList;

        /// <summary>
        /// The list getters create an empty list on first read, so callers can test Count or Any
        /// without a null check.
        /// </summary>
        public List<string> ShareRangeValueList
        {
            get { return _shareRangeValueList ?? (_shareRangeValueList = new List<string>()); }
            set { _shareRangeValueList = value; }
        }

        private List<string> _fileTypeValueList;

        public List<string> FileTypeValueList
        {
            get { return _fileTypeValueList ?? (_fileTypeValueList = new List<string>()); }
            set { _fileTypeValueList = value; }
        }

        private List<string> _sceneValueList;

        public List<string> SceneValueList
        {
            get { return _sceneValueList ?? (_sceneValueList = new List<string>()); }
            set { _sceneValueList = value; }
        }

        private string _chapterId = "";

        /// <summary>
        /// 教材ID
        /// </summary>
        public string ChapterId
        {
            get { return _chapterId; }
            // ChapterId is the only property here that raises a change notification.
            set { _chapterId = value; RaisePropertyChanged("ChapterId"); }
        }

        private string _chapterName;

        /// <summary>
        /// 教材名称
        /// </summary>
        public string ChapterName
        {
            get { return _chapterName; }
            set { _chapterName = value; }
        }

        private string _resultText = "";

        public string ResultText
        {
            get { return _resultText; }
            set { _resultText = value; }
        }

        List<string> _allSceneValueList;

        /// <summary>
        /// 所有场景
        /// </summary>
        public List<string> AllSceneValueList
        {
            // Unlike the three lists above, this one isn't created on read; it stays null until
            // GetResult sets it from every scene of the current subject.
            get { return _allSceneValueList; }
            set { _allSceneValueList = value; }
        }

    };
}
