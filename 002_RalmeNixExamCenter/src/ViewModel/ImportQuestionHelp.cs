/*
 * Reassigns type-level labels and shared attributes on questions that have not been saved yet,
 * meaning those whose questionid is empty. UpdateQuestionTypeLevel fetches the label catalogue for
 * a section and subject from the JSON data service. It hands that catalogue to
 * ChangeQuestionTypeLevel for the import list and for the paper's full and displayed collections,
 * and child questions are resolved through UpdateChildQuestionTypeLevel.
 * ChangeTemplateQuestionProperty stamps section, subject, grade and term onto the same three sets
 * and re-runs validation to refresh each question's error marker and tooltip. Saved questions are
 * skipped throughout, so their stored values never change here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using System.Windows.Controls.Primitives;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Enums;
using System.Windows.Threading;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class ImportQuestionHelp
    {

        /// <summary>
        /// 教师试卷导入题目根据导入题目机构品牌重新设置题型和题层
        /// </summary>
        /// <param name="paragraphId">导入题目学段ID</param>
        /// <param name="subjectId">导入题目科目ID</param>
        /// <param name="tempQuestionList">导入试卷题目集合</param>
        /// <returns></returns>
        public static bool UpdateQuestionTypeLevel(List<Question> tempQuestionList, PaperList paper, string paragraphId, string subjectId)
        {
            // A null or empty list returns false before any request is sent, so a caller gets the
            // same false for nothing to do as for a failed request.
            if (tempQuestionList == null || tempQuestionList.Count <= 0) { return false; }


            //请求web http 服务器获取学科下对应的的题型题层标签信息
            IService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp> reqService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();
            GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq()
            {

                SubjectSectionInfo = new SubjectSectionInfo()
                {
                    paragraphId = paragraphId,
                    subjectId = subjectId
                }

            };

            GetTypeLevelLabelInfoResp rootObject;
            // When the request fails, the result message from the response is shown in a floating
            // box and the method returns false without touching any question.
            if (!reqService.GetJsonData(req, out rootObject, true))
            {

                MsgBoxService.ShowMsg(rootObject.serverResult.resultMessage, MsgButton.OK, "", ShowModes.FloatingFromTop);
                return false;
            }
            // A catalogue with no type-level entries also returns false, so no labels are cleared
            // in that case.
            if (rootObject == null || rootObject.TypeInfoList == null || rootObject.TypeInfoList.Count <= 0) { return false; }

            // The one response is applied to three lists in turn. The paper's collections are
            // ObservableCollection, so ToList converts them to the List parameter that
            // ChangeQuestionTypeLevel takes.
            ChangeQuestionTypeLevel(rootObject, tempQuestionList);

            if (paper != null && paper.AllQuestionList != null)
            {
                ChangeQuestionTypeLevel(rootObject, paper.AllQuestionList.ToList());
            }

            if (paper != null && paper.DisplayQuestions != null && paper.DisplayQuestions.Count > 0)
            {
                ChangeQuestionTypeLevel(rootObject, paper.DisplayQuestions.ToList());
            }

            return true;
        }

        /// <summary>
        ///  修改题目集合中的题型题层信息
        /// </summary>
        /// <param name="rootObject"></param>
        /// <param name="questionList"></param>
        public static void ChangeQuestionTypeLevel(GetTypeLevelLabelInfoResp rootObject, List<Question> questionList)
        {

            //Linq 分组查询将题目按照原有的题型题层信息分成几组集合 
            if (questionList == null || questionList.Count <= 0)
            {
                return;
            }
            var queryRes = from question in questionList
                           group question by question.typelevel into g
                           select g;
            // Grouping by typelevel means each distinct type level is looked up in the catalogue
            // once rather than once per question.
            var linqQs = queryRes.ToArray();

            for (int i = 0; i < linqQs.Length; i++)
            {
                //分别对某一个分组的所有题目进行题型题层修改操作
                var queryQL = linqQs[i];
                // Only the first catalogue entry with the group's key is used, and only its first
                // label. For example, key "A" with labels [L1, L2] gives every new type-A question
                // L1.
                List<TypeLevelInfo> tList = rootObject.TypeInfoList.Where(o => o.TypeLevelId == queryQL.Key).ToList();
                if (tList.Count > 0 && tList[0].TypeLevelLabelList.Count > 0)
                {
                    // The whole list is walked again and filtered by key rather than by iterating
                    // the group, which reaches the same questions.
                    foreach (Question qs in questionList)
                    {
                        if (qs.typelevel == queryQL.Key)
                        {  //只更改新增的题目题型题层信息，修改的题目题型题层信息不改变
                            // A question that already has a questionid is skipped together with
                            // all of its children, so edited questions keep their labels.
                            if (!string.IsNullOrEmpty(qs.questionid)) continue;
                            qs.typelevellabelid = tList[0].TypeLevelLabelList[0].TypeLevelLabelId;
                            qs.typelevellabelname = tList[0].TypeLevelLabelList[0].TypeLevelLabelName;
                            if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
                            {
                                foreach (Childquestionlist child in qs.childquestionlist)
                                {
                                    UpdateChildQuestionTypeLevel(rootObject.TypeInfoList, child);
                                }
                            }
                        }

                    }
                }
                else
                {
                    // When no catalogue entry matches, or the first match has no labels, new
                    // questions of that type get an empty label id and name. A key "B" that is
                    // absent from the catalogue therefore ends up with "".
                    foreach (Question qs in questionList)
                    {
                        if (qs.typelevel == queryQL.Key)
                        {//只更改新增的题目题型题层信息，修改的题目题型题层信息不改变
                            if (!string.IsNullOrEmpty(qs.questionid)) continue;
                            qs.typelevellabelid = "";
                            qs.typelevellabelname = "";
                            if (qs.childquestionlist != null && qs.childquestionlist.Count > 0)
                            {
                                foreach (Childquestionlist child in qs.childquestionlist)
                                {
                                    // Children are matched by their own typelevel against the full
                                    // catalogue, not by the parent's group key.
                                    UpdateChildQuestionTypeLevel(rootObject.TypeInfoList, child);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks every catalogue entry whose TypeLevelId equals the child's typelevel, so if
        /// several entries match, the last one wins. Unlike a top-level question, a child whose
        /// typelevel matches no entry keeps its current label.
        /// </summary>
        public static void UpdateChildQuestionTypeLevel(List<TypeLevelInfo> typeinfolist, Childquestionlist child)
        {
            foreach (TypeLevelInfo type in typeinfolist)
            {
                if (type.TypeLevelId != child.typelevel) continue;
                // A matching entry with a null or empty label list clears the child's label
                // instead of leaving it.
                if (type.TypeLevelLabelList == null || type.TypeLevelLabelList.Count <= 0)
                {
                    child.typelevellabelid = "";
                    child.typelevellabelname = "";
                    continue;
                }
                child.typelevellabelid = type.TypeLevelLabelList[0].TypeLevelLabelId;
                child.typelevellabelname = type.TypeLevelLabelList[0].TypeLevelLabelName;
            }

        }


        /// <summary>
        ///一键导入微课-------修改题目属性
        /// </summary>
        /// <param name="tempQuestionList"></param>
        public static void ChangeTemplateQuestionProperty(List<Question> tempQuestionList, PaperList paperInfo, string paragraphId, string subjectId, string grade, string term)
        {
            // Properties are assigned before validation so that QuestionDetailValidation checks
            // the new section, subject, grade and term.
            foreach (Question q in tempQuestionList)
            {
                if (!string.IsNullOrEmpty(q.questionid)) continue;
                q.paragraphid = paragraphId;
                q.subjectid = subjectId;
                q.grade = grade;
                q.term = term;
                List<string> errors = AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionDetailValidation(q);
                // The error state is reset first so that a question that now passes loses a marker
                // left by an earlier run.
                q.ErrImageVisibility = Visibility.Collapsed;
                q.ErrToolTip = "";
                if (errors != null && errors.Count > 0)
                {
                    q.ErrImageVisibility = Visibility.Visible;
                   
                    // Each message is followed by CRLF. Errors ["a","b"] give "a\r\nb\r\n", which
                    // ends with a trailing line break.
                    foreach (string en in errors)
                    {
                        q.ErrToolTip = q.ErrToolTip + en + "\r\n";
                    }
                }

            }

            // The paper's full list and displayed list get the same stamping and validation. The
            // displayed list is skipped when it is empty.
            if (paperInfo != null && paperInfo.AllQuestionList != null)
            {
                SetQuestionProperty(paperInfo.AllQuestionList, paragraphId, subjectId, grade, term);
            }

            if (paperInfo != null && paperInfo.DisplayQuestions != null && paperInfo.DisplayQuestions.Count > 0)
            {
                SetQuestionProperty(paperInfo.DisplayQuestions, paragraphId, subjectId, grade, term);
            }
        }

        /// <summary>
        /// This repeats the per-question logic in ChangeTemplateQuestionProperty for an
        /// ObservableCollection, so any change to the property or validation rules must be made in
        /// both places.
        /// </summary>
        static void SetQuestionProperty(ObservableCollection<Question> questions, string paragraphid, string subjectid, string grade, string term)
        {
            foreach (Question q in questions)
            {
                // Saved questions are left alone here too, so only new questions in the paper's
                // collections are restamped.
                if (!string.IsNullOrEmpty(q.questionid)) continue;
                q.paragraphid = paragraphid;
                q.subjectid = subjectid;
                q.grade = grade;
                q.term = term;
                List<string> errors = AddinService.Interface.CoreService.PaperFactory.GetPaperService.QuestionDetailValidation(q);
                // The marker is hidden and the tooltip emptied before checking errors, matching
                // the reset order in ChangeTemplateQuestionProperty.
                q.ErrImageVisibility = Visibility.Collapsed;
                q.ErrToolTip = "";
                if (errors != null && errors.Count > 0)
                {
                    q.ErrImageVisibility = Visibility.Visible;
                    
                    foreach (string en in errors)
                    {
                        // The tooltip is built by repeated concatenation, one message per line,
                        // with the same trailing CRLF as the import-list loop.
                        q.ErrToolTip = q.ErrToolTip + en + "\r\n";
                    }
                }

            }
        }
    }
}
