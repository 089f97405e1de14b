/*
 * Response for getIntellectualList: a flat themeList of IntellectualTheme entries plus the server
 * result. Each theme can also hold a ChildList of its own type, so themes can be nested into a
 * tree through themeId and parentThemeId. This file does no nesting itself.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Paper.GetIntellectualList
{
    #region getIntellectualList接口定义
    [Portal(ProtalName = "getIntellectualList", IsNeedCache = false)]
    public class GetIntellectualListResp : IRespBase
    {
        #region
        public List<IntellectualTheme> themeList { get; set; }

        public ServerResult serverResult { get; set; }

        #endregion
    }

    public class IntellectualTheme : ModelBase
    {
        #region
        public string themeId { get; set; }

        public string themeName { get; set; }

        public string parentThemeId { get; set; }

        /// <summary>
        /// isLeaf is text, so test it as a string rather than as a bool.
        /// </summary>
        public string isLeaf { get; set; }

        private ObservableCollection<IntellectualTheme> _childList;
        /// <summary>
        /// Only replacing the whole collection raises PropertyChanged here. ObservableCollection
        /// itself reports adds and removes inside it, and the other theme fields are
        /// auto-properties that raise no events.
        /// </summary>
        public ObservableCollection<IntellectualTheme> ChildList
        {
            get { return _childList; }
            set { _childList = value; RaisePropertyChanged("ChildList"); }
        }
        #endregion
    }
    #endregion
}
