/*
 * Models the reply to a single question-detail query. The outer object holds one Question and a
 * ServerResult. Nested types carry the question's items, answers, files, child questions,
 * operation logs, per-blank marking rows and textbook chapters. Question extends QuestionProperty,
 * which supplies UI state flags, and implements the resource cache, key and parameter interfaces
 * by mapping their members onto its own fields. Many setters in Question, Childquestionlist and
 * MarkBalnkResult call ModelBase's RaisePropertyChanged with their own name, while others store
 * silently. Some getters default or rewrite values, so what is read back can differ from what was
 * written.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail
{
    /// <summary>
    /// 单个试题详情的回复实体
    /// </summary>
    [Serializable]
    [Portal(ProtalName = "getQuestionInfo", Module = ModuleEnum.Default, IsContainRichText = true, CachePropertyName = "question", OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Question)]
    public class GetQuestionDetailResp : Interface.IRespBase
    {
        // 试题
        public Question question { get; set; }

        // 返回信息
        public ServerResult serverResult { get; set; }


        /// <summary>
        /// 试题视频表格
        /// </summary>
        [Serializable]
        public class Itemlist
        {
            // 序号
            public string sequenceno { get; set; }

            // 内容
            [RichText]
            public string content { get; set; }

            // 列号
            public string colNo { get; set; }

            // 宽度
            public int width { get; set; }

            // 高度
            public int height { get; set; }
        }


        /// <summary>
        /// 答案列表
        /// </summary>
        [Serializable]
        public class Answerlist
        {
            // 序号
            public string sequenceno { get; set; }

            // 答案内容
            [RichText]
            public string content { get; set; }

            //正确答案
            public string RightContent { get; set; }
            
            //分数
            public double score { get; set; }

            /// <summary>
            /// Per-answer result kept as a free string; no format or allowed values are checked,
            /// and it is unrelated to the result properties on QuestionProperty and
            /// Childquestionlist.
            /// </summary>
            public string result { get; set; }
        }


        /// <summary>
        /// 文件列表
        /// </summary>
        [Serializable]
        public class Filelist
        {
            // 文件ID	
            public string fileId { get; set; }

            // 类型		
            public string type { get; set; }

            // 文件名
            public string filename { get; set; }

            // 文件尺寸
            public string size { get; set; }

            // 本地路径
            public string localpath { get; set; }
            
            //扩展地址
            public string exLocalPath { get; set; }

            //文件来源文件
            public string fileSourceFlag { get; set; }

            // 串流路径
            public string streamPath { get; set; }
        }


        /// <summary>
        /// 笔记文件列表
        /// </summary>
        [Serializable]
        public class NoteFileList
        {
            // 文件ID	
            public string fileId { get; set; }

            // 类型		
            public string type { get; set; }

            // 文件名
            public string filename { get; set; }

            // 文件尺寸
            public string size { get; set; }

            // 本地路径
            public string localpath { get; set; }

            // 串流路径
            public string streamPath { get; set; }
        }

        /// <summary>
        /// 子试题Js 试题Model
        /// </summary>
        [Serializable]
        public class Childquestionlist : ModelBase
        {
            // 父试题ID
            public string ParentQuestionId { get; set; }
            
            // 子试题ID
            public string childid { get; set; }

            // 试题类型
            public string typelevel { get; set; }

            // 试题类型名称
            public string typelevelname { get; set; }

            // 标题
            [RichText]
            public string title { get; set; }

            // 备注
            [RichText]
            public string note { get; set; }

            // 试题视频表格
            public Itemlist[] itemlist { get; set; }

            // 答案列表
            public Answerlist[] answerlist { get; set; }

            /// <summary>
            /// Backing field for defaultscore, a double, unlike the string-typed Score and
            /// CorrectScores of the same class, which need parsing before any arithmetic.
            /// </summary>
            private double _defaultscore;
            // 默认分数
            public double defaultscore
            {
                get
                {
                    return _defaultscore;
                }
                set
                {
                    _defaultscore = value;
                    // Runs on every assignment, even when the same score is written again, because
                    // this setter has no equality check, unlike typelevellabelname below.
                    RaisePropertyChanged("defaultscore");                
                }
            }   
            
            // 默认行数
            public string numprow { get; set; }

            // 默认行/列提示
            public string rowlable { get; set; }

            // 子试题选项随机
            public string isitemrandom { get; set; }

            // 序列号
            public string sequenceno { get; set; }

            //试题序列号
            public int questionNo { get; set; }

            // 选项为空标识
            public string itemEmpty { get; set; }

            // 文件列表
            public List<Filelist> fileList { get; set; }

            // 试题Label pid
            public string typelevellabelid { get; set; }

            // 试题标签
            private string _typelevellabelname;
            public string typelevellabelname
            {
                get
                {
                    return _typelevellabelname;
                }
                set
                {
                    // String != compares content, so writing "A" over "A", or null over null,
                    // skips both the store and the RaisePropertyChanged call.
                    if (_typelevellabelname != value)
                    {
                        _typelevellabelname = value;
                        // The string passed is the property's own name, so a rename of
                        // typelevellabelname has to change this literal as well.
                        RaisePropertyChanged("typelevellabelname");
                    }
                }
            }

            // 三分屏的属性，自动批改
            public string isAutoMark { get; set; }

            //试题属于报告属性
            // 答对人数
            public string rightNum { get; set; }

            // 答错人数
            public string wrongNum { get; set; }

            // 未批改人数
            public string unApproved { get; set; }

            // 正确率
            public string correctRate { get; set; } 

            //难易度属性
            public string degreename { get; set; }

            //*****子试题Js属性（勾选状态）******//
            private bool isChecked;
            /// <summary>
            /// A plain flag: its setter calls no RaisePropertyChanged, so a change made from code
            /// is not announced through ModelBase the way Score or defaultscore are.
            /// </summary>
            public bool IsChecked
            {
                get
                {
                    return isChecked;
                }
                set
                {
                    isChecked = value;
                }
            }
            //******（问诊试题属性Start）以下属性按页面不同区分矫正试题用******//

            // 学生笔记文件列表
            public List<NoteFileList> noteFileList { get; set; } 

            // 学生答案选项

            public List<Answerlist> MyAnswer { get; set; }

            // 批改结论
            public string markResult { get; set; }

            // 提交计算结果
            private string _result;
            /// <summary>
            /// Childquestionlist derives from ModelBase, not QuestionProperty, so this result is
            /// its own storage, separate from QuestionProperty.result, and its setter raises
            /// nothing.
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
                }
            }

            // 分数改动
            private string _score;
            /// <summary>
            /// Score is held as text, so parsing and range checks fall to the caller; the setter
            /// stores the value unchanged and announces it on every write.
            /// </summary>
            public string Score
            {
                get
                {
                    return _score;
                }
                set
                {
                    _score = value;
                    RaisePropertyChanged("Score");
                }
            }

            // 正确分值
            private string _correctScores;
            /// <summary>
            /// Stored as given: a value such as ".5" stays ".5" here, whereas
            /// Question.CorrectScores rewrites it to "0.5".
            /// </summary>
            public string CorrectScores
            {
                get
                {
                    return _correctScores;
                }
                set
                {
                    _correctScores = value;
                    RaisePropertyChanged("CorrectScores");
                }
            }

            // 解题解析框显示
            private Visibility _answerAndAnalysisCtrlVisibility = Visibility.Collapsed;
            /// <summary>
            /// Starts Collapsed rather than the enum's zero value Visible, so the
            /// answer-and-analysis box stays hidden until code assigns another value.
            /// </summary>
            public Visibility AnswerAndAnalysisCtrlVisibility
            {
                get 
                {
                    return _answerAndAnalysisCtrlVisibility;
                }
                set
                {
                    _answerAndAnalysisCtrlVisibility = value;
                    RaisePropertyChanged("AnswerAndAnalysisCtrlVisibility");
                }
            }

            /// <summary>
            /// Starts as "1", which is what a reader sees until the setter runs; the setter stores
            /// without any change call.
            /// </summary>
            private string _sequenceRelated = "1";
            public string sequenceRelated
            {
                get
                {
                    return _sequenceRelated;
                }
                set
                {
                    _sequenceRelated = value;
                }
            }

            /// <summary>
            /// Starts as "0"; each write is announced without comparing to the old value.
            /// </summary>
            private string _isRecommend = "0";
            public string isRecommend
            {
                get
                {
                    return _isRecommend;
                }
                set
                {
                    _isRecommend = value;
                    RaisePropertyChanged("isRecommend");
                }
            }

            //******（问诊试题属性End）以上属性按页面不同区分问诊用******//
        }

        /// <summary>
        /// 试题属性Model
        /// </summary>
        [Serializable]
        public class QuestionProperty : ModelBase
        {
            //解题解析为空显示按钮
            private bool _IsAnalysisNullShow;
            /// <summary>
            /// Each setter in QuestionProperty just stores its value with no RaisePropertyChanged
            /// call; the bool flags start false and result starts null. Question inherits all of
            /// them.
            /// </summary>
            public bool IsAnalysisNullShow
            {
                get
                {
                    return _IsAnalysisNullShow;
                }
                set
                {
                    _IsAnalysisNullShow = value;
                }
            }

            // 是否是正确答案
            private bool _IsCorrectAnswer;
            public bool IsCorrectAnswer
            {
                get
                {
                    return _IsCorrectAnswer;
                }
                set
                {
                    _IsCorrectAnswer = value;
                }
            }

            // 参考答案按钮显示
            private bool _IsReferenceAnswerShow;
            public bool IsReferenceAnswerShow
            {
                get
                {
                    return _IsReferenceAnswerShow;
                }
                set
                {
                    _IsReferenceAnswerShow = value;
                }
            }

            // 是否选中[参考答案]按钮或者[解题解析]按钮（如果试题属性中[参考答案]和[解题解析]同时为空那么左右两边的按钮都不能使用）
            private bool _IsAnswerSelect;
            /// <summary>
            /// This property only stores the flag; the rule in the comment above, about both
            /// buttons being unusable when answer and analysis are empty, has to be applied by
            /// whoever sets it.
            /// </summary>
            public bool IsAnswerSelect
            {
                get
                {
                    return _IsAnswerSelect;
                }
                set
                {
                    _IsAnswerSelect = value;
                }
            }

            // (提交前)解题解析回答状态
            private bool _IsBtnAswerShow;
            public bool IsBtnAswerShow
            {
                get
                {
                    return _IsBtnAswerShow;
                }
                set
                {
                    _IsBtnAswerShow = value;
                }
            }

            //展示试题属性
            public bool _bdPropertyShow;
            /// <summary>
            /// _bdPropertyShow is a public field, so code can write it directly and bypass this
            /// property; both reach the same storage.
            /// </summary>
            public bool bdPropertyShow
            {
                get
                {
                    return _bdPropertyShow;
                }
                set
                {
                    _bdPropertyShow = value;
                }
            }

            //展示边框
            private bool _IsBorderShow
            {
                // A private auto-property used as the backing store for IsBorderShow below; it
                // behaves like a private field.
                get;
                set;
            }
            public bool IsBorderShow
            {
                get
                {
                    return _IsBorderShow;
                }
                set
                {
                    _IsBorderShow = value;
                }
            }

            //正确错误是否有边框线
            private bool _IsBorderLine;
            public bool IsBorderLine
            {
                get
                {
                    return _IsBorderLine;
                }
                set
                {
                    _IsBorderLine = value;
                }
            }

            //对错
            private bool _isRight;
            /// <summary>
            /// IsRight is independent of IsCorrectAnswer and IsBorderLine; nothing here keeps these
            /// flags in step.
            /// </summary>
            public bool IsRight
            {
                get
                {
                    return _isRight;
                }
                set
                {
                    _isRight = value;
                }
            }

            // 试题详情内容
            private bool _txtDetailShow;
            public bool txtDetailShow
            {
                get
                {
                    return _txtDetailShow;
                }
                set
                {
                    _txtDetailShow = value;
                }
            }

            //详细解析
            //按钮是否显示
            private bool _IsAnalysisShow;
            public bool IsAnalysisShow
            {
                get
                {
                    return _IsAnalysisShow;
                }
                set
                {
                    _IsAnalysisShow = value;
                }
            }

            //增加对错设置
            private bool bdRightOrMistakeStyle;

            /// <summary>
            /// Reads and writes the private field declared just above it; BdAnserOrAnalysisStyle
            /// below follows the same pattern.
            /// </summary>
            public bool BdRightOrMistakeStyle
            {
                get { return bdRightOrMistakeStyle; }
                set { bdRightOrMistakeStyle = value; }
            }

            //增加答案分析是否显示
            private bool bdAnserOrAnalysisStyle;

            public bool BdAnserOrAnalysisStyle
            {
                get { return bdAnserOrAnalysisStyle; }
                set { bdAnserOrAnalysisStyle = value; }

            }

            //学生答案、答案、解析显示状态
            //属性
            private bool _IsStudentAnswerShow;
            /// <summary>
            /// IsStudentAnswerShow and IsBtnAnalysisShow below are separate flags; setting one does
            /// not change the other.
            /// </summary>
            public bool IsStudentAnswerShow
            {
                get
                {
                    return _IsStudentAnswerShow;
                }
                set
                {
                    _IsStudentAnswerShow = value;
                }
            }


            //按钮
            private bool _IsBtnAnalysisShow;
            public bool IsBtnAnalysisShow
            {
                get
                {
                    return _IsBtnAnalysisShow;
                }
                set
                {
                    _IsBtnAnalysisShow = value;
                }
            }

            //现在分析的来源系统名称
            private bool _IsTeachingSystemName;
            public bool IsTeachingSystemName
            {
                get
                {
                    return _IsTeachingSystemName;
                }
                set
                {
                    _IsTeachingSystemName = value;
                }
            }

            // 解题解析关闭提交回答
            private bool _IsAnswerAndAnalysisShow;
            public bool IsAnswerAndAnalysisShow
            {
                get
                {
                    return _IsAnswerAndAnalysisShow;
                }
                set
                {
                    _IsAnswerAndAnalysisShow = value;
                }
            }

            //试题是否为释题
            private bool _isQuestionExplainShow;
            public bool IsQuestionExplainShow
            {
                get
                {
                    return _isQuestionExplainShow;
                }
                set
                {
                    _isQuestionExplainShow = value;
                }
            }

            // 提交计算结果
            private string _result;
            /// <summary>
            /// Question inherits this result, so a Question carries it alongside the separate
            /// result strings inside its answerlist entries.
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
                }
            }
        }


        /// <summary>
        /// 操作日志列表
        /// </summary>
        [Serializable]
        public class Operateloglist
        {
            // 操作者ID
            public string operatorid { get; set; }

            // 操作者姓名
            public string operatorname { get; set; }

            // 操作名称
            public string operation { get; set; }

            // 备注
            public string remark { get; set; }

            // 操作时间
            public string operatetime { get; set; }
        }


        /// <summary>
        /// 试题详情Model
        /// </summary>
        [Serializable]
        public class Question : QuestionProperty, RalmeNix.JsonModel.Interface.IResourceCache, RalmeNix.JsonModel.Interface.IResourceKey, RalmeNix.JsonModel.Interface.IParameter
        {
            // 试题ID
            public string questionid { get; set; }

            //子试题编号
            public string childid { get; set; }

            // 试题类型
            public string typelevel { get; set; }

            // 试题类型名称
            private string _typelevelname;
            /// <summary>
            /// The != check only skips rewriting an equal string; no change call is made in either
            /// case, unlike typelevellabelname further down.
            /// </summary>
            public string typelevelname
            {
                get
                {
                    return _typelevelname;
                }
                set
                {
                    if (_typelevelname != value)
                    {
                        _typelevelname = value;
                    }
                }
            }

            //是否置顶
            private string _isTop;
            /// <summary>
            /// isTop is a string flag with the same guarded, silent setter as typelevelname.
            /// </summary>
            public string isTop
            {
                get
                {
                    return _isTop;
                }
                set
                {
                    if (_isTop != value)
                    {
                        _isTop = value;
                    }
                }
            }

            // 试题类型PID
            public string typelevellabelid { get; set; }

            // 试题类型
            private string _typelevellabelname;
            /// <summary>
            /// Also reached through the typeLevelLabelName alias in the resource region, so writes
            /// through either name share this equality check and the single "typelevellabelname"
            /// notification.
            /// </summary>
            public string typelevellabelname
            {
                get
                {
                    return _typelevellabelname;
                }
                set
                {
                    if (_typelevellabelname != value)
                    {
                        _typelevellabelname = value;
                        RaisePropertyChanged("typelevellabelname");
                    }
                }
            }

            //自动批改
            public string isautomark { get; set; }  

            //是否是子试题
            public bool IsChild { get; set; }
            //父试题ID
            public string ParentQuestionId { get; set; }

            // 试题状态
            public string status { get; set; }

            // 试题状态名称
            public string statusname { get; set; }

            // 标题
            [RichText]
            public string title { get; set; }

            // 备注
            [RichText]
            public string note { get; set; }

            //试题号
            public string wholeQuestionSequence { get; set; }    

            // 试题视频表格
            public Itemlist[] itemlist { get; set; }

            // 难易度
            public string degree { get; set; }

            // 难易度名称
            public string degreename { get; set; }

            // 答案列表
            public Answerlist[] answerlist { get; set; }

            // 分数
            private double _defaultscore;
            /// <summary>
            /// Unguarded: every assignment calls RaisePropertyChanged, including one that writes
            /// the current score again.
            /// </summary>
            public double defaultscore
            {
                get
                {
                    return _defaultscore;
                }
                set
                {
                    _defaultscore = value;
                    RaisePropertyChanged("defaultscore");
                }
            }

            // 序列号
            public string _questionsequence;
            /// <summary>
            /// _questionsequence is public, so a direct write to the field skips both the equality
            /// check and the notification that this property performs.
            /// </summary>
            public string questionsequence
            {
                get
                {
                    return _questionsequence;
                }
                set
                {
                    // Only a differing value is stored and announced; assigning the current
                    // sequence again does nothing.
                    if (_questionsequence!=value)
                    {
                        _questionsequence = value;
                        RaisePropertyChanged("questionsequence");                    
                    }
                }
            }

            //试题编号
            public int questionNo { get; set; }            

            // 共享范围
            public string sharerange { get; set; }

            // 共享范围名称
            public string sharerangename { get; set; }

            // 年级
            public string grade { get; set; }

            // 年级名称
            public string gradename { get; set; }

            // 学科
            public string subjectid { get; set; }

            // 学科名称
            public string subjectname { get; set; }

            // 大版本
            public string term { get; set; }

            // 大版本名称
            public string termname { get; set; }

            // 创建时间
            public string createtime { get; set; }

            // 创建人
            public string creator { get; set; }

            // 创建者姓名
            public string creatorname { get; set; }

            // 更新时间
            public string updatetime { get; set; }

            // 小版本
            public string version { get; set; }

            // 更新人
            public string updateuser { get; set; }

            // 更新者姓名
            public string updateusername { get; set; }

            // 关键字
            public string keyword { get; set; }

            // 段落ID
            public string paragraphid { get; set; }

            // 段落名称
            public string paragraphname { get; set; }

            // 字体大小
            public string _fontSize;
            /// <summary>
            /// _fontSize is public as well; the size is kept as a string, so any numeric use needs
            /// parsing by the caller.
            /// </summary>
            public string fontSize
            {
                get
                {
                    return _fontSize;
                }
                set
                {
                    _fontSize = value;
                    RaisePropertyChanged("fontSize");
                }
            }

            // 知识点
            private ObservableCollection<Knowledgelist> _knowledgelist;
            /// <summary>
            /// Assigning a new collection raises the change call; adding or removing items on the
            /// existing ObservableCollection goes through that collection's own CollectionChanged
            /// event and never passes through this setter.
            /// </summary>
            public ObservableCollection<Knowledgelist> knowledgelist
            {
                get
                {
                    return _knowledgelist;
                }
                set
                {
                    _knowledgelist = value;
                    RaisePropertyChanged("knowledgelist");
                }
            }

            // 文件列表
            public List<Filelist> filelist { get; set; }
            //children
            [JsonIgnoreAttribute]
            public List<Question> TmpChildQuestions { get; set; }


            // 默认行数
            public string numprow { get; set; }

            // 默认行/列提示
            public string rowlable { get; set; }

            // 试题选项随机
            public string isitemrandom { get; set; }

            /// <summary>
            /// Plain bool that starts false; its setter raises no change call.
            /// </summary>
            public bool isPlayState { get; set; }
            
            // 引用次数
            public string referTimes { get; set; }

            //是否必做题 0.非必做 1.必做
            public string isEssential { get; set; }

            //试题编号
            public string questioncode { get; set; }

            //错误率
            public string wrongTimes { get; set; }
            /// <summary>
            /// wrongRate sits beside wrongTimes as independent strings; no rate is computed from
            /// counts here.
            /// </summary>
            public string wrongRate { get; set; }

            /// <summary>
            /// Always reads "1" and discards any assignment, so a "0" written by code or by
            /// deserialization is dropped and every Question reports "1" through this property.
            /// </summary>
            public string isAllowEdit { get { return "1"; } set { ;} } //试题是否可编辑

            // 点击次数
            public string clickTimes { get; set; }

            // 选项为空标识
            public string itemEmpty { get; set; }

            // 子试题集
            private ObservableCollection<Childquestionlist> _childquestionlist = new ObservableCollection<Childquestionlist>();
            /// <summary>
            /// Starts as an empty collection, so code can add child questions without a null check;
            /// assigning null through the setter still leaves it null.
            /// </summary>
            public ObservableCollection<Childquestionlist> childquestionlist
            {
                get
                {
                    return _childquestionlist;
                }
                set
                {
                    _childquestionlist = value;
                    // Replacing the whole collection raises this call; item changes inside the
                    // collection do not pass through here.
                    RaisePropertyChanged("childquestionlist");                
                }
            }

            // 操作日志列表
            public Operateloglist[] operateloglist { get; set; }

            // 段落名称
            public string paragraphName { get; set; }

            // 教材版本ID
            public string editiontypeid { get; set; }

            // 教材版本
            public string editionTypeName { get; set; }

            // 来源ID
            public string sourceid { get; set; }

            // 来源
            public string sourceName { get; set; }
            
            // 难度ID
            public string studylevelid { get; set; }

            // 难度
            public string studyLevelName { get; set; }

            // 试题区分
            public string discrimination { get; set; }
            
            // 教材目录名称
            public List<TeachingMaterialInfo> teachingmateriallist { get; set; }

            // 试题所属层数
            private int _displayQuestionIndex = -1;
            /// <summary>
            /// Starts at -1 rather than 0, so an index that was never assigned can be told apart
            /// from a first position of 0.
            /// </summary>
            public int DisplayQuestionIndex
            {
                get
                {
                    return _displayQuestionIndex;
                }
                set
                {
                    _displayQuestionIndex = value;
                }
            }

            //对应系统层数
            private int _levelQuestionIndex = -1;
            /// <summary>
            /// Same -1 start as DisplayQuestionIndex; the two indexes are stored independently and
            /// neither setter raises a change call.
            /// </summary>
            public int LevelQuestionIndex
            {
                get
                {
                    return _levelQuestionIndex;
                }
                set
                {
                    _levelQuestionIndex = value;
                }
            }

            // 报告试题属性
            public string rightNum { get; set; }

            /// <summary>
            /// Report counts are strings like rightNum above, so arithmetic on them needs parsing
            /// first.
            /// </summary>
            public string wrongNum { get; set; }

            public string unApproved { get; set; }

            /// <summary>
            /// Backing field for correctRate; the value is stored as given, with no percent or
            /// range handling and no change call.
            /// </summary>
            private string _correctRate;
            public string correctRate
            {
                get { return _correctRate; }
                set { _correctRate = value; }
            }

            /// <summary>
            /// Backing field for favoriteFlag, whose setter announces every write.
            /// </summary>
            private string _favoriteFlag;
            public string favoriteFlag
            {
                get { return _favoriteFlag; }
                set 
                { 
                    _favoriteFlag = value;
                    RaisePropertyChanged("favoriteFlag");
                }
            }

            //在页面引用引用区域的显示状态
            private Visibility _quoteVisibility;

            /// <summary>
            /// _quoteVisibility is never initialized, so it takes the enum's zero value,
            /// Visibility.Visible, unlike the Collapsed starts of ErrImageVisibility,
            /// CorrectButtonVisibility and AnswerAndAnalysisCtrlVisibility; its setter raises no
            /// change call.
            /// </summary>
            public Visibility QuoteVisibility
            {
                get { return _quoteVisibility; }
                set { _quoteVisibility = value; }
            }

            //在页面显示的试题编号
            public string questionNumber { get; set; }

            //解决绑定的CheckBox检视与选中状态用
            private string chkBoxChecked;

            /// <summary>
            /// The check state is held as a string rather than a bool; no conversion happens here
            /// and no change call is raised.
            /// </summary>
            public string ChkBoxChecked
            {
                get { return chkBoxChecked; }
                set { chkBoxChecked = value; }
            }

            // 笔记文件列表
            public List<NoteFileList> noteFileList { get; set; }

            //文件URL
            public string fileUrl { get; set; }

            // 下载状态标记
            public string isDownload { get; set; }

            // 是否是试题
            public bool IsPaperQuestion { get; set; }

            //记录左右试题的LevelId
            private string _levelId;
            /// <summary>
            /// LevelId and ChapterId below are plain stored strings with no notification and no
            /// link to paragraphid or teachingmateriallist.
            /// </summary>
            public string LevelId
            {
                get
                {
                    return _levelId;
                }
                set
                {
                    _levelId = value;
                }
            }

            //记录左右试题的ChapterId
            private string _chapterId;
            public string ChapterId
            {
                get {
                    return _chapterId; 
                }
                set { _chapterId = value;}
            }

            // 学生答案选项
            public List<Answerlist> MyAnswer { get; set; }

            // 批改结论
            public string markResult { get; set; }

            // 背景
            private string _background;
            /// <summary>
            /// Stored as given; whether it is shown is kept separately in IsQuestionBackgroundShow,
            /// and neither setter updates the other.
            /// </summary>
            public string background
            {
                get
                {
                    return _background;
                }
                set
                {
                    _background = value;
                }
            }

            // 试题背景是否显示
            private bool _isQuestionBackgroundShow;
            public bool IsQuestionBackgroundShow
            {
                get
                {
                    return _isQuestionBackgroundShow;
                }
                set
                {
                    _isQuestionBackgroundShow = value;
                }
            }

            // 提交周期系数
            public int cycleNum { get; set; }

            //界面上批改结果显示的考试试题编号置换用属性
            private string _sequenceRelated = "1";
            /// <summary>
            /// Starts as "1", the same start as the Childquestionlist property of this name; the
            /// setter raises nothing.
            /// </summary>
            public string sequenceRelated
            {
                get
                {
                    return _sequenceRelated;
                }
                set
                {
                    _sequenceRelated = value;
                }
            }

            // 答错人数
            public string wrongPeopleNum { get; set; }

            #region 手写批阅

            //出错图片是否显示
            private Visibility _errImageVisibility = Visibility.Collapsed;
            /// <summary>
            /// Starts Collapsed, so the error image stays hidden until code assigns Visible;
            /// ErrToolTip below is set independently.
            /// </summary>
            public Visibility ErrImageVisibility
            {
                get
                {
                    return _errImageVisibility;
                }
                set
                {
                    _errImageVisibility = value;
                    RaisePropertyChanged("ErrImageVisibility");
                }
            }

            //出错提示语句
            private string _errToolTip;
            /// <summary>
            /// Starts null; each write is announced, and setting the tooltip does not change
            /// ErrImageVisibility.
            /// </summary>
            public string ErrToolTip
            {
                get
                {
                    return _errToolTip;
                }
                set
                {
                    _errToolTip = value;
                    RaisePropertyChanged("ErrToolTip");
                }
            }

            //阅卷分数
            private string _correctScores;
            /// <summary>
            /// Normalizes the marking score text in two steps before storing it and announces every
            /// write, including null.
            /// </summary>
            public string CorrectScores
            {
                get
                {
                    return _correctScores;
                }
                set
                {
                    // Adds a leading zero when the text starts with a dot: ".5" becomes "0.5". A
                    // value such as "-.5" does not start with a dot and is left as it is.
                    if (!string.IsNullOrEmpty(value) && value.StartsWith("."))
                    {
                        _correctScores = "0" + value;
                    }
                    else
                    {
                        _correctScores = value;
                    }
                    // Null skips the trim; "" passes through both steps unchanged.
                    if (_correctScores != null)
                    {
                        // Cuts only trailing dots: "3." becomes "3", "." becomes "0." and then
                        // "0", and ".5." becomes "0.5." and then "0.5"; "3.50" is kept as written.
                        _correctScores = _correctScores.TrimEnd('.');
                    }
                    RaisePropertyChanged("CorrectScores");
                }
            }

            //是否错误，真实请求用
            private bool _isWrongChecked;
            /// <summary>
            /// IsWrongChecked and IsRightChecked use separate fields, so setting one does not clear
            /// the other and both can be true or both false at once.
            /// </summary>
            public bool IsWrongChecked
            {
                get
                {
                    return _isWrongChecked;
                }
                set
                {
                    _isWrongChecked = value;
                    RaisePropertyChanged("IsWrongChecked");
                }
            }
            //是否正确，真实请求用
            private bool _isRighChecked = true;
            /// <summary>
            /// Starts true, so a fresh Question reads as right-checked and not wrong-checked until
            /// code changes either flag.
            /// </summary>
            public bool IsRightChecked
            {
                get
                {
                    return _isRighChecked;
                }
                set
                {
                    _isRighChecked = value;
                    RaisePropertyChanged("IsRightChecked");
                }
            }
            //修改是否显示
            private Visibility _correctButtonVisibility = Visibility.Collapsed;
            /// <summary>
            /// Starts Collapsed, so the correction button stays hidden until code assigns another
            /// value.
            /// </summary>
            public Visibility CorrectButtonVisibility
            {
                get
                {
                    return _correctButtonVisibility;
                }
                set
                {
                    _correctButtonVisibility = value;
                    RaisePropertyChanged("CorrectButtonVisibility");
                }
            }
            //推送Checkbox是否选中
            private bool _isCheckPush;
            /// <summary>
            /// Starts false; each write is announced.
            /// </summary>
            public bool IsCheckedPush
            {
                get
                {
                    return _isCheckPush;
                }
                set
                {
                    _isCheckPush = value;
                    RaisePropertyChanged("IsCheckedPush");
                }
            }

            /// <summary>
            /// Score is text here as in Childquestionlist; unlike CorrectScores above, it is stored
            /// without any rewriting.
            /// </summary>
            private string _score;
            public string Score
            {
                get
                {
                    return _score;
                }
                set
                {
                    _score = value;
                    RaisePropertyChanged("Score");
                }
            }

            /// <summary>
            /// _isSendBackAnswer is public while _isSendBackResult and _isSendBackNote are private;
            /// writing the public field directly skips this change call.
            /// </summary>
            public string _isSendBackAnswer;
            public string IsSendBackAnswer
            {
                get
                {
                    return _isSendBackAnswer;
                }
                set
                {
                    _isSendBackAnswer = value;
                    RaisePropertyChanged("IsSendBackAnswer");
                }
            }

            private string _isSendBackResult;
            public string IsSendBackResult
            {
                get
                {
                    return _isSendBackResult;
                }
                set
                {
                    _isSendBackResult = value;
                    RaisePropertyChanged("IsSendBackResult");
                }
            }

            private string _isSendBackNote;
            public string IsSendBackNote
            {
                get
                {
                    return _isSendBackNote;
                }
                set
                {
                    _isSendBackNote = value;
                    RaisePropertyChanged("IsSendBackNote");
                }
            }

            /// <summary>
            /// Separate from isAllowEdit, which always reads "1"; this flag starts false and
            /// announces each write.
            /// </summary>
            private bool _isQuestionEdit;
            public bool IsQuestionEdit
            {
                get
                {
                    return _isQuestionEdit;
                }
                set
                {
                    _isQuestionEdit = value;
                    RaisePropertyChanged("IsQuestionEdit");
                }
            }

            /// <summary>
            /// AnswerContent, NoteContent and TitleContent store plain strings and announce each
            /// write; none of them reads from or updates title, note or MyAnswer.
            /// </summary>
            private string _answerContent;
            public string AnswerContent
            {
                get
                {
                    return _answerContent;
                }
                set
                {
                    _answerContent = value;
                    RaisePropertyChanged("AnswerContent");
                }
            }

            /// <summary>
            /// Starts false; each write is announced.
            /// </summary>
            private bool _isSelect;
            public bool IsSelect
            {
                get
                {
                    return _isSelect;
                }
                set
                {
                    _isSelect = value;
                    RaisePropertyChanged("IsSelect");
                }
            }

            // 笔记
            private string _noteContent;
            public string NoteContent
            {
                get
                {
                    return _noteContent;
                }
                set
                {
                    _noteContent = value;
                    RaisePropertyChanged("NoteContent");
                }
            }

            private string _titleContent;
            public string TitleContent
            {
                get
                {
                    return _titleContent;
                }
                set
                {
                    _titleContent = value;
                    RaisePropertyChanged("TitleContent");
                }
            }

            // 解题解析框显示
            private Visibility _answerAndAnalysisCtrlVisibility = Visibility.Collapsed;
            /// <summary>
            /// Starts Collapsed like the Childquestionlist property of the same name; each object
            /// keeps its own value.
            /// </summary>
            public Visibility AnswerAndAnalysisCtrlVisibility
            {
                get
                {
                    return _answerAndAnalysisCtrlVisibility;
                }
                set
                {
                    _answerAndAnalysisCtrlVisibility = value;
                    RaisePropertyChanged("AnswerAndAnalysisCtrlVisibility");
                }
            }

            // 填空项试题的成绩
            private List<MarkBalnkResult> _markBalnkResultList;
            /// <summary>
            /// Starts null, so code must create the list before adding blank results; assigning a
            /// new list raises the change call, while Add on the existing List&lt;T&gt; raises
            /// nothing, since List&lt;T&gt; has no change events.
            /// </summary>
            public List<MarkBalnkResult> MarkBalnkResultList
            {
                get
                {
                    return _markBalnkResultList;
                }
                set
                {
                    _markBalnkResultList = value;
                    RaisePropertyChanged("MarkBalnkResultList");
                }
            }

            #endregion

            // 试题包路径
            public string resPackagePath { get; set; }

            //学生ID Client发送给After服务器的时候设置下
            public string StudentId { get; set; }
            // 子试题序列号
            public string ParentQuestionSequence { get; set; }

            /// <summary>
            /// Starts false; each write is announced.
            /// </summary>
            private bool _isThemePaperQuestion;
            public bool IsThemePaperQuestion
            {
                get { return _isThemePaperQuestion; }
                set { _isThemePaperQuestion = value; RaisePropertyChanged("IsThemePaperQuestion"); }
            }

            //试题是否改动了
            public bool IsModify { get; set; }

            //迁移of用，临时的提交周期系数
            public string tempCycleNum {get;set;}
            
            //迁移of用，该试题是否有循环设置
            public bool CycleNumSetting { get; set; }

            /// <summary>
            /// Starts as "0", the same start as in Childquestionlist; every write is announced.
            /// </summary>
            private string _isRecommend = "0";
            public string isRecommend
            {
                get
                {
                    return _isRecommend;
                }
                set
                {
                    _isRecommend = value;
                    RaisePropertyChanged("isRecommend");
                }
            }

            // 备注
            private string _comment;
            /// <summary>
            /// Reads back "0.0" whenever the stored value is null or empty: a fresh Question, or
            /// one given "" or null, reports "0.0", while "3.5" reads as "3.5".
            /// </summary>
            public string comment
            {
                get
                {
                    if (!string.IsNullOrEmpty(_comment))
                    {
                        return _comment;
                    }
                    // The field itself keeps the empty value, so only readers of this property see
                    // the "0.0" default.
                    return "0.0";
                }
                set
                {
                    _comment = value;
                    RaisePropertyChanged("comment");
                }
            }

            /// <summary>
            /// Backing field for IsShowDegree, whose setter announces every write.
            /// </summary>
            private bool _isShowDegree;

            public bool IsShowDegree
            {
                get { return _isShowDegree; }
                set { _isShowDegree = value; RaisePropertyChanged("IsShowDegree"); }
            }

            //试题做题次数
            [JsonIgnoreAttribute]
            public int TimeForAnswering { get; set; }

            # region 资源属性
            // 资源ID
            public string resourcesId
            {
                // A second public name for questionid with no storage of its own, so setting
                // either one changes both.
                get { return questionid; }
                set { questionid = value; }
            }

            // 资源编码
            public string resourceCode
            {
                // Aliases questioncode in the same way.
                get { return questioncode; }
                set { questioncode = value; }
            }

            // 资源类型ID
            public string questionType
            {
                // Maps to typelevellabelid, not to typelevel; it has no storage of its own.
                get { return typelevellabelid; }
                set { typelevellabelid = value; }
            }

            // 资源类型
            public string typeLevelLabelName
            {
                // Goes through the typelevellabelname setter, so an unchanged value raises nothing
                // and a new one raises "typelevellabelname", not "typeLevelLabelName".
                get { return typelevellabelname; }
                set { typelevellabelname = value; }
            }

            // 资源上传者编码
            public string clientCode { get; set; }

            /// <summary>
            /// Explicit implementation, reachable only through an IResourceCache reference; it
            /// reads and writes version.
            /// </summary>
            string Interface.IResourceCache.resourceVersion
            {
                get { return version; }
                set { version = value; }
            }

            /// <summary>
            /// Through IResourceKey, resourcesName is the title property, so renaming the resource
            /// rewrites the question title.
            /// </summary>
            string Interface.IResourceKey.resourcesName
            {
                get { return title; }
                set { title = value; }
            }

            private string _contentType;
            public string contentType
            {
                get
                {
                    // On the first read with nothing stored, the text EnumUtils.EnumToString gives
                    // for ContentTypeEnum.Questions is stored and returned, and later reads return
                    // the stored value; assigning null or "" makes the next read fill the default
                    // again.
                    if (string.IsNullOrEmpty(_contentType))
                    {
                        _contentType = EnumUtils.EnumToString(JsonModel.Public.Enum.ContentTypeEnum.Questions);
                    }
                    return _contentType;
                }
                set { _contentType = value; }
            }

            private string _subContentType;
            public string subContentType
            {
                get
                {
                    // Same lazy default as contentType, using SubContentTypeEnum.Question.
                    if (string.IsNullOrEmpty(_subContentType))
                    {
                        _subContentType = EnumUtils.EnumToString(JsonModel.Public.Enum.SubContentTypeEnum.Question);
                    }
                    return _subContentType;
                }
                set { _subContentType = value; }
            }

            /// <summary>
            /// format has its own storage, reachable only through IResourceKey; no member of this
            /// class sets it.
            /// </summary>
            string Interface.IResourceKey.format
            {
                get;
                set;
            }

            /// <summary>
            /// sectionId, gradeId, subjectId, termId, shareRange and creatorId each forward to an
            /// existing field (paragraphid, grade, subjectid, term, sharerange, creator), so writes
            /// through the interface change those public properties.
            /// </summary>
            string Interface.IResourceCache.sectionId
            {
                get { return paragraphid; }
                set { paragraphid = value; }
            }

            string Interface.IResourceCache.gradeId
            {
                get { return grade; }
                set { grade = value; }
            }

            string Interface.IResourceCache.subjectId
            {
                get { return subjectid; }
                set { subjectid = value; }
            }

            string Interface.IResourceCache.termId
            {
                get { return term; }
                set { term = value; }
            }

            string Interface.IResourceCache.shareRange
            {
                get { return sharerange; }
                set { sharerange = value; }
            }

            string Interface.IResourceCache.creatorId
            {
                get { return creator; }
                set { creator = value; }
            }

            /// <summary>
            /// Has its own storage, separate from updatetime, so setting one leaves the other as it
            /// was.
            /// </summary>
            string Interface.IResourceCache.lastUpdateTime
            {
                get;
                set;
            }

            /// <summary>
            /// Separate storage from the public referTimes property, so the value read through
            /// IResourceCache can differ from the one read directly.
            /// </summary>
            string Interface.IResourceCache.referTimes
            {
                get;
                set;
            }

            /// <summary>
            /// Own int storage that starts at 0 and is reachable only through IResourceCache.
            /// </summary>
            int Interface.IResourceCache.submitState
            {
                get; set;
            }

            /// <summary>
            /// Marked JsonIgnore, so Newtonsoft leaves jsonPath out of JSON.
            /// </summary>
            [JsonIgnoreAttribute]
            string Interface.IResourceCache.jsonPath
            {
                get;
                set;
            }

            /// <summary>
            /// Starts true, so each new Question reports isCanQuery as true until it is set false
            /// through IResourceCache.
            /// </summary>
            private bool _isCanQuery = true;
            bool Interface.IResourceCache.isCanQuery
            {
                get
                {
                    return _isCanQuery;
                }
                set
                {
                    _isCanQuery = value;
                }
            }

            //资源未进行修改的时间
            [JsonIgnoreAttribute]
            public long UnSyncTimes { get; set; }

            /// <summary>
            /// Marked JsonIgnore like UnSyncTimes above, so Newtonsoft leaves it out of JSON.
            /// </summary>
            [JsonIgnoreAttribute]
            public string Reserve { get; set; }

            /// <summary>
            /// Separate from creatorname, whose name differs only in case, and from creator; each
            /// has its own storage.
            /// </summary>
            public string CreatorName { get; set; }

            #endregion
        }

        /// <summary>
        /// 批改填空项成绩的属性
        /// </summary>
        public class MarkBalnkResult : ModelBase
        {
            // 填空名
            public string BlankName { get; set; }
            // 组名
            public string GroupName { get; set; }
            // 分数
            private double _defaultScores;
            /// <summary>
            /// Each blank row keeps its full score as a double, while the marked score below is
            /// text and is stored as given, without the leading-zero and trailing-dot rewriting
            /// done by Question.CorrectScores.
            /// </summary>
            public double DefaultScores
            {
                get
                {
                    return _defaultScores;
                }
                set
                {
                    _defaultScores = value;
                    RaisePropertyChanged("DefaultScores");
                }
            }

            // 批改分值
            private string _correctScores;
            public string CorrectScores
            {
                get
                {
                    return _correctScores;
                }
                set
                {
                    _correctScores = value;
                    RaisePropertyChanged("CorrectScores");
                }
            }

            //是否错误，真实请求用
            private bool _isWrongChecked;
            /// <summary>
            /// As in Question, the wrong and right flags are stored independently; setting one does
            /// not clear the other.
            /// </summary>
            public bool IsWrongChecked
            {
                get
                {
                    return _isWrongChecked;
                }
                set
                {
                    _isWrongChecked = value;
                    RaisePropertyChanged("IsWrongChecked");
                }
            }

            /// <summary>
            /// Starts true, like Question.IsRightChecked, so a new blank row reads as
            /// right-checked.
            /// </summary>
            private bool _isRighChecked = true;
            public bool IsRightChecked
            {
                get
                {
                    return _isRighChecked;
                }
                set
                {
                    _isRighChecked = value;
                    RaisePropertyChanged("IsRightChecked");
                }
            }

        }

        /// <summary>
        /// 教材目录名称的对象
        /// </summary>
        [Serializable]
	    public class TeachingMaterialInfo
        {
            // 教材ID
            public string teachingmaterialid { get; set; }
            // 教材名称
            public string teachingmaterialname { get; set; }
            // 章目录列表
            public List<ChapterInfo> chapterlist { get; set; }
        }

        /// <summary>
        /// 章目录的对象
        /// </summary>
        [Serializable]
        public class ChapterInfo
        {
            // 目录ID
            public string chapterid { get; set; }
            // 目录名称
            public string chaptername { get; set; }
        }
    }
}
