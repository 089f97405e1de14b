/*
 * Response model for getQuestionAnswerStats. It holds one question's full definition and counts of
 * right, wrong, unsubmitted and unapproved answers. It also holds the wrong answers with how many
 * picked each, every student's answer record, per-blank fill counts and groups of students. All
 * supporting types are declared inside GetQuestionAnswerStatsResp, so outside code names them as
 * GetQuestionAnswerStatsResp.Question, GetQuestionAnswerStatsResp.Answer and so on. BlankInfo is
 * the only one that raises change events.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.Paper.QuestionAnswerStats
{
    #region GetQuestionAnswerStats接口定义
    [Portal(ProtalName = "getQuestionAnswerStats")]
    public class GetQuestionAnswerStatsResp : IRespBase
    {
        #region 响应字段
        public ServerResult serverResult { get; set; }
      

        /// <summary>
        /// question is a single object, not a list; the child items of a composite question are
        /// reached through question.childQuestionList.
        /// </summary>
        public Question question { get; set; }

        /// <summary>
        /// The four counts are ints, so they read 0 when no value is set, and their total is not
        /// checked against userAnswerInfoList here.
        /// </summary>
        public int rightNum { get; set; }

        public int errorNum { get; set; }

        public int unsubmitNum { get; set; }

        public int unApproved { get; set; }

        /// <summary>
        /// These ObservableCollections let a bound list see entries added or removed, but the items
        /// themselves raise no change events.
        /// </summary>
        public ObservableCollection<ErrorAnswer> errorAnswerList { get; set; }

        public ObservableCollection<UserAnswerInfo> userAnswerInfoList { get; set; }

        public ObservableCollection<FillCountInfo> fillCountList { get; set; }

        /// <summary>
        /// groupInfoList is a plain List, so groups added to it after binding do not refresh a
        /// bound view.
        /// </summary>
        public List<GroupInfo> groupInfoList { get; set; }
        #endregion


    /// <summary>
    /// Question and ChildQuestionList share most field names, so the same reading code can handle
    /// the parent and each entry of childQuestionList.
    /// </summary>
    public class Question
    {
        #region 响应字段
        public string questionId { get; set; }

        public string questionCode { get; set; }

        public string typeLevel { get; set; }

        public string typeLevelName { get; set; }

        public string typeLevelLabelId { get; set; }

        public string typeLevelLabelName { get; set; }

        public string isAutoMark { get; set; }

        public string status { get; set; }

        public string statusName { get; set; }

        public string title { get; set; }

        public string note { get; set; }

        public string itemEmpty { get; set; }

        public string degree { get; set; }

        public string degreeName { get; set; }

        /// <summary>
        /// Nothing here initializes these lists, so they stay null when no array is supplied and
        /// must be checked before iterating.
        /// </summary>
        public List<Itemlist> itemlist { get; set; }

        public List<Answerlist> answerlist { get; set; }

        /// <summary>
        /// defaultScore, wrongNum, wrongRate and referTimes are strings and must be parsed before
        /// any arithmetic; cycleNum is the only int in Question.
        /// </summary>
        public string defaultScore { get; set; }

        public string shareRange { get; set; }

        public string shareRangeName { get; set; }

        public string grade { get; set; }

        public string gradeName { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }

        public string term { get; set; }

        public string termName { get; set; }

        public string createTime { get; set; }

        public string creator { get; set; }

        public string creatorName { get; set; }

        public string updateTime { get; set; }

        public string updateUser { get; set; }

        public string updateUserName { get; set; }

        public string version { get; set; }

        public string keyword { get; set; }

        public string paragraphId { get; set; }

        public string paragraphName { get; set; }

        public string wrongNum { get; set; }

        public string wrongRate { get; set; }

        public string referTimes { get; set; }

        public List<FileList> fileList { get; set; }

        public string isitemrandom { get; set; }

        public List<ChildQuestionList> childQuestionList { get; set; }

        public string numprow { get; set; }

        public string rowlable { get; set; }
        /// <summary>
        /// 子项分割标题
        /// </summary>
        public string subThemesName{ get; set; }

        public List<NoteFileList> noteFileList { get; set; }

        public string background { get; set; }

        public int cycleNum { get; set; }

        public string sequenceRelated { get; set; }

        public string questionSequence { get; set; }
        #endregion
    }

    public class ChildQuestionList
    {
        #region 响应字段
        public string childId { get; set; }

        public string typeLevel { get; set; }

        public string typeLevelName { get; set; }

        /// <summary>
        /// The next property, typelevellabelname, is lower case, unlike
        /// Question.typeLevelLabelName, so code copying between the two types must map the names by
        /// hand.
        /// </summary>
        public string typeLevelLabelId { get; set; }

        //填充题厘米格
        public string typelevellabelname { get; set; }

        public string isAutoMark { get; set; }

        public string title { get; set; }

        public string note { get; set; }

        public string itemEmpty { get; set; }

        public string defaultScore { get; set; }

        public string numprow { get; set; }

        public List<Itemlist> itemlist { get; set; }

        public List<Answerlist> answerlist { get; set; }

        public string rowlable { get; set; }

        public string isitemrandom { get; set; }

        public List<FileList> fileList { get; set; }

        public List<NoteFileList> noteFileList { get; set; }
        public string sequenceRelated { get; set; }

        public string questionSequence { get; set; }
        #endregion
    }

    public class Answerlist
    {
        #region 响应字段
        /// <summary>
        /// Answerlist keeps its sequence number and score as strings, while Answer uses sequenceNo
        /// and a double score. Converting between them needs both parsing and a different property
        /// name.
        /// </summary>
        public string sequenceno { get; set; }

        public string content { get; set; }

        public string score { get; set; }
        #endregion
    }

    public class Itemlist
    {
        #region 响应字段
        public string colNo { get; set; }

        public string content { get; set; }

        public string sequenceno { get; set; }

        public int width { get; set; }
        public int height { get; set; }
        #endregion
    }

    public class FileList
    {
        #region 响应字段
        public string fileId { get; set; }

        public string fileName { get; set; }

        public string localPath { get; set; }

        public string size { get; set; }

        public string type { get; set; }

        public string streamPath { get; set; }
        /// <summary>
        /// （0：电子书，1：在线录音，2：文件上传，3：试题文件库，4：手写资源,6:习题图片根区域，7:剪切区域）
        /// </summary>
        public string fileSourceFlag { get; set; }
        #endregion
    }

    /// <summary>
    /// Among these types, only NoteFileList carries [Serializable], so only it can pass through
    /// serializers that require that attribute. Its lower-case filename and localpath also differ
    /// from FileList's fileName and localPath.
    /// </summary>
    [Serializable]
    public class NoteFileList
    {
        #region 响应字段
        public string type { get; set; }

        public string filename { get; set; }

        public string size { get; set; }

        public string localpath { get; set; }

        public string streamPath { get; set; }
        #endregion
    }

    public class ErrorAnswer
    {
        #region 响应字段
        public string content { get; set; }

        /// <summary>
        /// selectorCount is text, so sorting wrong answers by it compares strings: "10" sorts
        /// before "9" unless the values are parsed first.
        /// </summary>
        public string selectorCount { get; set; }

        public string isMultiple { get; set; } 
        #endregion
    }

    /// <summary>
    /// One entry per student: the answer and result as text, a per-part answerList, any attachments
    /// and a snapshot image URL.
    /// </summary>
    public class UserAnswerInfo
    {
        #region 响应字段
        public string answer { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }

        public string result { get; set; }

        public string paperResultId { get; set; }

        public string hasSubmit { get; set; }

        public string snapShotUrl { get; set; }
        public List<Answer> answerList { get; set; }

        public List<Attachment> attachmentList { get; set; }
        /// <summary>
        /// 是否学生已经答题过并提交模版（4,表示已经操作过，还没提交，1表示无状态）
        /// </summary>
        public int StduentAnswerTemplateStatus
        {
            get { return _stduentAnswerTemplateStatus; }
            set { _stduentAnswerTemplateStatus = value; }
        }
        /// <summary>
        /// The backing field starts at 1, so if nothing assigns StduentAnswerTemplateStatus the
        /// property reads 1 rather than 0.
        /// </summary>
        private int _stduentAnswerTemplateStatus = 1;

        #endregion
    }

    public class FillCountInfo
    {
        #region 响应字段
        /// <summary>
        /// fillIndex is the only link between these counts, FillSnapShotUrl entries and
        /// BlankInfo.blankIndex, and nothing here checks that the indexes match.
        /// </summary>
        public int correctNum { get; set; }

        public int errorNum { get; set; }

        public int unApproved { get; set; }

        /// <summary>
        /// 填空题Index
        /// </summary>
        public int fillIndex { get; set; }
        #endregion
    }

    public class Answer
    {
        #region 响应字段
        public string sequenceNo { get; set; }

        public string content { get; set; }
        public string snapShotUrl { get; set; }
        public string result { get; set; }
        /// <summary>
        /// score is a double here, while most score fields elsewhere in this file are strings.
        /// </summary>
        public double score { get; set; }
        //填充题填空快照
        public List<FillSnapShotUrl> fillSnapShotUrlList { get; set; } 
        #endregion
    }
    /// <summary>
    /// One snapshot per blank of a fill question, keyed by fillIndex, with the image download path
    /// and that blank's result.
    /// </summary>
    public class FillSnapShotUrl
    {
        #region 响应字段
        public int fillIndex { get; set; }

        public string imgDownloadPath { get; set; }

        public string result { get; set; }
        #endregion
    }

    public class Attachment
    {
        #region 响应字段
        public string type { get; set; }

        public string sequenceNo { get; set; }

        public string fileName { get; set; }

        public string fileUrl { get; set; }

        public string fileSize { get; set; }

        public string fileType { get; set; } 
        #endregion
    }

    public class QuestionAnswerInfo
    {
        #region 响应字段
        public string questionId { get; set; }

        public string parentQuestionId { get; set; } 
        #endregion
    }

    /// <summary>
    /// Only isChecked notifies bindings, on every assignment; blankName and blankIndex are plain
    /// auto-properties.
    /// </summary>
    public class BlankInfo : ModelBase
    {
        #region 响应字段
        public string blankName { get; set; }

        public int blankIndex { get; set; }

        private bool _isChecked;
        public bool isChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged("isChecked"); }
        }
        #endregion
    }

    /// <summary>
    /// Groups list students by userId and userName only, and nothing here links a Student to the
    /// matching UserAnswerInfo except that shared userId string.
    /// </summary>
    public class GroupInfo
    {
        #region 响应字段
        public string groupId { get; set; }

        public string groupName { get; set; }

        public string groupNo { get; set; }

        public List<Student> studentList { get; set; }
        #endregion
    }
    public class Student
    {
        #region 响应字段
        public string userId { get; set; }

        public string userName { get; set; } 
        #endregion
    }
    }

    #endregion

}
