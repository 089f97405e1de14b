using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList
{
    /// <summary>
    /// One answer entry of a child question; score is numeric while the companion defaultScore cap
    /// stays a string as sent by the service.
    /// </summary>
    public class answer
    {
        /// <summary>
        /// 答案内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 答案分数
        /// </summary>
        public double score { get; set; }
        /// <summary>
        /// 答案序号
        /// </summary>
        public string sequenceNo { get; set; }
        /// <summary>
        /// 难度等级
        /// </summary>
        public string degree { get; set; }
        /// <summary>
        /// 难度等级名
        /// </summary>
        public string degreeName { get; set; }

        /// <summary>
        /// 分数上限
        /// </summary>
        public string defaultScore { get; set; }
        /// <summary>
        /// 文件列表
        /// </summary>
        public ObservableCollection<file> fileList { get; set; }
    }
    
    /// <summary>
    /// A file attached to question text, notes or answers; type distinguishes a real stored file
    /// from a soft link, and size stays a string.
    /// </summary>
    public class @file
    {
        /// <summary>
        /// 连接类型(0-真实文件；1-软链接)
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public string size { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string fileName { get; set; }
        /// <summary>
        /// 文件下载ftp路劲
        /// </summary>
        public string localPath { get; set; }
        /// <summary>
        /// 文件流路径
        /// </summary>
        public string streamPath { get; set; }
    }

    /// <summary>
    /// A child question inside a composite question; childId is what the client sends back so the
    /// service can find which child is being edited.
    /// </summary>
    public class childQuestion
    {
        /// <summary>
        /// 子题的unique ID，这个给客户端提交时使用，以便后台找到要编辑的子题
        /// </summary>
        public string childId { get; set; }
        /// <summary>
        /// 子题类型编码
        /// </summary>
        public string typeLevel { get; set; }
        /// <summary>
        /// 题型
        /// </summary>
        public string questionTypeName { get; set; }
        /// <summary>
        /// 子题类型
        /// </summary>
        public string typeLevelName { get; set; }
        /// <summary>
        /// 子题类型标签编码
        /// </summary>
        public string typeLevelLabelId { get; set; }
        /// <summary>
        /// 子题类型标签名
        /// </summary>
        public string typeLevelLabelName { get; set; }
        /// <summary>
        /// 题干
        /// </summary>
        public string title { get; set; }
        /// <summary>
        ///备注
        /// </summary>
        public string note { get; set; }
        /// <summary>
        ///子题题干里的文件列表
        /// </summary>
        public ObservableCollection<file> fileList { get; set; }
        /// <summary>
        ///备注文件列表
        /// </summary>
        public ObservableCollection<file> noteFileList { get; set; }
        /// <summary>
        ///题干和备注导入文本框的顺序
        /// </summary>
        public string questionSequence { get; set; }
        /// <summary>
        /// 是否有填空项
        /// </summary>
        public string itemEmpty { get; set; }
        /// <summary>
        /// 序号类型:0-正常；1-随机；2-对应
        /// </summary>
        public string sequenceNoType { get; set; }
        /// <summary>
        /// 选项列表
        /// </summary>
        public ObservableCollection<item> itemList { get; set; }
        /// <summary>
        /// 答案列表
        /// </summary>
        public ObservableCollection<answer> answerList { get; set; }
        /// <summary>
        /// 分数上限
        /// </summary>
        public string defaultScore { get; set; }
        /// <summary>
        /// 是否自动阅卷 -2-否；-1-是
        /// </summary>
        public string isAutoMark { get; set; }
        /// <summary>
        /// 选项每行列数
        /// </summary>
        public string numprow { get; set; }
        /// <summary>
        /// 单章写:0-竖排；1-横排
        /// </summary>
        public string rowlable { get; set; }
        /// <summary>
        /// 选项是否乱序。0-不乱序；1-乱序
        /// </summary>
        public string isitemrandom { get; set; }
        /// <summary>
        /// Defaults to "1" so a child question that arrives without sequenceRelated in the JSON is
        /// treated as normal ordering.
        /// </summary>
        private string _sequenceRelated = "1";
        /// <summary>
        /// -2=随机; -1=对应; 1=正常
        /// </summary>
        public string sequenceRelated
        {
            // Plain pass-through; the explicit backing field exists only to carry the "1" default.
            get
            {
                return this._sequenceRelated;
            }
            set
            {
                this._sequenceRelated = value;
            }
        }
    }

    /// <summary>
    /// Textbook with its chapter list, used when a question is tied to one or more textbooks.
    /// </summary>
    public class teachingMaterialInfo
    {
        /// <summary>
        /// 教材ID
        /// </summary>
        public string teachingMaterialID { get; set; }
        /// <summary>
        /// 教材名称
        /// </summary>
        public string teachingMaterialName { get; set; }
        /// <summary>
        /// 章节列表
        /// </summary>
        public List<chapterInfo> chapterList { get; set; }
    }

    public class chapterInfo
    {
        /// <summary>
        /// 章节ID
        /// </summary>
        public string chapterId { get; set; }
        /// <summary>
        /// 章节名称
        /// </summary>
        public string chapterName { get; set; }
    }
}
