/*
 * Defines the request and reply for fetching a paper's details, plus the question, option and item
 * shapes that the reply's papers contain. Both top classes carry a Portal attribute naming
 * getPaperInfo with resource caching, and the request tags paperId and a fixed subContentType for
 * the DB resource lookup. The reply meets its cache and key interfaces by forwarding most of their
 * members to the first entry of paperList. Reads return an empty string while that list is null or
 * empty, and the first write creates a one-entry list. PaperQuestionList adds change notification
 * to three of its properties through its base class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question;

namespace RalmeNix.JsonModel.Paper.GetPaperInfo
{
    /// <summary>
    /// StartAp - 根据试卷ID获取试卷详情。
    /// </summary> 
    [Portal(ProtalName = "getPaperInfo", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Paper)]
    public class GetPaperInfoReq : IReqBase
    {
        /// <summary>
        /// Tagged as the resource ID of the DB resource request, so this is the value the lookup
        /// uses to pick the paper.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string paperId { get; set; }

        /// <summary>
        /// Getter only and always "60002", so nothing can assign it.
        /// GetPaperInfoResp.subContentType returns the same string, so request and reply carry one
        /// sub content type.
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType { get { return "60002"; }  }
        /// <summary>
        /// ID- 发布ID，  如果发布ID不为空，则查询当前发布下某个学生的详细信息
        /// </summary> 
        public string publishId { get; set; }

        public string GameId { get; set; }

        /// <summary>
        /// String- 结果类型：submit表示学生提交的结果；send表示下发的试卷；其余时候表示试卷内容
        /// </summary> 
         public string type { get; set; }
    }

    /// <summary>
    /// StartAp - 试卷详情
    /// </summary>
    [Portal(ProtalName = "getPaperInfo", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Paper, IsContainRichText = true)]
    public class GetPaperInfoResp : IRespBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// ID- 试卷发布ID
        /// </summary> 
         public string publishId { get; set; }

        /// <summary>
        /// String- 试卷发布名称
        /// </summary> 
         public string publishName { get; set; }

        /// <summary>
        /// ID- 试卷发布类型：1：试卷测试；2：作业测试; 3 复习卷
        /// </summary> 
         public string publishTypeId { get; set; }

        /// <summary>
        /// String-（增量布置类型时返回,1:基础落实练习，2:弱项提优训练，3:创新拔高备考
        /// </summary>
        public string publishTypeName { get; set; }
        /// <summary>
        /// String- 发布时间
        /// </summary> 
         public string publishTime { get; set; }


        /// <summary>
        /// ObjectArray- 试卷列表对象
        /// </summary>
        public List<PaperList> paperList { get; set; }

        public ServerResult serverResult { get; set; }

        #region 实现IResourceKey接口
        /// <summary>
        /// 试卷创建人姓名
        /// </summary>
        public string creatorName{get;set;}
        #endregion

        #region 实现IResourceCache接口
        /// <summary>
        /// Reads paperList[0].paperId. The setter writes into that first entry, and when there is
        /// no entry it first replaces paperList with a new list holding one blank PaperList. Every
        /// forwarding member below follows this pattern, so they all share one entry. Example: on a
        /// fresh reply, setting resourcesId to "P1" creates the entry; setting resourceVersion to
        /// "3" afterwards finds a non-empty list and fills version on that same entry.
        /// </summary>
        public string resourcesId {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    // Only the first paper counts: entries after index 0 are never read or written
                    // by these cache members.
                    return paperList[0].paperId;
                }
                else
                {
                    // An empty string, not null, comes back here, so a caller cannot tell a
                    // missing paper list from a stored empty ID.
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].paperId = value;
                }
                else
                {
                    // A new list is assigned even when paperList was an existing empty list, so a
                    // caller still holding the old list object does not see the added entry.
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    // Index 0 is valid because the list was just created with exactly one element.
                    paperList[0].paperId = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].version under the same first-entry rules as resourcesId.
        /// </summary>
        public string resourceVersion {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].version;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].version = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].version = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].paperCode, with an empty string on read when there is no entry.
        /// </summary>
        public string resourceCode
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].paperCode;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].paperCode = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].paperCode = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].title, so the cached resource name is the first paper's title.
        /// </summary>
        public string resourcesName
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].title;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].title = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].title = value;
                }
            }
        }

        /// <summary>
        /// Stored on the reply itself and not forwarded to paperList, unlike most members of this
        /// region.
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// Always returns "60002". The empty setter throws away anything assigned, including values
        /// arriving through deserialization.
        /// </summary>
        public string subContentType
        {
            get
            {
                return "60002";
            }
            set { }
        }

        public string format { get; set; }

        /// <summary>
        /// Forwards to paperList[0].section, even though the interface member and the field have
        /// different names.
        /// </summary>
        public string sectionId
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].section;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].section = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].section = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].grade, with the same empty-list handling as resourcesId.
        /// </summary>
        public string gradeId
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].grade;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].grade = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].grade = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].subjectId. Writing it on an empty reply creates the shared
        /// first entry.
        /// </summary>
        public string subjectId
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].subjectId;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].subjectId = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].subjectId = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].term, even though the interface member and the field have
        /// different names.
        /// </summary>
        public string termId
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].term;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].term = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].term = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].share, so the share range is read from and written to the first
        /// paper.
        /// </summary>
        public string shareRange
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].share;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].share = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].share = value;
                }
            }
        }

        /// <summary>
        /// Forwards to paperList[0].creatorId under the same first-entry rules.
        /// </summary>
        public string creatorId
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].creatorId;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].creatorId = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].creatorId = value;
                }
            }
        }

        /// <summary>
        /// This property and the ones up to submitState are plain values held on the reply and are
        /// not mirrored into paperList.
        /// </summary>
        public string questionType { get; set; }

        public string typeLevelLabelName { get; set; }

        public string clientCode { get; set; }

        public string lastUpdateTime { get; set; }

        public string referTimes { get; set; }

        /// <summary>
        /// An int, so it reads 0 when JSON omits it or before anything is assigned.
        /// </summary>
        public int submitState { get; set; }

        /// <summary>
        /// JsonIgnore keeps Newtonsoft from writing or reading this property. It never travels in
        /// the JSON and has to be set in code.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// Always true; assignments are thrown away.
        /// </summary>
        public bool isCanQuery
        {
            get
            {
                return true;
            }
            set { }
        }

        /// <summary>
        /// Excluded from JSON like jsonPath, so its value exists only in memory and starts at 0 on
        /// a freshly deserialized object.
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }

        /// <summary>
        /// Forwards to paperList[0].creatorName. The creatorName auto-property above is stored
        /// separately, so setting one leaves the other unchanged and the two can report different
        /// values.
        /// </summary>
        public string CreatorName
        {
            get
            {
                if (paperList != null && paperList.Any())
                {
                    return paperList[0].creatorName;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                if (paperList != null && paperList.Any())
                {
                    paperList[0].creatorName = value;
                }
                else
                {
                    paperList = new List<PaperList>();
                    paperList.Add(new PaperList());
                    paperList[0].creatorName = value;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 测卷列表对象
    /// </summary>
    [Serializable]
    public class PaperQuestionList : QuestionProperty
    {
        /// <summary>
        /// String forms of the first three codes in the list on questionType: 1 single choice, 2
        /// multiple choice, 3 true/false.
        /// </summary>
        public const string SingleChoiceType = "1";
        public const string MultipleChoiceType = "2";
        public const string TrueFalseType = "3";

        /// <summary>
        /// 选项列表
        /// </summary>
        public List<AnswerList> answerList { get; set; }

        /// <summary>
        /// 默认分数
        /// </summary>
        public string defaultScore { get; set; }

        /// <summary>
        /// 难度
        /// </summary>
        public string degree { get; set; }

        /// <summary>
        /// 难度名称
        /// </summary>
        public string degreeName { get; set; }

        /// <summary>
        /// 试题列表
        /// </summary>
        public List<ItemList> itemList { get; set; }

        /// <summary>
        /// 文本-题目注释
        /// </summary>
        [RichText]
        public string note { get; set; }

        /// <summary>
        /// ID-题目ID
        /// </summary>
        public string questionId { get; set; }

        public string questionCode { get; set; }

        /// <summary>
        /// ID-题目类型：1：单选；2：多选 3：判断 5：填空 8：作文；12：英语会话；20：口语周报表；21：英语四线三格; 23:单词拼写；24：单词听写；25：选词填空；26：单词配图 27：语音 30：音频 47：听后选择35：填空题(新) 53：数学口算 101单篇美文朗读
        /// </summary>
        public string questionType { get; set; }

        /// <summary>
        /// 字符串-题目类型
        /// </summary>
        public string questionTypeName { get; set; }

        /// <summary>
        /// ID-知识点名称(换成)
        /// </summary>
        public string typelevellabelname { get; set; }

        /// <summary>
        /// ID-知识点ID（换成）
        /// </summary>
        public string typelevellabelid { get; set; }

        /// <summary>
        /// 是否必做题
        /// </summary>
        public string isEssential { get; set; }

        /// <summary>
        /// 是否支持自动批改
        /// </summary>
        public string isAutoMark { get; set; }

        /// <summary>
        /// ID-题目序号(组卷用)
        /// </summary>
        public string Sequence { get; set; }

        /// <summary>
        /// ID-举一反三的专题
        /// </summary>
        public string subThemesName { get; set; }

        /// <summary>
        /// 文本-题目
        /// </summary>
        [RichText]
        public string title { get; set; }

        /// <summary>
        /// 上传文档或音频列表
        /// </summary>
        public List<File> fileList { get; set; }

        /// <summary>
        /// 字符串- 正确人数
        /// </summary>
        public string rightPeopleNum { get; set; }

        /// <summary>
        /// 字符串- 错误人数
        /// </summary>
        public string wrongPeopleNum { get; set; }

        /// <summary>
        /// 小题列表（如果有则是题组）
        /// </summary>
        public List<ChildQuestion> childQuestionList { get; set; }

        /// <summary>
        /// ID-知识点ID
        /// </summary>
        public string typeLevelLabelId { get; set; }

        /// <summary>
        /// 字符串-知识点名称
        /// </summary>
        public string typeLevelLabelName { get; set; }

        /// <summary>
        /// ID-置顶（1置顶）isTop不为空的时候表示置顶，置顶的话应该将此字段改为1，反之0
        /// </summary>
        public string isTop { get; set; }

        /// <summary>
        /// 字符串-创建人
        /// </summary>
        public string creator { get; set; }

        public string typeLevel { get; set; }

        public string typeLevelName { get; set; }

        /// <summary>
        /// Backs isChecked. Its setter calls OnPropertyChanged on every assignment with no equality
        /// check, so assigning the same value still notifies.
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// 字符串-发布保存试卷时，是否选中
        /// </summary>
        public bool isChecked { get { return _isChecked; } set { _isChecked = value; OnPropertyChanged(new PropertyChangedEventArgs("isChecked")); } }

        /// <summary>
        /// ID-当itemType为20或30时，表示是否选中为空字段
        /// </summary>
        public string itemEmpty { get; set; }

        /// <summary>
        /// 字符串-发布保存试卷时候绑定行数据
        /// </summary>
        public string rowlable { get; set; }

        /// <summary>
        /// 文件批注列表
        /// </summary>
        public List<NoteFileList> noteFileList { get; set; }
        public string wholeQuestionSequence { get; set; }
        public List<Answer> myAnswerList { get; set; }
        public List<ResultPic> resultPicList { get; set; }
        /// <summary>
        /// Backing fields for background and result. Each setter stores the new value before
        /// calling OnPropertyChanged, so a handler that reads the property sees the updated value.
        /// </summary>
        private string _background;
        private string _result;
        /// <summary>
        /// 背景图
        /// </summary>
        public string background {
            get
            {
                return _background;
            }
            set
            {
                _background = value;
                OnPropertyChanged(new PropertyChangedEventArgs("background"));
            }
        }

        /// <summary>
        /// 结果 True False
        /// </summary>
        public string result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
                OnPropertyChanged(new PropertyChangedEventArgs("result"));
            }
        }

        /// <summary>
        /// 得分
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// 是否开放原卷
        /// </summary>
        public string isSendBackAnswer { get; set; }

        /// <summary>
        /// 是否开放结果
        /// </summary>
        public string isSendBackResult { get; set; }

        /// <summary>
        /// 是否开放评语
        /// </summary>
        public string isSendBackNote { get; set; }

        /// <summary>
        /// String- 是否允许修改：0：否，1：是
        /// </summary>
        public string isAllowEdit { get; set; }

        /// <summary>
        /// ID- 年级ID
        /// </summary>
        public string grade { get; set; }

        /// <summary>
        /// ID- 科目ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// ID- 字符串-学期ID
        /// </summary>
        public string term { get; set; }

        /// <summary>
        /// ID- 半期Id
        /// </summary>
        public string paragraphId { get; set; }
        /// <summary>
        /// String-循环次数
        /// </summary>
        public int cycleNum { get; set; }


        /// <summary>
        /// Defaults to "1" (sound first, then subtitles). JSON that omits sequenceRelated keeps
        /// this default, while an explicit null in the JSON replaces it with null.
        /// </summary>
        private string _sequenceRelated = "1";
        /// <summary>
        /// ID-声音与字幕的时序关系(1:声音结束后出现字幕;2:整体同时出现或播放;3:按字幕讲解的顺序和短语出现的顺序;4:声音和字幕无关系,声音循环播放)
        /// </summary>
        public string sequenceRelated { get { return _sequenceRelated; } set { _sequenceRelated = value; } }

        /// <summary>
        /// ID-是否推荐(0:不推荐 1:推荐)
        /// </summary>
        public string isRecommend { get; set; }

        /// <summary>
        /// Object- 关联知识点无名词
        /// </summary>
        public List<Knowledgelist> knowledgeList { get; set; }

        /// <summary>
        /// Object- 关联教材目录无名词
        /// </summary>
        public List<ChapterInfo> chapterList { get; set; }
    }

    /// <summary>
    /// 测卷-题目-选项列表对象
    /// </summary>
    [Serializable]
    public class AnswerList
    {
        /// <summary>
        /// 字符串- 选项内容
        /// </summary>
        [RichText]
        public string content { get; set; }

        /// <summary>
        /// ID- 选项得分：对于选择判断填空题，针对小题，不需要老师评卷，服务器对比给出正确的分数；对于作文，需要老师评卷时，需要给出选项的分数。
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// ID- 选项序号
        /// </summary>
        public string sequenceNo { get; set; }
    }

    /// <summary>
    /// 口语周报，英语四线三格题目列表对象
    /// </summary>
    [Serializable]
    public class ItemList
    {
        /// <summary>
        /// 字符串- 选项内容
        /// </summary>
        [RichText]
        public string content { get; set; }

        /// <summary>
        /// ID- 题项序号
        /// </summary>
        public string sequenceNo { get; set; }
        /// <summary>
        /// ID- 题项列号，二维码试题中的改序号递增，不重置
        /// </summary>
        public string colNo { get; set; }
        /// <summary>
        /// Number- 宽度缩放值
        /// </summary>
        public int width { get; set; }
        /// <summary>
        /// Number- 高度缩放值
        /// </summary>
        public int height { get; set; }
    }
}
