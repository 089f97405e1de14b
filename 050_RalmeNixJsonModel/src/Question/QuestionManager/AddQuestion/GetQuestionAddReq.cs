/*
 * Defines the request body for adding a batch of questions: a modifyType string plus a list of
 * Questionlist entries, serialized with Json.NET. Each entry holds question metadata, option
 * items, reference answers, child questions, attachments and chosen knowledge points. Questionlist
 * derives from ModelBase, and many of its setters call RaisePropertyChanged so WPF bindings see
 * edits; members marked JsonIgnore hold screen-only state. Several Questionlist properties, such
 * as resourcesId, resourceCode and subjectId, only forward to another property, so two names share
 * one stored value and go through one setter. FtpPaths walks the question and its child questions
 * to collect every attachment's localpath, and the Portal attribute names questionlist as both its
 * cache property and its file-bearing property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Question.QuestionManager.AddQuestion
{
    /// <summary>
    /// 新增题目(batchAddQuestion)接口请求类
    /// </summary>
    [Portal(ProtalName = "batchAddQuestion", Module = ModuleEnum.QuestionCenter,IsNeedCache = true,SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Question, OperateType = ResourceOperateType.Add, IsList = true, CachePropertyName = "questionlist",
        IsContainRichText = true, IsContainNoneMd5File = true, IsListNoneMd5FileProperty = true, ContainNoneMd5FileProperty = "questionlist")]
    public class GetQuestionAddReq : IReqBase
    {
        /// <summary>
        /// optionFlag
        /// </summary>
        public string modifyType { get; set; }

        /// <summary>
        /// 题目数组
        /// </summary>
        public List<Questionlist> questionlist { get; set; }

        /// <summary>
        /// One option row of a question or child question. content is marked RichText like the
        /// other rich fields. width and height are plain ints, so an option built in code without
        /// them serializes as 0 for both.
        /// </summary>
        public class Itemlist
        {
            /// <summary>
            /// 序号
            /// </summary>
            public string sequenceno { get; set; }

            /// <summary>
            /// 内容
            /// </summary>
            [RichText]
            public string content { get; set; }

            /// <summary>
            /// 列号
            /// </summary>
            public string colNo { get; set; }

            /// <summary>
            /// 宽度
            /// </summary>
            public int width { get; set; }

            /// <summary>
            /// 高度
            /// </summary>
            public int height { get; set; }
        }

        /// <summary>
        /// One reference answer, tied to a child question through sequenceno rather than by
        /// nesting. score is a double, unlike the string defaultscore on the question types.
        /// </summary>
        public class Answerlist
        {
            /// <summary>
            /// 子题序号
            /// </summary>
            public string sequenceno { get; set; }

            /// <summary>
            /// 内容
            /// </summary>
            [RichText]
            public string content { get; set; }

            /// <summary>
            /// 得分
            /// </summary>
            public double score { get; set; }
        }

        /// <summary>
        /// A child question nested under a Questionlist entry. It has no base class and raises no
        /// change notifications, so a binding only sees a new value when the whole child object is
        /// re-read. It uses arrays for itemlist and answerlist, while Questionlist uses an
        /// ObservableCollection and a List. Its filelist and noteFileList are read by the parent's
        /// FtpPaths.
        /// </summary>
        public class Childquestionlist
        {
            /// <summary>
            /// 类型级别
            /// </summary>
            public string typelevel { get; set; }

            /// <summary>
            /// 类型级别的名称
            /// </summary>
            public string typelevelName { get; set; }

            /// <summary>
            /// 手机端类型标签Id
            /// </summary>
            public string typelevellabelid { get; set; }
            /// <summary>
            /// 手机端类型标签名称
            /// </summary>
            public string typelevellabelname { get; set; }

            /// <summary>
            /// 标题
            /// </summary>
            [RichText]
            public string title { get; set; }

            /// <summary>
            /// 备注
            /// </summary>
            [RichText]
            public string note { get; set; }

            /// <summary>
            /// 是否机器阅卷
            /// </summary>
            public string isautomark { get; set; }

            /// <summary>
            /// 题目选项数组
            /// </summary>
            public Itemlist[] itemlist { get; set; }

            /// <summary>
            /// 题目参考答案数组
            /// </summary>
            public Answerlist[] answerlist { get; set; }

            /// <summary>
            /// 题目默认分值
            /// </summary>
            public string defaultscore { get; set; }

            /// <summary>
            /// 填一行是前端的行数还是后端行数
            /// </summary>
            public string numprow { get; set; }

            /// <summary>
            /// 行号标签
            /// </summary>
            public string rowlable { get; set; }

            /// <summary>
            /// 选项是否随机展示
            /// </summary>
            public string isitemrandom { get; set; }

            /// <summary>
            /// ABC编号计数
            /// </summary>
            public bool rowlableAbcd { get; set; }

            /// <summary>
            /// 罗马数字计数
            /// </summary>
            public bool rowlableRomanNumeral { get; set; }

            /// <summary>
            /// 阿拉伯数字计数
            /// </summary>
            public bool rowlableNumeral { get; set; }

            /// <summary>
            /// 表示选项与题干的顺序关系
            /// </summary>
            private string _sequenceRelated = "1";
            /// <summary>
            /// 题干与选项上下租（2）左右放（1）
            /// </summary>
            public string sequenceRelated
            {
                get
                {
                    return _sequenceRelated;
                }
                // Accepts any string, null included, with no check against the two layouts. The
                // field starts at "1", so a child question built in code that never sets this
                // serializes as "1".
                set
                {
                    _sequenceRelated = value;
                }
            }

            /// <summary>
            /// 选项行文本框填内容为空时的情况
            /// </summary>
            public string itemEmpty { get; set; }

            /// <summary>
            /// 请求的时候需要传给计算类型的，子题的附件垃圾桶显示与否.
            /// </summary>
            public ObservableCollection<NoteFileList> noteFileList { get; set; }

            /// <summary>
            /// Attachments of this child question. The parent's FtpPaths reads each entry's
            /// localpath from here before it reads noteFileList, which is the reverse of the order
            /// it uses for the parent question itself.
            /// </summary>
            public ObservableCollection<Filelist> filelist { get; set; }

            [JsonIgnore]
            private ObservableCollection<ComboBoxItemcs> _questionTypeLevelList;
            /// <summary>
            /// Screen-only list of type-level choices. JsonIgnore keeps it out of the request body,
            /// so a deserialized child question always starts with this as null.
            /// </summary>
            [JsonIgnore]
            public ObservableCollection<ComboBoxItemcs> QuestionTypeLevelList
            {
                get
                {
                    return _questionTypeLevelList;
                }
                set
                {
                    // For a collection this is a reference comparison, so assigning the same
                    // instance again does nothing. A new collection with equal items still
                    // replaces the old one. This class has no change notification either way.
                    if (_questionTypeLevelList != value)
                    {
                        _questionTypeLevelList = value;
                    }
                }
            }
        }

        /// <summary>
        /// One attachment of a question or child question. localpath is what FtpPaths collects.
        /// isVisibilityCycleNum is a WPF Visibility, so a new Filelist starts as Visible, the
        /// enum's zero value, and with default Json.NET settings it is written as that number, not
        /// as a name.
        /// </summary>
        public class Filelist
        {

            /// <summary>
            /// 附件类型 1文档 2图片 3视频 4音频 5flash
            /// </summary>
            public string type { get; set; }

            /// <summary>
            /// 附件名称
            /// </summary>
            public string filename { get; set; }

            /// <summary>
            /// 大小，单位byte
            /// </summary>
            public string size { get; set; }

            /// <summary>
            /// ftp服务器，全路径 "ftp://ftpserver/excercise/xxx.doc"
            /// </summary>
            public string localpath { get; set; }

            public string fontSize { get; set; }

            /// <summary>
            /// 附件流媒体地址，使用时根据本地有无附件获得，详见接口文档附件流媒体说明
            /// </summary>
            public string streamPath { get; set; }

            /// <summary>
            /// 是否本地附件
            /// </summary>
            public bool islocalfile { get; set; }

            /// <summary>
            /// 是否可删除
            /// </summary>
            public bool isCanDelete { get; set; }

           
            /// <summary>
            /// 是否音频播放状态
            /// </summary>
            public bool isPlayState { get; set; }

            /// <summary>
            /// 附件来源
            /// </summary>
            public string fileSourceFlag { get; set; }

            /// <summary>
            /// 循环次数
            /// </summary>
            public string cycleNum { get; set; }

            /// <summary>
            /// 循环次数文本框的显隐性
            /// </summary>
            public Visibility isVisibilityCycleNum
            {
                get;
                set;
            }

        }


        /// <summary>
        /// One question in the batch. It derives from ModelBase for change notification and
        /// implements IResourceCache, IResourceKey, IFileRefrenceInfoList and IParameter through
        /// the forwarding properties further down. Each RaisePropertyChanged call passes the
        /// property name as a string literal, so renaming a property means updating that literal
        /// too, or bindings stop updating.
        /// </summary>
        public class Questionlist : ModelBase, IResourceCache, IResourceKey, IFileRefrenceInfoList, IParameter
        {
            /// <summary>
            /// 类型级别
            /// </summary>
            public string typelevel { get; set; }
            /// <summary>
            /// 类型级别的名称
            /// </summary>
            public string typelevelName { get; set; }
            /// <summary>
            /// 手机端类型标签Id
            /// </summary>
            private string _typelevellabelid;
            /// <summary>
            /// 手机端类型标签Id
            /// </summary>
            public string typelevellabelid
            {
                get
                {
                    return _typelevellabelid;
                }
                // Raises the notification on every assignment, even when the new value equals the
                // old one. Most setters in this class behave this way; only QuestionTypeLevelList,
                // TypeLevelEmptyToolTipContent and SelectCmbBoxItem compare first.
                set
                {
                    _typelevellabelid = value;
                    RaisePropertyChanged("typelevellabelid");
                }
            }
            private string _typelevellabelname;
            /// <summary>
            /// 手机端类型标签名称
            /// </summary>
            public string typelevellabelname
            {
                get
                {
                    return _typelevellabelname;
                }
                set
                {
                    _typelevellabelname = value;
                    RaisePropertyChanged("typelevellabelname");
                }
            }

            /// <summary>
            /// 是否英语题
            /// </summary>
            [JsonIgnore]
            private bool _isEnglish;
            /// <summary>
            /// Screen-only flag. Both the field and the property are JsonIgnore, so it is never
            /// sent and never read from JSON.
            /// </summary>
            [JsonIgnore]
            public bool IsEnglish
            {
                get
                {
                    return _isEnglish;
                }
                set
                {
                    _isEnglish = value;
                    RaisePropertyChanged("IsEnglish");
                }
            }

            /// <summary>
            /// 题目状态
            /// </summary>
            public string status { get; set; }

            /// <summary>
            /// 标题
            /// </summary>
            private string _title;
            /// <summary>
            /// 标题
            /// </summary>
            [RichText]
            public string title
            {
                get
                {
                    return _title;
                }
                // resourcesName forwards here, so assigning resourcesName also raises the "title"
                // notification.
                set
                {
                    _title = value;
                   RaisePropertyChanged("title");
                }
            }

            /// <summary>
            /// 备注
            /// </summary>
            private string _note;
            /// <summary>
            /// 备注
            /// </summary>
            [RichText]
            public string note
            {
                get
                {
                    return _note;
                }
                set
                {
                    _note = value;
                    RaisePropertyChanged("note");
                }
            }

            /// <summary>
            /// 难度
            /// </summary>
            private string _degree;
            /// <summary>
            /// 难度
            /// </summary>
            public string degree
            {
                get
                {
                    return _degree;
                }
                // Stored as a string, with no range check.
                set
                {
                    _degree = value;
                    RaisePropertyChanged("degree");
                }
            }

            /// <summary>
            /// 默认分值
            /// </summary>
            private string _defaultscore;
            /// <summary>
            /// 默认分值
            /// </summary>
            public string defaultscore
            {
                get
                {
                    return _defaultscore;
                }
                // Kept as a string here, while the response's Childquestion and Answerlist use
                // double scores.
                set
                {
                    _defaultscore = value;
                    RaisePropertyChanged("defaultscore");
                }
            }

            /// <summary>
            /// 分享范围
            /// </summary>
            public string sharerange { get; set; }

            /// <summary>
            /// 年级id
            /// </summary>
            public string grade { get; set; }

            /// <summary>
            /// 学科
            /// </summary>
            private string _subjectid;
            /// <summary>
            /// 学科
            /// </summary>
            public string subjectid
            {
                get
                {
                    return _subjectid;
                }
                // subjectId forwards to this setter, so writing either name raises "subjectid".
                // With default Json.NET settings both subjectid and subjectId are written to the
                // request, always with the same value.
                set
                {
                    _subjectid = value;
                    RaisePropertyChanged("subjectid");
                }
            }

            /// <summary>
            /// 学期
            /// </summary>
            public string term { get; set; }

            /// <summary>
            /// 关键字
            /// </summary>
            public string keyword { get; set; }

            /// <summary>
            /// 段落
            /// </summary>
            public string paragraphid { get; set; }

            /// <summary>
            /// 版本
            /// </summary>
            public string editiontypeid { get; set; }

            /// <summary>
            /// 学段
            /// </summary>
            public string studylevelid { get; set; }

            /// <summary>
            /// 信度
            /// </summary>
            public string discrimination { get; set; }

            /// <summary>
            /// 来源
            /// </summary>
            public string sourceid { get; set; }

            /// <summary>
            /// 填一行是前端的行数还是后端行数
            /// </summary>
            public string numprow { get; set; }

            /// <summary>
            /// 行号标签，1ABCD，2罗马，3阿拉伯
            /// </summary>
            public string rowlable { get; set; }

            /// <summary>
            /// 选项是否随机，0不随机，1随机，
            /// </summary>
            public string isitemrandom { get; set; }

            /// <summary>
            /// 是否机器阅卷
            /// </summary>
            public string isautomark { get; set; }

            /// <summary>
            /// 题目选项数组
            /// </summary>
            public ObservableCollection<Itemlist> itemlist { get; set; }

            /// <summary>
            /// 题目参考答案数组
            /// </summary>
            public List<Answerlist> answerlist { get; set; }

            /// <summary>
            /// 选定知识点
            /// </summary>
            private ObservableCollection<Knowledgelist> _knowledgelist;
            /// <summary>
            /// 选定知识点
            /// </summary>
            public ObservableCollection<Knowledgelist> knowledgelist
            {
                get
                {
                    return _knowledgelist;
                }
                // Only replacing the whole collection raises "knowledgelist". Adding or removing
                // items raises the ObservableCollection's own CollectionChanged event instead.
                set
                {
                    _knowledgelist = value;
                    RaisePropertyChanged("knowledgelist");
                }
            }

            /// <summary>
            /// 关联教辅资料
            /// </summary>
            public List<TeachingMaterialInfo> teachingmateriallist { get; set; }

            /// <summary>
            /// 我关注的教辅
            /// </summary>
            public ObservableCollection<MyBookConcern> myEditionlist { get; set; }

            /// <summary>
            /// 子题
            /// </summary>
            public Childquestionlist[] childquestionlist { get; set; }

            /// <summary>
            /// 附件
            /// </summary>
            private ObservableCollection<Filelist> _filelist;
            /// <summary>
            /// 附件
            /// </summary>
            public ObservableCollection<Filelist> filelist
            {
                get
                {
                    return _filelist;
                }
                // Replacing the collection raises "filelist". FtpPaths reads this at call time, so
                // it always reflects the current collection.
                set
                {
                    _filelist = value;
                    RaisePropertyChanged("filelist");
                }
            }

            /// <summary>
            /// 题注附件列表
            /// </summary>
            public ObservableCollection<NoteFileList> noteFileList { get; set; }

            /// <summary>
            /// 序列相关性，1左右相关性，2上下相关性
            /// </summary>
            private string _sequenceRelated = "1";
            /// <summary>
            /// 序列相关性，1左右相关性，2上下相关性
            /// </summary>
            public string sequenceRelated
            {
                get
                {
                    return _sequenceRelated;
                }
                // Same default of "1" as the child question, but here every assignment also raises
                // "sequenceRelated".
                set
                {
                    _sequenceRelated = value;
                    RaisePropertyChanged("sequenceRelated");
                }
            }

            /// <summary>
            /// The three row-label flags are independent backing fields. Nothing in this class
            /// keeps just one of them true or ties them to the rowlable string.
            /// </summary>
            private bool _rowlableAbcd;
            private bool _rowlableRomanNumeral;
            private bool _rowlableNumeral;

            /// <summary>
            /// ABC编号计数
            /// </summary>
            public bool rowlableAbcd
            {
                get { return _rowlableAbcd; }
                // Raises on every assignment, with no equality check. rowlableRomanNumeral and
                // rowlableNumeral follow the same pattern.
                set { _rowlableAbcd = value; RaisePropertyChanged("rowlableAbcd"); }
            }

            /// <summary>
            /// 罗马数字计数
            /// </summary>
            public bool rowlableRomanNumeral
            {
                get { return _rowlableRomanNumeral; }
                set { _rowlableRomanNumeral = value; RaisePropertyChanged("rowlableRomanNumeral"); }
            }

            /// <summary>
            /// 阿拉伯数字计数
            /// </summary>
            public bool rowlableNumeral
            {
                get { return _rowlableNumeral; }
                set { _rowlableNumeral = value; RaisePropertyChanged("rowlableNumeral"); }
            }

            /// <summary>
            /// 选项行文本框填内容为空时的情况
            /// </summary>
            public string itemEmpty { get;set; }

            /// <summary>
            /// 来源(当来源为自定义时添加用此个字段，他相当于来源表中的sourcename字段)（在干扰项作业中，"来源"变为了自字符串类型的字段）
            /// </summary>
            public string source { get; set; }

            /// <summary>
            /// 背景颜色
            /// </summary>
            private string _background;
            /// <summary>
            /// 背景颜色
            /// </summary>
            public string background
            {
                get
                {
                    return _background;
                }
                // Stored as a free-form string; no color format is checked.
                set
                {
                    _background = value;
                    RaisePropertyChanged("background");
                }
            }

            /// <summary>
            /// 循环次数
            /// </summary>
            private string _cycleNum = "0";
            /// <summary>
            /// 循环次数
            /// </summary>
            public string cycleNum
            {
                get
                {
                    return _cycleNum;
                }
                // The field starts at "0", so a question that never sets this serializes a loop
                // count of "0".
                set
                {
                    _cycleNum = value;
                    RaisePropertyChanged("cycleNum");
                }
            }

           /// <summary>
            /// 发布状态名称
            /// </summary>
            public string statusname { get; set; }

          
            /// <summary>
            /// 题目编码
            /// </summary>
            public string questioncode { get;set; }
          
            /// <summary>
            /// 版本号
            /// </summary>
            public double version { get; set; }

            /// <summary>
            /// 题目唯一id
            /// </summary>
            public string questionId { get; set; }
          
            /// <summary>
            /// 创建人id
            /// </summary>
            public string creator { get; set; }

            /// <summary>
            /// 题目类型级别
            /// </summary>
            [JsonIgnore]
            private ObservableCollection<ComboBoxItemcs> _questionTypeLevelList;
            /// <summary>
            /// Screen-only list of type-level choices, kept out of JSON. Deserialized questions
            /// start with null here.
            /// </summary>
            [JsonIgnore]
            public ObservableCollection<ComboBoxItemcs> QuestionTypeLevelList
            {
                get
                {
                    return _questionTypeLevelList;
                }
                set
                {
                    // This is a reference comparison, so only a different collection instance
                    // replaces the value and raises "QuestionTypeLevelList".
                    if (_questionTypeLevelList != value)
                    {
                        _questionTypeLevelList = value;
                        RaisePropertyChanged("QuestionTypeLevelList");
                    }
                }
            }

            /// <summary>
            /// 用来标识是否由游戏来添加题目
            /// </summary>
            public bool IsGameAddQusetion { get; set; }

            /// <summary>
            /// 题目类型级别为空的提示文案
            /// </summary>
            private string _typeLevelEmptyToolTipContent;
            /// <summary>
            /// 题目类型级别为空的提示文案
            /// </summary>
            public string TypeLevelEmptyToolTipContent
            {
                get
                {
                    return _typeLevelEmptyToolTipContent;
                }
                // String inequality compares text, so assigning the same message again raises no
                // notification. This property has no JsonIgnore, so with default settings it is
                // written into the request body too.
                set
                {
                    if (_typeLevelEmptyToolTipContent != value)
                    {
                       _typeLevelEmptyToolTipContent = value;
                        RaisePropertyChanged("TypeLevelEmptyToolTipContent");
                    }
                }
            }
            /// <summary>
            /// 编辑题时保存选中的ComboBoxItem,用于设置默认分数值是否能输入
            /// </summary>
            [JsonIgnore]
            private object _selectCmbBoxItem;
            /// <summary>
            /// Screen-only, kept out of JSON. Typed as object, so the inequality below compares
            /// references. Two boxed copies of the same value count as different and raise a
            /// notification.
            /// </summary>
            [JsonIgnore]
            public object SelectCmbBoxItem
            {
                get { return _selectCmbBoxItem; }
                // The notification is only raised when a different object is assigned. Reassigning
                // the currently selected item has no effect.
                set
                {
                    if (_selectCmbBoxItem != value)
                    {
                        _selectCmbBoxItem = value;
                        RaisePropertyChanged("SelectCmbBoxItem");
                    }
                }
            }
            /// <summary>
            /// 选项行文本框填内容为空时，循环次数文本框是否可编辑【true 可编辑/false 不可编辑】
            /// </summary>
            private bool _cycleNumSetting;
            /// <summary>
            /// 循环次数是否可设置
            /// </summary>
            public bool CycleNumSetting
            {
                get { return _cycleNumSetting; }
                // Raises on every assignment, with no equality check. Unlike the screen-only
                // members, this one is not JsonIgnore.
                set { _cycleNumSetting = value; RaisePropertyChanged("CycleNumSetting"); }
            }
            public string resourceVersion { get; set; }

            /// <summary>
            /// Forwards to questioncode, so the resource code and the question code are one value.
            /// </summary>
            public string resourceCode
            {
                get
                {
                    return questioncode;
                }
                set
                {
                    questioncode = value;
                }
            }

            /// <summary>
            /// 订正类型（订正中用到）
            /// </summary>
            public string contentType { get; set; }

            /// <summary>
            /// 学段
            /// </summary>
            public string sectionId
            {
                // Forwards to paragraphid, not to studylevelid.
                get
                {
                    return paragraphid;
                }
                set
                {
                    paragraphid = value;
                }
            }

            /// <summary>
            /// 年级id
            /// </summary>
            public string gradeId
            {
                // Forwards to grade.
                get
                {
                    return grade;
                }
                set
                {
                    grade = value;
                }
            }

            /// <summary>
            /// 学科
            /// </summary>
            public string subjectId
            {
                // Forwards through the subjectid setter, so it raises "subjectid" as well.
                get
                {
                    return subjectid;
                }
                set
                {
                    subjectid = value;
                }
            }

            /// <summary>
            /// 学期
            /// </summary>
            public string termId
            {
                // Forwards to term.
                get
                {
                    return term;
                }
                set
                {
                    term = value;
                }
            }
            /// <summary>
            /// 分享范围
            /// </summary>
            public string shareRange
            {
                // Forwards to sharerange; the two names differ only in letter case.
                get
                {
                    return sharerange;
                }
                set
                {
                    sharerange = value;
                }
            }
            /// <summary>
            /// 创建人id
            /// </summary>
            public string creatorId
            {
                // Forwards to creator.
                get
                {
                    return creator;
                }
                set
                {
                    creator = value;
                }
            }

            /// <summary>
            /// 题型
            /// </summary>
            public string questionType
            {
                // Forwards to typelevel.
                get
                {
                    return typelevel;
                }
                set
                {
                    typelevel = value;
                }
            }

            /// <summary>
            /// Forwards to typelevelName. It does not read or write typelevellabelname, which is a
            /// separate field with its own notification.
            /// </summary>
            public string typeLevelLabelName
            {
                get
                {
                    return typelevelName;
                }
                set
                {
                    typelevelName = value;
                }
            }
            /// <summary>
            /// 服务器端更新时间
            /// </summary>
            public string lastUpdateTime { get; set; }

            /// <summary>
            /// 题目引用次数
            /// </summary>
            public string referTimes { get; set; }

            /// <summary>
            /// 0：新加的需要提交，1提交中，2提交完成
            /// </summary>
            public int submitState { get; set; }

            /// <summary>
            /// 题目Json文件路径
            /// </summary>
            [JsonIgnore]
            public string jsonPath { get; set; }

            /// <summary>
            /// 是否可查询，1：可查询，0：不可查询
            /// </summary>
            private bool _isCanQuery = true;
            /// <summary>
            /// 是否可查询，1：可查询，0：不可查询
            /// </summary>
            public bool isCanQuery
            {
                // No change notification. The field starts as true, so a new question counts as
                // queryable until this is set.
                get { return _isCanQuery; }
                set { _isCanQuery = value; }
            }

            public long UnSyncTimes { get; set; }

            /// <summary>
            /// 1.是否包含易学本下载部分的数据  2.^分割：题目的名称;引用的教辅资料;使用选择题型的名字;创建人姓名
            /// </summary>
            public string Reserve { get; set; }

            /// <summary>
            /// Forwards to questionId. When QuestionConverter finds this empty, it sets it to
            /// clientCode, which writes questionId. For example, a null questionId and clientCode
            /// "c1" leave questionId as "c1".
            /// </summary>
            public string resourcesId
            {
                get { return questionId; }
                set { questionId = value; }
            }

            public string subContentType
            {
                // Always returns the Question member of SubContentTypeEnum, converted by
                // EnumToString. The setter discards its value, so a value read from JSON or
                // assigned in code never changes what is returned.
                get { return SubContentTypeEnum.Question.EnumToString(); }
                set { }
            }

            /// <summary>
            /// Fallback identifier. QuestionConverter copies it into resourcesId, and so into
            /// questionId, when that is null or empty.
            /// </summary>
            public string clientCode { get; set; }

            /// <summary>
            /// Forwards to title, so writes raise the "title" notification.
            /// </summary>
            public string resourcesName
            {
                get { return title; }
                set { title = value; }
            }

            public string format { get; set; }

            /// <summary>
            /// 创建人姓名
            /// </summary>
            public string CreatorName { get; set; }

            /// <summary>
            /// Builds a new list on every read; nothing is cached. The order is: the question's
            /// noteFileList, then its filelist, then for each non-null child its filelist followed
            /// by its noteFileList. Null entries are skipped, but a non-null entry whose localpath
            /// is null adds a null path. Duplicates are kept. Example: one note file, two files and
            /// one child with a single file give four paths in that order. JsonIgnore keeps the
            /// list out of the request.
            /// </summary>
            [JsonIgnore]
            public List<string> FtpPaths
            {
                get
                {
                    var filePathList = new List<string>();
                    if (noteFileList != null)
                    {
                        // Each collection is checked for null first, so a question without
                        // attachments yields an empty list rather than throwing.
                        filePathList.AddRange(noteFileList.Where(noteFile => noteFile != null).Select(noteFile => noteFile.localpath));
                    }
                    if (filelist != null)
                    {
                        filePathList.AddRange(filelist.Where(file => file != null).Select(file => file.localpath));
                    }
                    if (childquestionlist != null)
                    {
                        // Null child questions are skipped before their lists are read.
                        foreach (var childquestion in childquestionlist.Where(childquestion => childquestion != null))
                        {
                            if (childquestion.filelist != null)
                            {//子题目附件路径
                                filePathList.AddRange(childquestion.filelist.Where(file => file != null).Select(file => file.localpath));
                            }
                            if (childquestion.noteFileList != null)
                            {//子题目题注附件
                                filePathList.AddRange(childquestion.noteFileList.Where(noteFile => noteFile != null).Select(noteFile => noteFile.localpath));
                            }
                        }
                    }
                    return filePathList;
                }
            }
            /// <summary>
            /// Returns the subContentType value under a differently cased name. JsonIgnore keeps it
            /// from being serialized next to subContentType.
            /// </summary>
            [JsonIgnore]
            public string SubContentType
            {
                get
                {
                    return subContentType; 
                }
            }
        }

        /// <summary>
        /// 我关注的教辅（易学本）列表数据源
        /// 支持自定义来源【包括期末复习查词等】
        /// </summary>
        public class MyBookConcern
        {
            /// <summary>
            /// 我关注的教辅
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 我关注的教辅Id
            /// </summary>
            public string ID { get; set; }
            /// <summary>
            /// There is no parameterless constructor, so code that builds this type must supply
            /// both the name and the id.
            /// </summary>
            public MyBookConcern(string Name, string ID)
            {
                this.Name = Name;
                this.ID = ID;
            }
            /// <summary>
            /// Returning Name means any control that shows the object through ToString, with no
            /// template, displays its name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// 题注附件列表
        /// </summary>
        public class NoteFileList
        {
            /// <summary>
            /// 附件类型1文档 2图片 3视频 4音频 5flash
            /// </summary>
            public string type { get; set; }
            /// <summary>
            /// 附件名称
            /// </summary>
            public string filename { get; set; }

            /// <summary>
            /// 大小，单位byte
            /// </summary>
            public string size { get; set; }

            /// <summary>
            /// ftp服务器，全路径 "ftp://ftpserver/excercise/xxx.doc"
            /// </summary>
            public string localpath { get; set; }

            /// <summary>
            /// 是否本地附件
            /// </summary>
            public bool islocalfile { get; set; }

            /// <summary>
            /// 是否可删除
            /// </summary>
            public bool isCanDelete { get; set; }

            /// <summary>
            /// 附件流媒体地址，使用时根据本地有无附件获得，详见接口文档附件流媒体说明
            /// </summary>
            public string streamPath { get; set; }

           
            /// <summary>
            /// 是否音频播放状态
            /// </summary>
            public bool isPlayState { get; set; }

            /// <summary>
            /// 附件的解析大小
            /// </summary>
            public string _fontSize;

            /// <summary>
            /// Wraps the public field _fontSize. Json.NET writes public fields by default, so with
            /// default settings both _fontSize and fontSize appear, carrying the same value.
            /// </summary>
            public string fontSize
            {
                get { return _fontSize; }
                set { _fontSize = value; }
            }

            /// <summary>
            /// 附件来源
            /// </summary>
            public string fileSourceFlag { get; set; }
        }

        /// <summary>
        ///  关联教辅资料
        /// </summary>
        public class TeachingMaterialInfo
        {
            /// <summary>
            /// 教辅ID
            /// </summary>
            public string teachingmaterialid { get; set; }
            /// <summary>
            /// 教辅名称
            /// </summary>
            public string teachingmaterialName { get; set; }
            /// <summary>
            /// 章节列表
            /// </summary>
            public List<ChapterInfo> chapterlist { get; set; }
        }

        /// <summary>
        /// 章节列表
        /// </summary>
        public class ChapterInfo
        {
            /// <summary>
            /// 章节ID
            /// </summary>
            public string chapterid { get; set; }
            /// <summary>
            /// 章节名称
            /// </summary>
            public string chapterName { get; set; }
        }
    }

    /// <summary>
    /// 题目参数
    /// </summary>
    public class QuestionParam
    {
        /// <summary>
        /// 题目ID
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 是否修改题目
        /// </summary>
        public bool IsModify { get; set; }
    }

    /// <summary>
    /// 题注附件包装类
    /// </summary>
    public class NoteFileListWrap
    {
        /// <summary>
        /// Pairs one note attachment with the question it belongs to, identified by QuestionId, so
        /// a single note file can be passed around on its own.
        /// </summary>
        public GetQuestionAddReq.NoteFileList NoteFileList { get; set; }
        /// <summary>
        /// 引入题目ID
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// Plain string that is set independently; nothing here ties it to
        /// Questionlist.SubContentType.
        /// </summary>
        public string SubContentType { get; set; }
    }
}
