/*
 * Defines the book model that the book requests and responses share, together with its catalog
 * tree, knowledge points and page records. BookInfo and CatalogInfo mix plain JSON-mapped
 * properties with properties whose setters call RaisePropertyChanged, plus JsonIgnore'd client
 * state such as selection, expansion and colour. CatalogInfo nodes link downward through
 * ChildrenList, upward through Parent, and back to their book through ParentBook. Those links are
 * JsonIgnore'd and lazily created, so deserialization leaves them as empty collections or fresh
 * placeholder objects until code assigns them.
 */
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Serialization;

namespace RalmeNix.JsonModel.Book.GetAllBookList
{
    using RalmeNix.JsonModel.Attributes;

    #region response info

    /// <summary>
    /// 课本
    /// </summary>
    public class BookInfo : ModelBase, PublicInterface.IBookShowInfo
    {
        /// <summary>
        /// JsonIgnore keeps this out of serialization, so after deserialization it is always zero
        /// and only client code sets it.
        /// </summary>
        [JsonIgnore]
        public int ReqDownStatusTime { get; set; }
        /// <summary>
        /// 是否跟随生成
        /// </summary>
        public string IntelligenceThemeId;

        /// <summary>
        /// E教材类型：Flash-Epub,Html-Epub
        /// </summary>
        public string epubType { get; set; }
        /// <summary>
        /// 课本类型
        /// </summary>
        public string bookType { get; set; }
        /// <summary>
        /// 课本资源包编号
        /// </summary>
        public string resourcesId { get; set; }
        /// <summary>
        /// 课本编号
        /// </summary>
        public string bookId { get; set; }
        /// <summary>
        /// 课本资源编号
        /// </summary>
        public string contentId { get; set; }
        /// <summary>
        /// 课本封面1
        /// </summary>
        public string bookImage1
        {
            // The cover images use ModelBase's GetValue/SetValue keyed by a string instead of a
            // backing field; the getter and setter must use the identical key, or reads will not
            // see writes.
            get { return GetValue<string>("bookImage1"); }
            set
            {
                SetValue("bookImage1", value);
            }
        }
        /// <summary>
        /// 课本封面2
        /// </summary>
        public string bookImage2
        {
            // Same keyed storage as bookImage1, under its own key.
            get { return GetValue<string>("bookImage2"); }
            set
            {
                SetValue("bookImage2", value);
            }
        }
        /// <summary>
        /// 课本封面3
        /// </summary>
        public string bookImage3
        {
            get { return GetValue<string>("bookImage3"); }
            set
            {
                SetValue("bookImage3", value);
            }
        }
        /// <summary>
        /// 课本名称
        /// </summary>
        public string bookName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string _createDate;

        /// <summary>
        /// These backed properties notify only when the new string differs by value, so assigning
        /// the same date twice raises a single notification.
        /// </summary>
        public string createDate
        {
            get { return _createDate; }
            set
            {
                if (_createDate != value)
                {
                    _createDate = value;
                    RaisePropertyChanged("createDate");
                }
            }
        }

        /// <summary>
        /// 版本编号
        /// </summary>
        public string editionId { get; set; }
        /// <summary>
        /// 版本名称
        /// </summary>
        public string editionName { get; set; }
        /// <summary>
        /// 年级编号
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 年级名称
        /// </summary>
        private string _gradeName;

        public string gradeName
        {
            get { return _gradeName; }
            set
            {
                if (_gradeName != value)
                {
                    _gradeName = value;
                    RaisePropertyChanged("gradeName");
                }
            }
        }
        /// <summary>
        /// 段名称编号
        /// </summary>
        public string paragraphId { get; set; }


        /// <summary>
        /// 段名称
        /// </summary>
        private string _paragraphName;
        public string paragraphName
        {
            get { return _paragraphName; }
            set
            {
                if (_paragraphName != value)
                {
                    _paragraphName = value;
                    RaisePropertyChanged("paragraphName");
                }
            }
        }
        /// <summary>
        /// 共享范围id
        /// </summary>
        public string shareRange { get; set; }
        /// <summary>
        /// 共享范围名称
        /// </summary>
        private string _shareRangeName;
        public string shareRangeName
        {
            get { return _shareRangeName; }
            set
            {
                if (_shareRangeName != value)
                {
                    _shareRangeName = value;
                    RaisePropertyChanged("shareRangeName");
                }
            }
        }

        /// <summary>
        /// 状态码
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 状态名称
        /// </summary>
        public string statusName { get; set; }
        /// <summary>
        /// 学科编号
        /// </summary>
        public string subjectId { get; set; }


        private string _subjectName;
        public string subjectName
        {
            get { return _subjectName; }
            set
            {
                if (_subjectName != value)
                {
                    _subjectName = value;
                    RaisePropertyChanged("subjectName");
                }
            }
        }

        /// <summary>
        /// 学期编号
        /// </summary>
        public string termId { get; set; }
        /// <summary>
        /// 学期名称
        /// </summary>
        private string _termName;

        public string termName
        {
            get { return _termName; }
            set
            {
                if (_termName != value)
                {
                    _termName = value;
                    RaisePropertyChanged("termName");
                }
            }
        }

        /// <summary>
        /// 版本号
        /// </summary>
        public string versionNum { get; set; }

        /// <summary>
        /// 课本封面图大小
        /// </summary>
        public string bookImage1Size { get; set; }
        /// <summary>
        /// 创建人编号
        /// </summary>
        public string creatorId { get; set; }
        /// <summary>
        /// 创建人账号
        /// </summary>
        public string creator { get; set; }
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        private string _isDownload;
        /// <summary>
        /// Changing isDownload also drives IsRegionalSynced: "1" sets it true and any other string
        /// sets it false; reassigning the current value changes neither.
        /// </summary>
        public string isDownload
        {
            get { return _isDownload; }
            set
            {
                if (_isDownload != value)
                {
                    _isDownload = value;
                    // Equals is called on the newly stored value, so this comparison runs on the
                    // string just assigned, not on the previous one.
                    if (_isDownload.Equals("1"))
                    {
                        IsRegionalSynced = true;
                    }
                    else
                    {
                        IsRegionalSynced = false;
                    }
                    RaisePropertyChanged("isDownload");
                }
            }
        }
        /// <summary>
        /// 资源Url
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 文件大小 单位 Byte
        /// </summary>
        public string size { get; set; }
        public string contentKey { get; set; }
        public string catalogId { get; set; }
        public string isUserDefinedBook { get; set; }


        /// <summary>
        /// 课本目录列表
        /// </summary>
        public List<CatalogInfo> catalogList { get; set; }

        /// <summary>
        /// Read through teachMaterialCatalogList, which creates it on first access.
        /// </summary>
        private List<CatalogInfo> _teachMaterialCatalogList;

        public List<CatalogInfo> teachMaterialCatalogList
        {
            get
            {
                // Never returns null: a first read, or a read after null was assigned, stores and
                // returns a new empty list.
                return _teachMaterialCatalogList ?? (_teachMaterialCatalogList = new List<CatalogInfo>());
            }
            set
            {
                _teachMaterialCatalogList = value;
                RaisePropertyChanged("teachMaterialCatalogList");
            }
        }
        /// <summary>
        /// 是否已选用(0: 未选用 1: 已选用)
        /// </summary>
        private string _isUsed = "0";
        /// <summary>
        /// Defaults to "0", so a book whose JSON omits isUsed reads as not selected for use.
        /// </summary>
        public string isUsed
        {
            get
            {
                return _isUsed;
            }
            set
            {
                if (_isUsed != value)
                {
                    _isUsed = value;
                    RaisePropertyChanged("isUsed");
                }
            }
        }

        /// <summary>
        /// 课本名称-创建人名称
        /// </summary>
        [JsonIgnore]
        public string comment
        {
            get
            {
                // Null parts concatenate as empty text; for example, bookName "Algebra" and
                // creatorName null give "Algebra - ".
                return this.bookName + " - " + this.creatorName;
            }
        }

        [JsonIgnore]
        public string BookDefindType
        {
            get
            {
                // Only the exact string "0" yields "课本"; "1", null or any other value yields
                // "自定义".
                return isUserDefinedBook == 0.ToString() ? "课本" : "自定义";
            }
        }

        /// <summary>
        /// _isSelect backs both isSelect and IsSelected, so the two always read the same value, but
        /// each setter raises only its own property name.
        /// </summary>
        [JsonIgnore]
        private bool _isSelect;
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool isSelect
        {
            get
            {
                return _isSelect;
            }
            set
            {
                if (_isSelect != value)
                {
                    _isSelect = value;
                    RaisePropertyChanged("isSelect");
                }
            }
        }

        [JsonIgnore]
        private bool _isExpanded;
        /// <summary>
        /// JsonIgnore'd expansion state for tree views; it notifies only when the value actually
        /// changes.
        /// </summary>
        [JsonIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    RaisePropertyChanged("IsExpanded");
                }
            }
        }

        /// <summary>
        /// 是否有标记
        /// </summary>
        public bool HasLabel
        {
            // Uses the same keyed GetValue/SetValue storage as the cover images.
            get { return GetValue<bool>("HasLabel"); }
            set
            {
                SetValue("HasLabel", value);
            }
        }

        /// <summary>
        /// 最近所属目录id
        /// </summary>
        public string lastPrepareCatalogId { get; set; }
        /// <summary>
        /// 加密状态
        /// </summary>
        public string encryptStatus { get; set; }
        public string mediaformat { get; set; }
        public string subContentType { get; set; }
        public string subMediaFormat { get; set; }
        public string description { get; set; }


        /// <summary>
        /// 资源类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 是否包含智能学案
        /// </summary>
        public string isHaveIntelligentLearningTest { get; set; }


        #region IbookInfo接口属性
        /// <summary>
        /// 课本编号
        /// </summary>
        public string BookId
        {
            // The properties of this region alias the camel-case JSON properties. Setting through
            // them raises a notification under the Pascal-case name, whereas setting bookId
            // directly raises nothing because it is an auto-property.
            get
            {
                return this.bookId;
            }

            set
            {
                this.bookId = value;
                RaisePropertyChanged("BookId");
            }
        }
        /// <summary>
        /// 课本名称
        /// </summary>
        public string BookName
        {
            get
            {
                return this.bookName;
            }

            set
            {
                this.bookName = value;
                RaisePropertyChanged("BookName");
            }
        }
        /// <summary>
        /// 课本封面
        /// </summary>
        public string BookCoverUri
        {
            get
            {
                // Reads and writes bookImage1, so it shares that property's keyed storage; a set
                // therefore goes through SetValue and then raises BookCoverUri.
                return this.bookImage1;
            }

            set
            {
                this.bookImage1 = value;
                RaisePropertyChanged("BookCoverUri");
            }
        }

        /// <summary>
        /// 创建人Id
        /// </summary>
        public string CreatorId
        {
            get
            {
                return this.creatorId;
            }

            set
            {
                this.creatorId = value;
                RaisePropertyChanged("CreatorId");
            }
        }
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreatorName
        {
            get
            {
                return this.creatorName;
            }

            set
            {
                this.creatorName = value;
                RaisePropertyChanged("CreatorName");
            }
        }

        public string SubjectId
        {
            get
            {
                return this.subjectId;
            }

            set
            {
                this.subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        public bool CanBeSelected
        {
            get
            {
                // The result is false only when isHaveIntelligentLearningTest is exactly "1";
                // null, empty or any other value gives true.
                if (!String.IsNullOrEmpty(isHaveIntelligentLearningTest))
                {
                    if (isHaveIntelligentLearningTest == "1")
                    {
                        return false;
                    }
                }

                return true;
            }

            // Assignments are discarded because the value is always computed from
            // isHaveIntelligentLearningTest.
            set
            {

            }
        }

        /// <summary>
        /// Unlike isSelect, this setter always raises IsSelected, even when the value is unchanged,
        /// and listeners on isSelect get no notification from it.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelect;
            }
            set
            {
                this._isSelect = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        #endregion
        #region 课本状态

        /// <summary>
        /// Starts true, so a book is treated as synced until isDownload is set to something other
        /// than "1".
        /// </summary>
        private bool _isRegionalSynced = true;
        /// <summary>
        /// 是否已同步
        /// </summary>
        public bool IsRegionalSynced
        {
            get
            {
                return _isRegionalSynced;
            }
            set
            {
                // Raises on every assignment, including repeats of the current value.
                _isRegionalSynced = value;
                RaisePropertyChanged("IsRegionalSynced");
            }
        }

        #endregion
    }

    /// <summary>
    /// 目录信息
    /// </summary>
    public class CatalogInfo : ModelBase
    {
        /// <summary>
        /// 目录编号
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        /// 目录名称
        /// </summary>
        public string catalogName { get; set; }
        public string parentCatalogId { get; set; }
        /// <summary>
        /// 是否叶子目录：0 非叶子目录 1叶子目录
        /// </summary>
        private string _isLeaf;

        /// <summary>
        /// Raises isLeaf on every set but does not recompute IsColour, so isLeaf should be set
        /// before IsSelected for the colour to match.
        /// </summary>
        public string isLeaf
        {
            get { return _isLeaf; }
            set { _isLeaf = value; RaisePropertyChanged("isLeaf"); }
        }
        /// <summary>
        /// 是否已备课 0 未备课 1已备课
        /// </summary>
        public string isPrepare { get; set; }
        /// <summary>
        /// 内容关键字
        /// </summary>
        public string keyWord { get; set; }
        /// <summary>
        /// 是否绑定课时
        /// </summary>
        public string isHaveCourseHour { get; set; }

        /// <summary>
        /// 是否包含关联资源
        /// </summary>
        public string isHaveReferences { get; set; }

        /// <summary>
        /// 是否存在云资源
        /// </summary>
        public string isExistCloudResource { get; set; }

        public string haveResource { get; set; } // 是否包含互动课件  

        /// <summary>
        /// 是否包括页面信息，true:包含，false:不包含
        /// </summary>
        public bool IsHavePageInfo { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        public string pageNum { get; set; }
        /// <summary>
        /// 知识点列表
        /// </summary>
        public List<KnowledgeInfo> knowledgeInfoList { get; set; }
        /// <summary>
        /// 页面信息接收，可为空
        /// </summary>
        public List<PageInfo> pageInfoList;


        /// <summary>
        /// Backing field for ChildrenList, created on first read.
        /// </summary>
        private ObservableCollection<CatalogInfo> _childrenList;
        /// <summary>
        /// 子节点
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<CatalogInfo> ChildrenList
        {
            // JsonIgnore'd and lazily created, so a deserialized node always starts with an empty,
            // non-null child collection.
            get { return _childrenList ?? (_childrenList = new ObservableCollection<CatalogInfo>()); }
            set { _childrenList = value; RaisePropertyChanged("ChildrenList"); }
        }


        private ObservableCollection<CatalogInfo> _childTeachMaterialCatalogList;
        /// <summary>
        /// Not JsonIgnore'd, so unlike ChildrenList this collection is filled from and written to
        /// JSON; it is likewise never null when read.
        /// </summary>
        public ObservableCollection<CatalogInfo> childTeachMaterialCatalogList
        {
            get
            {
                return _childTeachMaterialCatalogList ?? (_childTeachMaterialCatalogList = new ObservableCollection<CatalogInfo>());
            }
            set { _childTeachMaterialCatalogList = value; RaisePropertyChanged("childTeachMaterialCatalogList"); }
        }


        private CatalogInfo _parent;
        /// <summary>
        /// 父节点
        /// </summary>
        [JsonIgnore]
        public CatalogInfo Parent
        {
            // Never returns null: an unset parent reads as a new empty CatalogInfo that is cached,
            // so a null check cannot identify a root node.
            get { return _parent ?? (_parent = new CatalogInfo()); }
            set { _parent = value; RaisePropertyChanged("Parent"); }
        }


        private BookInfo _parentBook;
        /// <summary>
        /// 当前课本对象
        /// </summary>
        [JsonIgnore]
        public BookInfo ParentBook
        {
            // Same lazy placeholder rule as Parent: an unassigned node reads as belonging to a
            // new, empty BookInfo.
            get { return _parentBook ?? (_parentBook = new BookInfo()); }
            set { _parentBook = value; RaisePropertyChanged("ParentBook"); }
        }

        private bool _isSon;
        /// <summary>
        /// 是否是子项目
        /// </summary>
        [JsonIgnore]
        public bool IsSon
        {
            get
            {
                return _isSon;
            }
            set
            {
                _isSon = value;
                RaisePropertyChanged("IsSon");
            }
        }

        private bool _isExpanded;
        /// <summary>
        /// 是否展开
        /// </summary>
        [JsonIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }


        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// IsSelected raises its own notification first and then sets IsColour, which raises
        /// IsColour.
        /// </summary>
        [JsonIgnore]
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
                // Only isLeaf "0" uses the branch colours "2"/"1"; "1", null or any other value
                // falls through to "4"/"3". For example, isLeaf "1" with selection true gives "4".
                if (isLeaf == "0")
                {
                    if (_isSelected)
                    {
                        IsColour = "2";
                    }
                    else
                    {
                        IsColour = "1";
                    }
                }
                else
                {
                    if (_isSelected)
                    {
                        IsColour = "4";
                    }
                    else
                    {
                        IsColour = "3";
                    }
                }

            }
        }

        /// <summary>
        /// 目录颜色
        /// </summary>
        private string _isColour;
        /// <summary>
        /// 目录颜色
        /// </summary>
        [JsonIgnore]
        public string IsColour
        {
            get { return _isColour; }
            set
            {
                _isColour = value;
                RaisePropertyChanged("IsColour");
            }
        }

        private bool _isChecked;
        [JsonIgnore]
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Starts Hidden, so task-page elements bound to it stay hidden but keep their layout space
        /// until code sets another value.
        /// </summary>
        private Visibility _isTaskPageVisibility = Visibility.Hidden;
        /// <summary>
        /// 任务单界面显示隐藏
        /// </summary>
        [JsonIgnore]
        public Visibility IsTaskpageVisibility
        {

            get { return _isTaskPageVisibility; }
            set
            {
                _isTaskPageVisibility = value;
                RaisePropertyChanged("IsTaskpageVisibility");
            }
        }

    }
    /// <summary>
    /// 知识点
    /// </summary>
    public class KnowledgeInfo
    {
        /// <summary>
        /// 知识点编号
        /// </summary>
        public string knowledgeId { get; set; }
        /// <summary>
        /// 知识点名称
        /// </summary>
        public string knowledgeName { get; set; }
    }

    /// <summary>
    /// 页面信息
    /// </summary>
    public class PageInfo : ModelBase
    {
        /// <summary>
        /// 页码
        /// </summary>
        public string pageNum { get; set; }

        /// <summary>
        /// JSON中的远程地址
        /// </summary>
        public string RemoteImge { get; set; }

        /// <summary>
        /// 课本页面截图
        /// </summary>
        private string _bookImg;
        /// <summary>
        /// bookImg is the only PageInfo property whose setter raises a notification; changes to the
        /// other fields are not announced.
        /// </summary>
        public string bookImg
        {
            get
            {
                return _bookImg;
            }
            set
            {
                _bookImg = value;
                RaisePropertyChanged("bookImg");
            }
        }
        /// <summary>
        /// xml文件地址
        /// </summary>
        public string xmlFileUrl { get; set; }
        /// <summary>
        /// 课图像宽
        /// </summary>
        public string width { get; set; }
        /// <summary>
        /// 图像高
        /// </summary>
        public string height { get; set; }

        /// <summary>
        /// 替换图片（结尾不包含当前课本标记）
        /// </summary>
        public string replaceImg { get; set; }
        /// <summary>
        /// 替换图片大小
        /// </summary>
        public string replaceSize { get; set; }
        /// <summary>
        /// 替换图像宽
        /// </summary>
        public string replaceWidth { get; set; }
        /// <summary>
        /// 替换图像高
        /// </summary>
        public string replaceHeight { get; set; }
        /// <summary>
        /// 是否有下一页
        /// </summary>
        public string hasNextPage { get; set; }

        /// <summary>
        /// 文件大小 单位 Byte
        /// </summary>
        public string size { get; set; }

        /// <summary>
        /// 恢复原图按钮是否可用
        /// </summary>
        public bool IsEnableRestore { get; set; }

        /// <summary>
        /// 截图MD5码
        /// </summary>
        public string pageMd5Code { get; set; }
        /// <summary>
        /// xml MD5码
        /// </summary>
        public string xmlMd5Code { get; set; }

    }
    #endregion
}
