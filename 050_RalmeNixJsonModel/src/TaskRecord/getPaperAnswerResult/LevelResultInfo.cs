/*
 * Describes one level of a student's answer sheet with its per-question result entries. It also
 * keeps view state: a list of FiveQuestionResult groups and three visibility values, all four
 * marked JsonIgnore so JSON neither writes nor fills them. FiveQuestionResult and
 * questionResultNumInfo are the item types of the two lists. Each of the three classes implements
 * ICloneable as a deep copy, with list items copied through their own Clone. This lets
 * GroupStudent.Clone copy a whole student down to single questions.
 */
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Windows;

namespace RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult
{
    /// <summary>
    /// 关卡结果信息
    /// </summary>
    public class LevelResultInfo : ModelBase, global::System.ICloneable
    {
        /// <summary>
        /// 关卡名称
        /// </summary>
        public string levelName { get; set; }

        /// <summary>
        /// 关卡ID
        /// </summary>
        public string levelId { get; set; }

        /// <summary>
        /// 关卡序号
        /// </summary>
        public string levelOrder { get; set; }

        /// <summary>
        /// 题目数集合
        /// </summary>
        public List<questionResultNumInfo> questionResultNumInfoList { get; set; }

        /// <summary>
        /// JsonIgnore means this is never filled from JSON and must be set in code.
        /// </summary>
        private List<FiveQuestionResult> _questionResultByFive;
        /// <summary>
        /// 保存每5题的作答情况
        /// </summary>
        [JsonIgnore]
        public List<FiveQuestionResult> questionResultByFive
        {
            get
            {
                return _questionResultByFive;
            }
            set
            {
                // Compares list references, so assigning the same list instance again raises
                // nothing, and edits inside the list never notify.
                if (value != _questionResultByFive)
                {
                    _questionResultByFive = value;
                    RaisePropertyChanged("questionResultByFive");
                }
            }
        }


        /// <summary>
        /// 关卡名称显示隐藏
        /// </summary>
        [JsonIgnore]
        public Visibility LevelNamevIsibliVisibility { get; set; }

        /// <summary>
        /// 学生报告详情显示隐藏
        /// </summary>
        private Visibility _studentResultDetailIsVisibility;
        /// <summary>
        /// 学生报告详情显示隐藏
        /// </summary>
        [JsonIgnore]
        public Visibility StudentResultDetailIsVisibility
        {
            // This backing field has no initializer, so it starts at the enum default, Visible
            // (0), while the Roughly value below starts Collapsed.
            get { return _studentResultDetailIsVisibility; }
            set
            {
                if (value != _studentResultDetailIsVisibility)
                {
                    _studentResultDetailIsVisibility = value;
                    RaisePropertyChanged("StudentResultDetailIsVisibility");
                }
            }
        }

        /// <summary>
        /// 学生报告概况显示隐藏
        /// </summary>
        private Visibility _studentResultRoughlyVisibility = Visibility.Collapsed;
        /// <summary>
        /// 学生报告概况显示隐藏
        /// </summary>
        [JsonIgnore]
        public Visibility StudentResultRoughlyVisibility
        {
            get { return _studentResultRoughlyVisibility; }
            set
            {
                // Notifies only when the enum value actually changes.
                if (value != _studentResultRoughlyVisibility)
                {
                    _studentResultRoughlyVisibility = value;
                    RaisePropertyChanged("StudentResultRoughlyVisibility");
                }
            }
        }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Copies the scalar values and writes the two notifying backing fields directly, so
            // building the copy raises no change events. LevelNamevIsibliVisibility is a plain
            // auto-property and never notifies anyway.
            LevelResultInfo levelInfo = new LevelResultInfo()
            {
                levelName = this.levelName,
                levelId = this.levelId,
                levelOrder = this.levelOrder,
                LevelNamevIsibliVisibility = this.LevelNamevIsibliVisibility,
                _studentResultDetailIsVisibility = this._studentResultDetailIsVisibility,
                _studentResultRoughlyVisibility = this._studentResultRoughlyVisibility
            };

            // When this check fails, the copy's questionResultNumInfoList stays null.
            if (CollectionUtils.IsNotEmpty(this.questionResultNumInfoList))
            {
                levelInfo.questionResultNumInfoList = new List<questionResultNumInfo>();
                foreach (var resultNumInfo in this.questionResultNumInfoList)
                {
                    // Each entry holds only strings, so its Clone gives a fully independent entry;
                    // the as cast turns object back into questionResultNumInfo.
                    levelInfo.questionResultNumInfoList.Add(resultNumInfo.Clone() as questionResultNumInfo);
                }
            }

            // Reads and writes the backing field, not the property, so the copy's setter and its
            // notification are bypassed.
            if (CollectionUtils.IsNotEmpty(this._questionResultByFive))
            {
                levelInfo._questionResultByFive = new List<FiveQuestionResult>();
                foreach (var fiveQuestionResult in this._questionResultByFive)
                {
                    // FiveQuestionResult.Clone also gives each group its own resultList.
                    levelInfo._questionResultByFive.Add(fiveQuestionResult.Clone() as FiveQuestionResult);
                }
            }
            return levelInfo;
        }
    }


    /// <summary>
    /// 每5题的对错情况
    /// </summary>
    public class FiveQuestionResult : global::System.ICloneable
    {
        /// <summary>
        /// 开始题号
        /// </summary>
        public string startNo { get; set; }

        /// <summary>
        /// 结束题号
        /// </summary>
        public string endNo { get; set; }

        /// <summary>
        /// 每组题的集体题号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 百分百对应的题目
        /// </summary>
        public string questionLevel { get; set; }

        /// <summary>
        /// 每5个题号的结果集合
        /// </summary>
        public List<string> resultList { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The four scalar members are strings, and sharing them is safe because strings are
            // immutable; only resultList needs a new list.
            FiveQuestionResult fiveQuestionResult = new FiveQuestionResult
            {
                startNo = this.startNo,
                endNo = this.endNo,
                orderNo = this.orderNo,
                questionLevel = this.questionLevel
            };

            // When the check fails, the copy's resultList stays null.
            if (CollectionUtils.IsNotEmpty(this.resultList))
            {
                fiveQuestionResult.resultList = new List<string>();
                foreach (string result in this.resultList)
                {
                    fiveQuestionResult.resultList.Add(result);
                }
            }

            return fiveQuestionResult;
        }
    }

    /// <summary>
    /// 题号的数量
    /// </summary>
    public class questionResultNumInfo : ModelBase, global::System.ICloneable
    {
        /// <summary>
        /// 题号
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 该题型的等级
        /// </summary>
        public string typeLevel { get; set; }

        /// <summary>
        /// 该题对应的等级
        /// </summary>
        public string questionLevel { get; set; }

        /// <summary>
        /// 是否是主观题 0：不是  1：是
        /// </summary>
        public string isSubjective { get; set; }

        /// <summary>
        /// 题型ID
        /// </summary>
        public string childId { get; set; }

        /// <summary>
        /// 部分编号
        /// </summary>
        public string partNo { get; set; }

        /// <summary>
        /// 题号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 结果 : -1（不做） 0（错） 1（对）
        /// </summary>
        public string result { get; set; }

        /// <summary>
        /// 深拷贝
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // All eight properties are immutable strings, so copying them one by one already gives
            // a full deep copy. A property added later must be added here, or clones will leave it
            // at its default.
            return new questionResultNumInfo()
            {
                questionId = this.questionId,
                typeLevel = this.typeLevel,
                questionLevel = this.questionLevel,
                isSubjective = this.isSubjective,
                childId = this.childId,
                partNo = this.partNo,
                orderNo = this.orderNo,
                result = this.result
            };
        }
    }
}
