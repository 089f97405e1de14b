/*
 * Defines the teacher-side request for one student's result on a publish, the reply that returns
 * it as a Paper, and the shapes inside that Paper. A Paper holds a paperChapterList of chapters
 * whose questions are PaperQuestionList entries. It also holds a paperLevelList of PaperLevel
 * objects, each carrying its own chapter list. PaperQuestion, ChildQuestion, Answer, Item, File,
 * NoteFileList, ResultPic and ChildResultPic are plain property bags. Only PaperLevel raises
 * change notifications, and only when a value actually changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Paper.StudentPaperResult
{
    #region GetStudentPaperResult


    /// <summary>
    /// 测试卷详情-教师端
    /// </summary>
    [Portal(ProtalName = "getStudentPaperResult")]
    public class GetStudentPaperResultReq : IReqBase
    {

        /// <summary>
        /// ID-发布ID
        /// </summary>

        public string publishId { get; set; }

        /// <summary>
        /// ID-学生ID
        /// </summary>
        public string studentId { get; set; }


        /// <summary>
        /// 字符串-结果类型:submit为提交的测试结果；send为下发的测试结果
        /// </summary>
        public string type { get; set; }

        public string contenttype { get; set; }

         
    }

     

    /// <summary>
    /// 测试卷详情-教师端
    /// </summary>
    [Portal(ProtalName = "getStudentPaperResult")]
    public class GetStudentPaperResultResp : IRespBase
    {
      
        /// <summary>
        /// Resolves to the Paper class declared below in this namespace, not to the enclosing Paper
        /// namespace, because lookup finds the innermost type first.
        /// </summary>
        public Paper paper { get; set; }

        public ServerResult serverResult { get; set; }

    }




    /// <summary>
    /// One answer row. The same shape fills answerlist on PaperQuestion and ChildQuestion and also
    /// myAnswerList on PaperQuestion, so options and the student's answers share these four fields.
    /// </summary>
    public class Answer
    {
        public string content { get; set; }
        public string score { get; set; }
        public string sequenceno { get; set; }
        public string result { get; set; }
    }

    /// <summary>
    /// One item in an itemlist. width and height are ints, so they read 0 when JSON omits them.
    /// </summary>
    public class Item
    {
        public string sequenceno { get; set; }
        public string colNo { get; set; }
        public string content{ get; set; }
        public int width{ get; set; }
        public int height{ get; set; }

    }

    /// <summary>
    /// A sub-question of a question. It has its own answers, items, files and note files, and uses
    /// ChildResultPic rather than ResultPic for its result pictures.
    /// </summary>
    public class ChildQuestion
    {
        public List<Answer> answerlist { get; set; }
        public string childId { get; set; }
        public string defaultScore { get; set; }
        public string isItemRandom { get; set; }
        public List<Item> itemlist { get; set; }
        public string note { get; set; }
        public string numprow { get; set; }
        public string rightPeopleNum { get; set; }
        public string rowLable { get; set; }
        public string title { get; set; }
        public string typeLevel { get; set; }
        public string typeLevelLabelId { get; set; }
        public string typeLevelLabelName { get; set; }
        public string typeLevelName { get; set; }
        public string wrongPeopleNum { get; set; }
        public string itemEmpty { get; set; }
        public List< File> fileList{ get; set; }
        public List<NoteFileList> noteFileList { get; set; }
        public List<ChildResultPic> childResultPicList { get; set; }
        public string isRecommend { get; set; }
    }

    /// <summary>
    /// Describes one attached file, held in the fileList of PaperQuestion and ChildQuestion.
    /// </summary>
    public class File
    {
        public string type { get; set; }
        public string fileName { get; set; }
        public string localPath { get; set; }
        public string size { get; set; }
        public string streamPath { get; set; }

    }

    /// <summary>
    /// Describes a single file, even though its name ends in List. Lists of it sit in the
    /// noteFileList properties.
    /// </summary>
    public class NoteFileList
    {
        public string fileId { get; set; }
        public string type { get; set; }
        public string filename { get; set; }
        public string size { get; set; }
        public string localpath { get; set; }
        public string streamPath { get; set; }
    }


    /// <summary>
    /// A question with its score, sequence and the student's answers. answerlist and myAnswerList
    /// both use Answer, so the element type alone does not tell them apart.
    /// </summary>
    public class PaperQuestion
    {
        public string analysisType { get; set; }
        public List<ChildQuestion> childQuestionList { get; set; }
        public List< File> fileList { get; set; }
        public string isEssential { get; set; }
        public string isItemRandom { get; set; }
        public string isTop { get; set; }
        public string note { get; set; }
        public string numprow { get; set; }
        public string questionId { get; set; }
        public string questionScore { get; set; }
        public string questionSequence { get; set; }
        public string rightPeopleNum { get; set; }
        public string rowLable { get; set; }
        public string title { get; set; }
        public string typeLevel { get; set; }
        public string typeLevelName { get; set; }
        public string typeLevelLabelId { get; set; }
        public string typeLevelLabelName { get; set; }
        public string wrongPeopleNum { get; set; }
        public List<Answer> myAnswerList { get; set; }
        public List<Answer> answerlist { get; set; }
        public List<Item> itemlist { get; set; }
        public string wholeQuestionSequence { get; set; }
        public string itemEmpty { get; set; }
        public List<ResultPic> resultPicList { get; set; }
        public List<NoteFileList> noteFileList { get; set; }
        public string isRecommend { get; set; }
    }

    /// <summary>
    /// One chapter or part with its number, name and score. Its questions use PaperQuestionList
    /// from the GetPaperInfo namespace rather than PaperQuestion.
    /// </summary>
    public class PaperChapterList
    {
        public string chapterId { get; set; }
          public List<PaperQuestionList> paperQuestionList { get; set; }
        public string partName { get; set; }
        public string partNo { get; set; }
        public string partScore { get; set; }
    }

    /// <summary>
    /// The paper returned in the reply, holding scores, grade, subject and term fields, its
    /// chapters, and its level list.
    /// </summary>
    public class Paper
    {
        public string avgDegree { get; set; }
        public string createDate { get; set; }
        public string creatorId { get; set; }
        public string creatorName { get; set; }
        public string excellentScore { get; set; }
        public string grade { get; set; }
        public string gradeName { get; set; }
        public string lastmodifier { get; set; }
        public string lastmodifierName { get; set; }
        /// <summary>
        /// Backs paperLevelList, the only property here with an explicit backing field.
        /// </summary>
        private ObservableCollection<PaperLevel> _paperLevelList; 
        public List<PaperChapterList> paperChapterList { get; set; }
        public string paperCode { get; set; }
        public string paperId { get; set; }
        public string paragraphId { get; set; }
        public string paragraphName { get; set; }
        public string passScore { get; set; }
        public string share { get; set; }
        public string shareName { get; set; }
        public string status { get; set; }
        public string statusName { get; set; }
        public string subjectId { get; set; }
        public string subjectName { get; set; }
        public string term { get; set; }
        public string termName { get; set; }
        public string title { get; set; }
        public string totalScore { get; set; }
        public string type { get; set; }
        public string typeName { get; set; }
        public string updateDate { get; set; }
        public string useTime { get; set; }
        public ObservableCollection<PaperLevel> paperLevelList
        {
            get { return _paperLevelList; }
            set
            {
                // The reference is replaced only when a different collection is assigned; !=
                // compares references, since ObservableCollection does not overload it. No change
                // notification is raised, because Paper has no notification base class.
                if (_paperLevelList != value)
                {
                    _paperLevelList = value;
                }
            }
        }
        public string increasePaperPublishId { get; set; }
        public string parentsignature { get; set; }
    }

    /// <summary>
    /// One result picture; ChildResultPic has the same six fields with prefixed names.
    /// </summary>
    public class ResultPic
    {
        public string resultPicName { get; set; }
        public string resultPicPath { get; set; }
        public string resultPicType { get; set; }
        public string resultPicSequence { get; set; }
        public string fileId { get; set; }
        public string fileFormat { get; set; }
    }

    public class ChildResultPic
    {
        public string childResultPicName { get; set; }
        public string childResultPicPath { get; set; }
        public string childResultPicType { get; set; }
        public string childResultPicSequence { get; set; }
        public string fileId { get; set; }
        public string fileFormat { get; set; }
    }

    /// <summary>
    /// A level of the paper, with its own chapters plus display fields. Each setter compares the
    /// new value with the stored one and calls RaisePropertyChanged only on a change. Example:
    /// setting levelName to "A" when it already holds "A" does nothing. paperChapterList is a plain
    /// property and never notifies.
    /// </summary>
    public class PaperLevel : ModelBase
    {

        string _levelName;
        string _accuracy;
        string _responseRate;
        string _levelOrder;
        bool _isSelectLeveled;
        public List<PaperChapterList> paperChapterList { get; set; }
        public string levelName
        {
            get
            {
                return _levelName;
            }
            set
            {
                if (_levelName != value)
                {
                    _levelName = value;
                    RaisePropertyChanged("levelName");
                }
            }
        }
        public string accuracy
        {
            get
            {
                return _accuracy;
            }
            set
            {
                if (_accuracy != value)
                {
                    _accuracy = value;
                    RaisePropertyChanged("accuracy");
                }
            }
        }
        public string responseRate
        {
            get
            {
                return _responseRate;
            }
            set
            {
                if (_responseRate != value)
                {
                    _responseRate = value;
                    RaisePropertyChanged("responseRate");
                }
            }
        }
        public string levelOrder
        {
            get
            {
                return _levelOrder;
            }
            set
            {
                if (_levelOrder != value)
                {
                    _levelOrder = value;
                    RaisePropertyChanged("levelOrder");
                }
            }
        }
        public bool IsSelectLeveled
        {
            get
            {
                return _isSelectLeveled;
            }
            set
            {
                if (_isSelectLeveled != value)
                {
                    _isSelectLeveled = value;
                    RaisePropertyChanged("IsSelectLeveled");
                }
            }
        }
    }

    #endregion
}
