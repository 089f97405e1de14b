/*
 * Describes the JSON request body for modifying questions: a list of Question objects plus a
 * modifyType string, with nested types for options, answers, child questions, attached files and
 * note files. Question doubles as a cached resource record. Many of its interface-facing
 * properties, such as resourceCode, gradeId or resourcesId, read and write the same backing
 * property as a lowercase field, so either name sees the same value. FtpPaths walks the question
 * and its child questions to collect local file paths. knowledgelist is the only property whose
 * setter raises a change notification.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion
{
    /// <summary>
    /// The attribute ties this request to the modifyQuestion portal and names questionList by
    /// string, both as the cache property and as the list property holding files without an MD5, so
    /// renaming questionList means updating these strings too.
    /// </summary>
    [Portal(ProtalName = "modifyQuestion", Module = ModuleEnum.QuestionCenter, IsNeedCache = true
         , SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.Question, OperateType = ResourceOperateType.Modify, IsList = true, CachePropertyName = "questionList", IsContainRichText = true,
         IsContainNoneMd5File = true, IsListNoneMd5FileProperty = true, ContainNoneMd5FileProperty = "questionList")]
    public class ModifyQuestionReq : IReqBase
    {
        #region quesiton
        /// <summary>
        /// One question being modified; as a ModelBase it can notify bindings, but only the
        /// knowledgelist setter does so, so changes to other properties are not announced.
        /// </summary>
        public class Question : ModelBase, IResourceCache,IResourceKey,IFileRefrenceInfoList
        {

            /// <summary>
            /// Backing value for cycleNum, which reads as "0" until something assigns it.
            /// </summary>
            private String _cycleNum = "0";
            /// <summary>
            /// Backing value for sequenceRelated, starting at "1"; Childquestionlist uses the same
            /// default.
            /// </summary>
            private String _sequenceRelated = "1";
            public String questionid { get; set; }
            public String questionCode { get; set; }
            public String typelevel { get; set; }
            public String typelevellabelid { get; set; }
            public String typelevellabelname { get; set; }
            public String status { get; set; }
            [RichText]
            public String title { get; set; }
            [RichText]
            public String note { get; set; }
            public Itemlist[] itemlist { get; set; }
            public String degree { get; set; }
            public Answerlist[] answerlist { get; set; }
            public Double defaultscore { get; set; }
            public String sharerange { get; set; }
            public String grade { get; set; }
            public String subjectid { get; set; }
            public String term { get; set; }
            public String keyword { get; set; }
            public String paragraphid { get; set; }

            private ObservableCollection<Knowledgelist> _knowledgelist;
            public ObservableCollection<Knowledgelist> knowledgelist
            {
                get { return this._knowledgelist; }
                // Replacing the whole collection raises a change for knowledgelist; adding or
                // removing items inside it is reported by the ObservableCollection itself, not by
                // this setter.
                set { this._knowledgelist = value; base.RaisePropertyChanged("knowledgelist"); }
            } 


            public Childquestionlist[] childquestionlist { get; set; }
            public Filelist[] filelist { get; set; }
            ///<summary>
            ///相邻Sequence的关系: 0,或 1,或 2,3...
            ///</summary>
            public String numprow { get; set; }


            ///<summary>
            ///行标签: 按顺序行编号，数字类型: 0,1,2,3...
            ///字母类型: a,b,c,d..
            ///</summary>
            public String rowlable { get; set; }
            ///<summary>
            ///随机方式: 0 不随机;1随机
            ///</summary>
            public String isitemrandom { get; set; }
            ///<summary>
            ///课本版本ID
            ///</summary>
            public String editiontypeid { get; set; }
            ///<summary>
            ///题目来源ID
            ///</summary>
            public String sourceid { get; set; }
            ///<summary>
            ///学段: 小学:1,初中:2,高中:3
            ///</summary>
            public String studylevelid { get; set; }

            /// <summary>
            /// 是否自动批改。0：自动批阅试题 1：客观题自动判分 2:提交后自动批阅作业 3:提交后自动批阅试卷
            /// </summary>
            public String isautomark { get; set; }
            ///<summary>
            ///试题难度{0:简单;1:一般;2:中等;3:较难;4:难}
            ///</summary>
            public String discrimination { get; set; }
            ///<summary>
            ///教材信息
            ///</summary>
            public List<GetQuestionAddReq.TeachingMaterialInfo> teachingmateriallist { get; set; }
            /// <summary>
            /// 如果选项全空显示为空1 否则0
            /// </summary>
            public String itemEmpty { get; set; }
            /// <summary>
            /// Note attachments whose localpath values are gathered by FtpPaths ahead of the
            /// regular filelist.
            /// </summary>
            public ObservableCollection<NoteFileList> noteFileList { get; set; }


            /// <summary>
            /// 来源
            /// </summary>
            public String source { get; set; }
            /// <summary>
            /// 背景
            /// </summary>
            public String background { get; set; }

            #region ResourceCaches Filed
            public String cycleNum
            {
                get { return _cycleNum; }
                set { this._cycleNum = value; }
            }
            public String sequenceRelated
            {
                get { return _sequenceRelated; }
                set { this._sequenceRelated = value; }
            }
            public String resourceVersion
            {
                get; set;
            }

            /// <summary>
            /// From here on several properties are aliases: resourceCode, sectionId, gradeId,
            /// subjectId, termId, shareRange, questionType and typeLevelLabelName each read and
            /// write the matching lowercase property. For example, setting gradeId to "7" makes
            /// grade "7" as well. Under default Newtonsoft settings both names are written into the
            /// JSON with the same value.
            /// </summary>
            public String resourceCode
            {
                get { return questionCode; }
                set { questionCode = value; }
            }

            public String contentType
            {
                get; set;
            }

            public String sectionId
            {
                get { return paragraphid; }
                set { paragraphid = value; }
            }
            public String gradeId
            {
                get
                {
                    return grade;
                }
                set
                {
                    grade = value;
                }
            }

            public String subjectId
            {
                get { return subjectid; }
                set
                {
                    subjectid = value;
                }
            }

            public String termId
            {
                get { return term; }
                set { term = value; }
            }


            public String shareRange
            {
                get { return sharerange; }
                set { sharerange = value; }
            }

            public String creatorId
            {
                get; set;
            }

            public String questionType
            {
                get { return typelevel; }
                set { typelevel = value; }
            }

            public String typeLevelLabelName
            {
                get { return typelevellabelname; }
                set { typelevellabelname = value; }
            }


            public String lastUpdateTime
            {
                get; set;
            }

            public String referTimes { get; set; }

            public int submitState { get; set; }

            /// <summary>
            /// Marked JsonIgnore, so it never appears in the serialized request body.
            /// </summary>
            [JsonIgnore]
            public String jsonPath { get; set; }

            /// <summary>
            /// 是否可查询
            /// 用于资源优化同时资源数量超过2025时显示部分资源,同时不影响查询.而设置此字段不进行上传
            /// </summary>
            private bool _isCanQuery = true;
            /// <summary>
            /// Reads as true through _isCanQuery whenever it has not been set.
            /// </summary>
            public bool isCanQuery { get { return _isCanQuery; } set { _isCanQuery = value; } }
            public long UnSyncTimes { get; set; }

            public String Reserve { get; set; }

            /// <summary>
            /// resourcesId aliases questionid, and resourcesName below aliases title, so assigning
            /// a resource name rewrites the rich-text title.
            /// </summary>
            public String resourcesId
            {
                get
                {
                    return this.questionid;
                }
                set
                {
                    this.questionid = value;
                }
            }

            /// <summary>
            /// Always yields the string form of SubContentTypeEnum.Question; the empty setter
            /// discards any value, so deserializing a different value has no effect.
            /// </summary>
            public String subContentType
            {
                get
                {
                    return EnumUtils.EnumToString(SubContentTypeEnum.Question);
                }
                set
                {
                    
                }
            }


            public String clientCode
            {
                get;
                set;
            }

            public String resourcesName
            {
                get
                {
                    return this.title;
                }
                set
                {
                    this.title = value;
                }
            }

            public String format { get; set; }

            public String CreatorName { get; set; }



            /// <summary>
            /// Collects the local paths of every attachment and is left out of the JSON. The order
            /// is the question's note files, then its files, then, for each non-null child
            /// question, its files followed by its note files. Null list entries are skipped, but
            /// an entry whose localpath is null still adds a null string. With no attachments at
            /// all the result is an empty list rather than null.
            /// </summary>
            [JsonIgnore]
            public List<String> FtpPaths
            {
                get
                {
                    List<String> results = new List<string>();
                    if(noteFileList!=null)
                    results.AddRange(noteFileList.Where(noteFile => noteFile != null)
                        .Select(noteFile => noteFile.localpath));

                    if (filelist != null)
                        results.AddRange(filelist.Where(file => file != null)
                            .Select(file => file.localpath));
                    if(childquestionlist!=null)
                    {
                        // A child's filelist is a List rather than an array as on the parent, but
                        // both are filtered and projected the same way.
                        foreach (Childquestionlist item in childquestionlist.Where(childquestion=>childquestion!=null))
                        {
                            if(item.filelist!=null)
                            results.AddRange(item.filelist.Where(file => file != null)
                            .Select(file => file.localpath));

                            if (item.noteFileList != null)
                                results.AddRange(item.noteFileList.Where(noteFile => noteFile != null)
                                    .Select(noteFile => noteFile.localpath));
                        }
                    }
                    return results;
                }
            }


            /// <summary>
            /// Read-only, JSON-ignored copy of subContentType, so it always equals the Question
            /// enum string.
            /// </summary>
            [JsonIgnore]
            public String SubContentType
            {
                get { return this.subContentType; }
            }



            #endregion
        }
        #endregion
        #region Itemlist
        /// <summary>
        /// One option of a question; content is rich text, while width and height are integers that
        /// stay 0 when absent.
        /// </summary>
        public class Itemlist
        {
            public String sequenceno { get; set; }
            [RichText]
            public String content { get; set; }
            public String colNo { get; set; }
            public int width { get; set; }
            public int height { get; set; }
        }
        #endregion
        #region Answerlist
        /// <summary>
        /// One answer entry; content is rich text and score is a Double that stays 0 when absent.
        /// </summary>
        public class Answerlist
        {
            public String sequenceno { get; set; }
            [RichText]
            public String content { get; set; }
            public Double score { get; set; }
        }
        #endregion
        #region Childquestionlist
        /// <summary>
        /// A sub-question nested in a composite question, with its own options, answers and
        /// attachments; FtpPaths reads its filelist and noteFileList.
        /// </summary>
        public class Childquestionlist
        {
            public String typelevel { get; set; }
            public String typelevellabelid { get; set; }
            [RichText]
            public String title { get; set; }
            [RichText]
            public String note { get; set; }
            public Itemlist[] itemlist { get; set; }
            public Answerlist[] answerlist { get; set; }
            public Double defaultscore { get; set; }
            ///<summary>
            ///相邻Sequence的关系: 0,或 1,或 2,3...
            ///</summary>
            public String numprow { get; set; }
            ///<summary>
            ///行标签: 按顺序行编号，数字类型: 0,1,2,3...
            ///字母类型: a,b,c,d..
            ///</summary>
            public String rowlable { get; set; }
            ///<summary>
            ///随机方式: 0 不随机;1随机
            ///</summary>
            public String isitemrandom { get; set; }

            /// <summary>
            /// 是否自动批改。0：自动批阅试题 1：客观题自动判分 2:提交后自动批阅作业 3:提交后自动批阅试卷
            /// </summary>
            public String isautomark { get; set; }
            public ObservableCollection<NoteFileList> noteFileList { get; set; }
            public List<Filelist> filelist { get; set; }
            /// <summary>
            /// 如果选项全空显示为空1 否则0
            /// </summary>
            public String itemEmpty { get; set; }
            /// <summary>
            /// Child questions also default sequenceRelated to "1", matching the parent Question.
            /// </summary>
            private String _sequenceRelated = "1";

            public String sequenceRelated
            {
                get { return _sequenceRelated; }
                set { _sequenceRelated = value; }
            }

            public String offLineTypelevellabelname { get; set; }
        }
    

        #endregion
        #region Filelist
        /// <summary>
        /// Attachment record; FtpPaths reads its localpath, and the other fields travel in the JSON
        /// as plain strings.
        /// </summary>
        public class Filelist
        {
            public String type { get; set; }
            public String filename { get; set; }
            public String size { get; set; }
            public String localpath { get; set; }

            public String fileSourceFlag { get; set; }
        }
        #endregion
        #region NoteFileList
        /// <summary>
        /// Note attachment record; besides the file fields it has the flags islocalfile,
        /// isCanDelete and isPlayState, each false unless set.
        /// </summary>
        public class NoteFileList
        {
            public String type { get; set; }
            public String filename { get; set; }
            public String size { get; set; }
            public String localpath { get; set; }
            public bool islocalfile { get; set; }
            public bool isCanDelete { get; set; }
            public bool isPlayState { get; set; }
        }
        #endregion
        /// <summary>
        /// The questions to modify; the class attribute's CachePropertyName and
        /// ContainNoneMd5FileProperty both refer to this property by its name.
        /// </summary>
        public List<Question> questionList { get; set; }

        public String modifyType { get; set; }
    }
}
