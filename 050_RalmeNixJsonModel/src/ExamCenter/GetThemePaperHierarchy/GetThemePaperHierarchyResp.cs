/*
 * Models the getThemePaperHierarchy response: a list of Theme nodes, a total count and the common
 * server result. Each Theme is a bindable node. Some properties raise change notifications through
 * ModelBase, and ChildList holds the child nodes that form the tree. Theme also implements
 * IBookShowInfo. Its Book-named and other alias properties read and write the same storage as the
 * theme fields, so one object can be shown both as a theme and as a book.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicInterface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;

#region

#endregion

namespace RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy
{
    /// <summary>
    /// totalNum is a string here, not an int as in some other response models, so parse it before
    /// doing arithmetic.
    /// </summary>
    [Portal(ProtalName = "getThemePaperHierarchy")]
    public class GetThemePaperHierarchyResp : IRespBase
    {
        #region 公共属性

        /// <summary>
        ///     主题层级结构列表
        /// </summary>
        public List<Theme> ThemePaperHierarchyList { get; set; }

        /// <summary>
        ///     接口通用返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        ///     总数量
        /// </summary>
        public string totalNum { get; set; }

        #endregion
    }

    /// <summary>
    /// Only the properties with explicit setters raise notifications. Plain auto properties such as
    /// paperCount, status or isLeaf update no binding when changed later.
    /// </summary>
    public class Theme : ModelBase,IBookShowInfo
    {
        /// <summary>
        /// _themeId and _themeName back both themeId/themeName and BookId/BookName, so a write
        /// through either name changes what both return.
        /// </summary>
        private string _themeId;
        private string _themeName;

        private string _isPublished;

        private string _isPaper;

        /// <summary>
        ///     题目数量
        /// </summary>
        public string paperCount { get; set; }

        /// <summary>
        ///     主题id
        /// </summary>
        public string themeId
        {
            get { return _themeId; }
            set
            {
                _themeId = value;
                RaisePropertyChanged("themeId");
            }
        }

        /// <summary>
        ///     主题名称
        /// </summary>
        public string themeName
        {
            get { return _themeName; }
            set
            {
                _themeName = value;
                RaisePropertyChanged("themeName");
            }
        }

        private string _isUsed;

        /// <summary>
        ///     试卷使用次数
        /// </summary>
        public string isUsed
        {
            // When _isUsed is null or empty, the getter returns the string form of
            // BooleanEnum.False from EnumUtils, so readers never get null or empty; the field
            // itself keeps the raw value.
            get { return string.IsNullOrEmpty(_isUsed)?EnumUtils.EnumToString(BooleanEnum.False): _isUsed; }
            set
            {
                // Assigning null or an empty string is accepted; reads then fall back to the
                // BooleanEnum.False string.
                _isUsed = value;
                RaisePropertyChanged("isUsed");
            }
        }

        /// <summary>
        ///     logo图片
        /// </summary>
        public string logoPath { get; set; }

        /// <summary>
        ///     父主题id
        /// </summary>
        public string parentThemeId { get; set; }

        /// <summary>
        ///     是否有下一级 0-有 1-没有
        /// </summary>
        public string isLeaf { get; set; }

        /// <summary>
        ///     是否可以编辑
        ///     0-主题不可修改 1-试卷不可修改
        ///     2-主题可以修改 3-试卷可以编辑修改
        ///     4-主题不可被编辑 5-主题试卷均不可编辑修改
        ///     6-主题可以编辑 7-主题和试卷都可以编辑修改
        /// </summary>
        public string isPaper
        {
            get { return _isPaper; }
            set
            {
                _isPaper = value;
                RaisePropertyChanged("isPaper");
            }
        }

        /// <summary>
        ///     主题是否已经发布考试
        /// </summary>
        public string isPublished {
            get { return _isPublished; }
            set
            {
                _isPublished = value;
                RaisePropertyChanged("isPublished");
            }
        }

        /// <summary>
        ///     描述主题详情
        /// </summary>
        public string description { get; set; }

        /// <summary>
        ///     学段
        /// </summary>
        public string schoolSection { get; set; }

        /// <summary>
        ///     学科Id
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        ///     状态
        ///     1：未启用
        ///     2：激活
        /// </summary>
        public string status { get; set; }

        /// <summary>
        ///     主题类型
        ///     11作业库    12试卷库
        /// </summary>
        public string themeType { get; set; }

        /// <summary>
        ///     创建人
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        ///     创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        ///     【接口未返回】
        ///     创建者名称
        /// </summary>
        public string creatorName { get; set; }

        ///////////////最后更新时间
        public string lastUpdateTime { get; set; }

        /// <summary>
        ///     备用，实质是无用字段
        /// </summary>
        public string copyright { get; set; }

        /// <summary>
        ///     表示主题是否可以编辑或删除
        ///     0--自主创建；不可编辑（系统不可删除）
        ///     1--引用微校本主题；（系统不可删除）
        ///     2--引用行政机构主题；（系统不可删除）
        ///     3--校级主题，不与行政机构关联；（系统可删除）
        /// </summary>
        public string isAllowEdit { get; set; }

        /// <summary>
        ///     备课主题全部给一个orgId=19999999，不展开的时候这个就是必填项
        /// </summary>
        public string orgId { get; set; }

        /// <summary>
        ///     指示该主题下是否拥有子级
        /// </summary>
        public bool hasChildNode { get; set; }

        /// <summary>
        /// The ChildList setter notifies only when the whole collection is replaced; adding or
        /// removing items is reported by ObservableCollection itself. hasChildNode is set
        /// separately and is not derived from this list.
        /// </summary>
        private ObservableCollection<Theme> _childList;

        /// <summary>
        ///     用来承载子级节点的容器
        /// </summary>
        public ObservableCollection<Theme> ChildList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                RaisePropertyChanged("ChildList");
            }
        }

        public string parentKnowledageName { get; set; }

        public string grade { get; set; }

        public string term { get; set; }

        /// <summary>
        /// 子级主题类型 2-系统目录 3-用户目录
        /// </summary>
        public string subThemeType { get; set; }

        private Visibility _addPaperVisibility;

        private string _newThemeId;

        public string newThemeId
        {
            get { return _newThemeId; }
            set
            {
                // If the value is unchanged, the setter returns early and raises nothing. The
                // other setters in this class raise on every assignment.
                if (_newThemeId == value) return;
                _newThemeId = value;
                RaisePropertyChanged("newThemeId");
            }
        }

        private bool _isExpanded; //是否展开
        /// <summary>
        /// 绑定教材扩展属性--是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value; 
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// The BookId setter writes _themeId but raises only "BookId". A binding on themeId is not
        /// told of the change, and the themeId setter likewise does not raise "BookId".
        /// </summary>
        public string BookId
        {
            get
            {
                return _themeId;
            }
            set
            {
                _themeId = value;
                RaisePropertyChanged("BookId");
            }
        }

        /// <summary>
        /// Same pattern over _themeName: the BookName setter raises "BookName" but not "themeName".
        /// </summary>
        public string BookName
        {
            get
            {
                return _themeName;
            }
            set
            {
                _themeName = value;
                RaisePropertyChanged("BookName");
            }
        }

        /// <summary>
        /// BookCoverUri wraps logoPath, an auto property that raises nothing, so only writes
        /// through this alias notify.
        /// </summary>
        public string BookCoverUri
        {
            get
            {
                return logoPath;
            }
            set
            {
                logoPath = value;
                RaisePropertyChanged("BookCoverUri");
            }
        }

        /// <summary>
        /// CreatorId, CreatorName and SubjectId forward to creator, creatorName and subjectId,
        /// raising the notification only under the alias name.
        /// </summary>
        public string CreatorId
        {
            get
            {
                return creator;
            }
            set
            {
                creator = value;
                RaisePropertyChanged("CreatorId");
            }
        }

        public string CreatorName
        {
            get
            {
                return creatorName;
            }
            set
            {
                creatorName = value;
                RaisePropertyChanged("CreatorName");
            }
        }

        public string SubjectId
        {
            get
            {
                return subjectId;
            }
            set
            {
                subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        private bool _isSelected;
        /// <summary>
        /// CanBeSelected always returns true. Its setter discards the value and raises nothing.
        /// </summary>
        public bool CanBeSelected
        {
            get
            {
                return true;
            }
            set { }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// IsRegionalSynced is likewise always true, and writes to it are ignored.
        /// </summary>
        public bool IsRegionalSynced
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
    }
}
