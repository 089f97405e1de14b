/*
 * Fetches a class's paper answer results for a course record or an exam and reshapes them for
 * display. GetResourceInfo builds the request from whichever record the resource carries and
 * fetches the response through the JSON data service. ConvertResult works on such a response: for
 * each group and each student who replied, it rebuilds the student's level list from the
 * paper-wide levels and drops groups where nobody replied. ConverterQuestions splits each level's
 * questions into display rows with QuestionInSameRow, pairing every question with the student's
 * result at the same running position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ViewModel.Papper
{
    /// <summary>
    /// 获取试题答题结果
    /// </summary>
    [ResourceContract(TypeHot = HotType.LOCAL_PAPER_REPORT, ShowType = ResourceShowType.RIGHT_WINDOW)]
    [ResourceContract(TypeHot = HotType.PAPER_REPORT, ShowType = ResourceShowType.RIGHT_WINDOW)]
    [ResourceContract(TypeHot = HotType.QUESTION_LIBRARY_VIDEO_ANALYSIS, ShowType = ResourceShowType.RIGHT_WINDOW)]
    [ResourceContract(TypeHot = HotType.PAPER_SUMMARY_ANALYSIS, ShowType = ResourceShowType.RIGHT_WINDOW)] //练习与测试 课堂练习 作业详情 测验详情
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, ShowType = ResourceShowType.弹出窗口)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, ShowType = ResourceShowType.Preview)]
    [ResourceContract(TypeHot = HotType.HtPaperCopyOrHomeWork, ShowType = ResourceShowType.Browse)]
    [ResourceContract(TypeHot = HotType.HtExam, ShowType = ResourceShowType.ExamCenter)]
    [ResourceContract(TypeHot = HotType.HtExam, ShowType = ResourceShowType.OtherType)]
    public class GetPaperResultDetails : IResourceDetails
    {
        /// <summary>
        /// Returns false with an empty response and empty message when the resource carries neither
        /// record; otherwise the result is whatever the service call reports, and resp is replaced
        /// by the service's output.
        /// </summary>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            // Reserve is tested against both types; only one cast can succeed for a given object.
            var outdatedCourseRecord = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            var examInfo = resourceInfo.AddInfo.Reserve as ExamInfo;
            resp = new GetPaperAnswerResultResp();
            errorMessage = "";
            if (outdatedCourseRecord == null && examInfo == null)
            {
                return false;
            }

            var service =
                BusinessLaunchCommonFactory.GetInstance().
                    GetJsonDataService<GetPaperAnswerResultReq, GetPaperAnswerResultResp>();
            var req = new GetPaperAnswerResultReq();
            // A course record takes precedence, and its courseRecordId is sent as the publish id;
            // an exam supplies its own publishId.
            if (outdatedCourseRecord != null)
            {
                req.publishId = outdatedCourseRecord.courseRecordId;
                req.classId = outdatedCourseRecord.classId;
            }
            else
            {
                req.publishId = examInfo.publishId;
                req.classId = examInfo.classId;
            }
            GetPaperAnswerResultResp result;
            // errorMessage is overwritten by the service call, so the empty value set above only
            // survives the early return.
            var success = service.GetJsonData(req, out result, out errorMessage, true);
            resp = result;
            return success;
        }

        /// <summary>
        /// Mutates the response in place: students get fresh per-student level lists and answerless
        /// groups are removed. isComparisonAnswer only decides whether each replied student's
        /// selection control is shown.
        /// </summary>
        public static void ConvertResult(ref GetPaperAnswerResultResp resp, bool isComparisonAnswer = false)
        {
            // Without the paper-wide levels there is nothing to copy per student, and without
            // groups there is nothing to rebuild.
            if (resp == null || resp.paperLevelList == null || resp.groupInfoList.IsEmpty())
            {
                return;
            }
            var removeGroupInfos = new List<GroupInfo>();
            foreach (var groupInfo in resp.groupInfoList)
            {
                // StudentIndex counts only students who replied, so it restarts at 0 in each group
                // and skips NotReply students.
                var studentIndex = 0;
                foreach (var groupStudent in groupInfo.student4GroupList)
                {
                    // Status is compared with the enum's string form, so NotReply students keep
                    // their existing level list untouched.
                    if (
                        !Equals(groupStudent.status,
                            EnumUtils.EnumToString(ParticipateStatus.NotReply)))
                    {
                        groupStudent.SelectStudentVisibility = isComparisonAnswer ? Visibility.Visible : Visibility.Collapsed;
                        // Level names are shown only when the paper has more than one level.
                        var levels = resp.paperLevelList.Count;
                        groupStudent.StudentIndex = studentIndex;
                        studentIndex++;
                        if (groupStudent.paperLevelList == null)
                        {
                            groupStudent.paperLevelList = new List<LevelResultInfo>();
                        }
                        // Cleared before refilling so repeated conversion of the same response
                        // does not duplicate levels.
                        groupStudent.paperLevelList.Clear();
                        // index is the offset into the student's flat resultList where the current
                        // level's answers begin.
                        var index = 0;
                        foreach (var levelResultInfo in resp.paperLevelList)
                        {
                            var newLevelResultInfo = new LevelResultInfo
                            {
                                levelId = levelResultInfo.levelId,
                                levelName = levelResultInfo.levelName,
                                levelOrder = levelResultInfo.levelOrder,
                                questionResultNumInfoList = (levelResultInfo.questionResultNumInfoList.IsNotEmpty())
                                ? new List<questionResultNumInfo>(levelResultInfo.questionResultNumInfoList)
                                : new List<questionResultNumInfo>(),
                                questionResultByFive = ConverterQuestions(levelResultInfo.questionResultNumInfoList,groupStudent.resultList, index),
                                LevelNamevIsibliVisibility = (levels > 1) ? Visibility.Visible : Visibility.Collapsed
                            };
                            groupStudent.paperLevelList.Add(newLevelResultInfo);
                            // Example: levels of 3 and 2 questions read results 0-2 and then 3-4.
                            index += newLevelResultInfo.questionResultNumInfoList.Count;
                        }
                    }
                }
                
                // A group where no student replied would show no rows, so it is queued for
                // removal.
                if (studentIndex == 0)
                {
                    removeGroupInfos.Add(groupInfo);
                }
            }

            // Removal happens after the loop because removing from groupInfoList while enumerating
            // it would throw.
            if (removeGroupInfos.IsNotEmpty())
            {
                foreach (var groupInfo in removeGroupInfos)
                {
                    resp.groupInfoList.Remove(groupInfo);
                }
            }
        }

        /// <summary>
        /// Walks the questions once, opening a new row whenever the level flag changes or
        /// QuestionInSameRow rejects the question against the row's start number, and appending the
        /// matching result otherwise. For ordinary questions "1","2","3","6" this gives a row
        /// "1-3:" with three results and a row "6:" with one.
        /// </summary>
        private static List<FiveQuestionResult> ConverterQuestions(List<questionResultNumInfo> questionList,List<string> results, int resultIndex)
        {
            // Returning null rather than an empty list leaves that level with no rows at all.
            if (questionList == null || questionList.Count == 0)
            {
                return null;
            }
            // A questionLevel of "1" marks a big question; big and ordinary questions never share
            // a row.
            var isBigQuestion = (questionList[0].questionLevel == "1");
            var curResultIndex = resultIndex;
            var questionByFiveIndex = 0;
            var questionByFive = new List<FiveQuestionResult>
            {
                new FiveQuestionResult
                {
                    startNo = questionList[0].orderNo,
                    endNo = questionList[0].orderNo,
                    orderNo = questionList[0].orderNo,
                    questionLevel = questionList[0].questionLevel,
                    resultList = new List<string> {results[curResultIndex]}
                }
            };
            // The first row's label keeps only the text before the first '.' or ':', so "3.1"
            // gives "3:"; Split always returns at least one element, so orderNoParts[0] exists.
            var orderNoParts = questionByFive[questionByFiveIndex].orderNo.Split(new char[] { '.', ':' });
            if (orderNoParts.Any())
            {
                questionByFive[questionByFiveIndex].orderNo = orderNoParts[0] + ":";
            }
            var questionListCount = questionList.Count;
            for (var i = 1; i < questionListCount; i++)
            {
                // curResultIndex moves one step per question, so results must hold at least
                // resultIndex plus the question count entries, or the indexing throws.
                curResultIndex++;
                var cyrBigQuestion = (questionList[i].questionLevel == "1");
                // Compared against the row's startNo rather than the previous question, so a row's
                // span is measured from its first question.
                if (cyrBigQuestion == isBigQuestion && QuestionInSameRow(questionByFive[questionByFiveIndex].startNo,
                    questionList[i].orderNo))
                {
                    
                    questionByFive[questionByFiveIndex].endNo = questionList[i].orderNo;
                    if (cyrBigQuestion)
                    {
                        if (questionByFive[questionByFiveIndex].orderNo.Contains('.'))
                        {
                            var pattern = questionByFive[questionByFiveIndex].startNo.Split(new char[] {'.', ':'});
                            if (pattern.Any())
                            {
                                questionByFive[questionByFiveIndex].orderNo = pattern[0] + ":";
                            }
                        }
                    }
                    else
                    {
                        // Ordinary questions relabel the row as a start-end range on every added
                        // question, ending with the last number joined.
                        questionByFive[questionByFiveIndex].orderNo = questionByFive[questionByFiveIndex].startNo + "-" +
                                                                      questionByFive[questionByFiveIndex].endNo + ":";    
                    }
                    // The result is appended in question order, so resultList lines up with
                    // startNo through endNo.
                    questionByFive[questionByFiveIndex].resultList.Add(results[curResultIndex]);
                    continue;
                }
                // A new row starts at this question, and the level flag is reset to its level for
                // the comparisons that follow.
                questionByFiveIndex++;
                isBigQuestion = (questionList[i].questionLevel == "1");
                questionByFive.Add(new FiveQuestionResult
                {
                    startNo = questionList[i].orderNo,
                    endNo = questionList[i].orderNo,
                    questionLevel = questionList[i].questionLevel,
                    resultList = new List<string> {results[curResultIndex]}
                });
                var tempNext = questionList[i].orderNo.Split(new char[] { '.', ':' });
                if (tempNext.Any())
                {
                    // A new row's label is the prefix before any '.' or ':', as for the first row.
                    questionByFive[questionByFiveIndex].orderNo = tempNext[0] + ":";
                }
            }
            // Never empty here, since the first row is always created.
            return questionByFive;
        }


        //判断问题是否在同一行
        private static bool QuestionInSameRow(string strStart, string strCur)
        {
            // Missing numbers never join a row.
            if (string.IsNullOrEmpty(strStart) || string.IsNullOrEmpty(strCur))
            {
                return false;
            }
            // Only '.' separates parts here, so "2.1" has two parts and "2:1" has one.
            var startIndexs = strStart.Split(new char[] { '.' });
            var currentIndexs = strCur.Split(new char[] {'.'});
            // A top-level number and a sub-question number never share a row.
            if (startIndexs.Count() != currentIndexs.Count())
            {
                return false;
            }
            if (startIndexs.Count() == 1)
            {
                int startQuestionIndex;
                int.TryParse(strStart, out startQuestionIndex);
                int curQuestionIndex;
                int.TryParse(strCur, out curQuestionIndex);
                if (startQuestionIndex == -1 || curQuestionIndex == -1)
                {
                    return false;
                }
                // Plain numbers join when they are 1 to 4 above the start, so a row holds at most
                // five questions: start 1 accepts 2 through 5 and rejects 6.
                if ((curQuestionIndex > startQuestionIndex) && (curQuestionIndex < (startQuestionIndex + 5)))
                {
                    return true;
                }
                return false;
            }
            // Dotted numbers are compared on their first two parts only; any further parts are
            // ignored.
            int startBigIndex;
            int.TryParse(startIndexs[0], out startBigIndex);
            int curBigIndex;
            int.TryParse(currentIndexs[0], out curBigIndex);
            if (startBigIndex == -1 || curBigIndex == -1 )
            {
                return false;
            }
            // Sub-questions under different top-level numbers, such as "2.1" and "3.1", never
            // share a row.
            if (startBigIndex != curBigIndex)
            {
                return false;
            }
            int startSmallIndex;
            int.TryParse(startIndexs[1], out startSmallIndex);
            int cusSMallIndex;
            int.TryParse(currentIndexs[1], out cusSMallIndex);
            if (startSmallIndex == -1 || cusSMallIndex == -1)
            {
                return false;
            }
            // Within one top-level number any later sub-question joins, with no five-question cap:
            // "2.1" accepts "2.7".
            if (cusSMallIndex > startSmallIndex)
            {
                return true;
            }
            return false;
        }
    }
}
