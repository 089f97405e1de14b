/*
 * Filters the per-student records of a GetQuestionAnswerStatsResp by answer status, for the whole
 * question or for one blank of a fill-in question. GetUserGroupInfo is the main entry point. It
 * first writes the right, wrong and unapproved counts into the caller's AllQuestionResultNumInfo.
 * It then walks each group's students, finds each student's record and filters it through
 * IsAnswerMatchForWhole plus MakeUpWholeBlankAnswer, or through GetAnswerForSingleBlank.
 * GetUserAnswerInfoList filters the flat list by a named status instead of a code, and
 * GetBlankInfoList builds the whole-question and per-blank entries whose blankIndex drives the
 * single-blank path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using System.Collections.ObjectModel;
using AddinService.Enum.Question;
using UserAnswerInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.UserAnswerInfo;
using BlankInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.BlankInfo;

namespace AddinService.Model.Paper
{
    /// <summary>
    /// 答题统计帮助类
    /// </summary>
    public class QuestionAnswerStatsHelp
    {
        #region 整体答案解析

        /// <summary>
        /// 根据状态值和条件，判断学生是否符合
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parameter"></param>
        /// <param name="questionType"></param>
        /// <returns></returns>
        private static bool IsAnswerMatchForWhole(ref UserAnswerInfo item, string parameter, string questionType)
        {
            // Codes "1" and "2" match only when the whole-question result equals the code exactly,
            // and the template status is stamped on the record itself.
            if ((parameter == "1" || parameter == "2") && item.result == parameter)
            {
                item.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, item);  //解析模板
                return true;
            }

            // Code "3" takes submitted records whose result is neither "1" nor "2", for example
            // result "" or "3" with hasSubmit "1".
            if (parameter == "3" && item.result != "1" && item.result != "2" && item.hasSubmit == "1")
            {
                item.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, item);  //解析模板
                return true;
            }

            // Code "4" takes unsubmitted records and leaves their template status unset.
            if (parameter == "4" && item.hasSubmit == "0")
            {
                return true;
            }

            // Any other code, or a record meeting no condition, excludes the student.
            return false;
        }

        /// <summary>
        /// 生成一个伪造答题信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="questionType"></param>
        /// <returns></returns>
        private static UserAnswerInfo GenerateFakeErrorAnswerInfo(UserAnswerInfo item, string questionType)
        {
            // Keeps the student's identity and overall result but blanks the answer and snapshot,
            // so the student can still be listed under code "1" when no answer exists for the
            // chosen blank; answerList is not carried over.
            var userAnswerInfo = new UserAnswerInfo
            {
                result = item.result,
                answer = "",
                snapShotUrl = "",
                userId = item.userId,
                userName = item.userName,
                paperResultId = item.paperResultId
            };
            userAnswerInfo.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, userAnswerInfo);  //解析模板

            return userAnswerInfo;
        }

        /// <summary>
        /// 获取填空题单空的提交信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parameter"></param>
        /// <param name="questionType"></param>
        /// <param name="sequenceNo"></param>
        /// <returns></returns>
        private static UserAnswerInfo GetAnswerForSingleBlank(ref UserAnswerInfo item, string parameter, string questionType, string sequenceNo, bool isQuestionObjective)
        {
            // Unsubmitted students are returned unchanged before any answerList check, since they
            // have no blank answers to inspect.
            if (parameter == "4" && item.hasSubmit == "0")
            {
                return item;
            }

            // Under code "1", a student with no answers at all whose whole result is also "1" is
            // listed through a placeholder record.
            if (parameter == "1" && CollectionUtils.IsEmpty(item.answerList) && parameter == item.result)
            {
                return GenerateFakeErrorAnswerInfo(item, questionType);
            }

            // Otherwise a student with no blank answers is excluded for every code.
            if (CollectionUtils.IsEmpty(item.answerList))
            {
                return null;
            }

            // sequenceNo is a zero-based string; the caller passes blankIndex - 1, so blank 2 is
            // looked up as "1".
            var tempAnswer = item.answerList.FirstOrDefault(o => o.sequenceNo == sequenceNo);
            if (tempAnswer == null)
            {
                // A missing entry for this blank counts only under code "1".
                if (parameter == "1")
                {
                    return GenerateFakeErrorAnswerInfo(item, questionType);
                }

                return null;
            }


            var isMatch = false;

            // For an objective question, a blank with an empty result also counts under "1", in
            // line with the counts in GetUserGroupInfo that add unapproved blanks to the wrong
            // total.
            if (parameter == "1" || parameter == "2")
            {
                if (tempAnswer.result == parameter)
                {
                    isMatch = true;
                }
                else if (isQuestionObjective && string.IsNullOrEmpty(tempAnswer.result) && parameter == "1")
                {
                    isMatch = true;
                }
            }

            // Code "3" takes blanks with an empty result; for objective questions those same
            // blanks also match "1". Code "4" never matches a submitted student here, so isMatch
            // stays false.
            if (parameter == "3" && string.IsNullOrEmpty(tempAnswer.result))
            {
                isMatch = true;
            }

            if (!isMatch)
            {
                return null;
            }

            // Builds a fresh record from the blank's own result, content and snapshot rather than
            // changing the student's record.
            var userAnswerInfo = new UserAnswerInfo
            {
                result = tempAnswer.result,  //只需要这个每空的结果值，填空今无法确定整题的状态，如何填写
                answer = tempAnswer.content,  //学生回答内容
                snapShotUrl = tempAnswer.snapShotUrl, //回填的图片
                userId = item.userId,
                userName = item.userName,
                paperResultId = item.paperResultId
            };
            userAnswerInfo.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, userAnswerInfo);  //解析模板
            // Set after the template status; this is the student's full answer list, not only the
            // chosen blank.
            userAnswerInfo.answerList = item.answerList;  //答题列表给判定使用

            return userAnswerInfo;
        }

        /// <summary>
        /// 获取分组及对应的考生信息
        /// </summary>
        /// <param name="blankInfo"></param>
        /// <param name="parameter"></param>
        /// <param name="questionType"></param>
        /// <param name="statsResp"></param>
        /// <param name="userAnswerInfoList"></param>
        /// <param name="qestionResultNumInfo"></param>
        /// <param name="outGroupInfoList"></param>
        /// <param name="groupInfoList"></param>
        public static void GetUserGroupInfo(BlankInfo blankInfo,
                                            string parameter,
                                            string questionType,
                                            GetQuestionAnswerStatsResp statsResp,
                                            ref List<UserAnswerInfo> userAnswerInfoList,
                                            ref AllQuestionResultNumInfo qestionResultNumInfo,
                                            out List<GroupInfoModel> outGroupInfoList,
                                            List<GetQuestionAnswerStatsResp.GroupInfo> groupInfoList)
        {
            // Assigned first, so the early return below still yields an empty list.
            outGroupInfoList = new List<GroupInfoModel>();
            bool isWholeBlank = true;
            // blankIndex 0 is the whole-question entry, so the counts come from the top-level
            // totals.
            if (blankInfo.blankIndex == 0)
            {
                qestionResultNumInfo.correctNum = statsResp.rightNum.ToString();
                qestionResultNumInfo.incorrectNum = statsResp.errorNum.ToString();
                qestionResultNumInfo.unApproved = statsResp.unApproved.ToString();
            }
            else
            {
                // The single-blank path needs per-blank counts; without them it logs, leaves the
                // counts unchanged and adds no students.
                if (CollectionUtils.IsEmpty(statsResp.fillCountList))
                {
                    Log.Write(Log.LogType.Error, "getQuestionAnswerStats接口未返回填空题每空的信息");
                    return;
                }
                // fillIndex is zero-based while blankIndex is one-based, so blank 1 reads
                // fillIndex 0. If no entry is found, the counts stay as they were but filtering
                // still runs.
                var data = statsResp.fillCountList.FirstOrDefault(o => o.fillIndex == (blankInfo.blankIndex - 1));
                if (data != null)
                {
                    qestionResultNumInfo.correctNum = data.correctNum.ToString();
                    qestionResultNumInfo.incorrectNum = data.errorNum.ToString();
                    qestionResultNumInfo.unApproved = data.unApproved.ToString();

                    //客观题需要把答错的和未批改的相加
                    if (QuestionTypeUtils.IsObjective(statsResp.question) && !string.IsNullOrEmpty(qestionResultNumInfo.unApproved) && !Equals(qestionResultNumInfo.unApproved, "0"))
                    {
                        // For example errorNum 3 and unApproved 2 give incorrectNum "5";
                        // unApproved itself keeps 2.
                        var incorrectNum = StringUtils.ToInt(qestionResultNumInfo.incorrectNum) + StringUtils.ToInt(qestionResultNumInfo.unApproved);
                        qestionResultNumInfo.incorrectNum = incorrectNum.ToString();
                    }
                }

                isWholeBlank = false;
            }

            // Evaluated once for all students, since it depends only on the question.
            bool isQuestionObjective = QuestionTypeUtils.IsObjective(statsResp.question);

            foreach (var groupInfo in groupInfoList)
            {
                var tempGroupInfo = new GroupInfoModel
                {
                    GroupId = groupInfo.groupId,
                    GroupName = groupInfo.groupName,
                    GroupNo = groupInfo.groupNo,
                    StudentList = new List<UserAnswerInfo>()
                };

                // A student with no record in userAnswerInfoList is skipped; each lookup scans
                // that whole list.
                foreach (var student in groupInfo.studentList)
                {
                    var tempAnswerInfo =
                        statsResp.userAnswerInfoList.FirstOrDefault(o => Equals(o.userId, student.userId));

                    if (tempAnswerInfo == null)
                    {
                        continue;
                    }

                    UserAnswerInfo matchedAnswerInfo;

                    if (isWholeBlank)
                    {
                        // The whole-question match stamps template status on the record itself,
                        // while MakeUpWholeBlankAnswer rewrites answer text on the object that
                        // JsonConvertUtils.CopyObject returns.
                        matchedAnswerInfo = IsAnswerMatchForWhole(ref tempAnswerInfo, parameter, questionType) ? MakeUpWholeBlankAnswer(tempAnswerInfo) : null;
                    }
                    else
                    {
                        matchedAnswerInfo = GetAnswerForSingleBlank(ref tempAnswerInfo, parameter, questionType, (blankInfo.blankIndex - 1).ToString(), isQuestionObjective);
                    }

                    if (matchedAnswerInfo == null)
                    {
                        continue;
                    }

                    // The same object goes into the caller's list and the group, and the caller's
                    // list is only appended to; a student listed in two groups is added twice.
                    userAnswerInfoList.Add(matchedAnswerInfo);

                    tempGroupInfo.StudentList.Add(matchedAnswerInfo);
                }


                // Groups with no matching student are dropped from the output.
                if (tempGroupInfo.StudentList.Count != 0)
                {
                    outGroupInfoList.Add(tempGroupInfo);
                }
            }
        }

        /// <summary>
        /// 字符串长度截取
        /// </summary>
        /// <param name="content">要截取的字符串</param>
        /// <param name="iMaxLen">要保留的长度</param>
        /// <returns></returns>
        private static string SubStringWithDots(string content, int iMaxLen = 5)
        {
            // Null or empty text, or a non-positive length, is returned as given.
            if (string.IsNullOrEmpty(content) || iMaxLen < 1)
            {
                return content;
            }

            //替换掉所有的Html标记文字
            content = System.Text.RegularExpressions.Regex.Replace(System.Text.RegularExpressions.Regex.Replace(content, "<[^>]+>", ""), "&[^;]+;", "");

            // Length is measured after tags and entities are removed, so "<p>abcdefg</p>" becomes
            // "abcdefg" and then "abcde...".
            if (content.Length > iMaxLen)
            {
                return content.Substring(0, iMaxLen) + "...";
            }

            return content;
        }

        /// <summary>
        /// 构造填空题整题的答案信息
        /// </summary>
        /// <param name="userAnswer"></param>
        /// <returns></returns>
        private static UserAnswerInfo MakeUpWholeBlankAnswer(UserAnswerInfo userAnswer)
        {
            // The answer text below is rewritten on the object that CopyObject returns.
            var tempResult = JsonConvertUtils.CopyObject(userAnswer);

            // With no per-blank answers, the record's existing answer text is kept.
            if (CollectionUtils.IsEmpty(tempResult.answerList))
            {
                return tempResult;
            }

            tempResult.answer = "";
            foreach (var answer in tempResult.answerList)
            {
                // sequenceNo is zero-based but labelled from one, so "0" becomes 【1】.
                var fillBlankNum = StringUtils.ToInt(answer.sequenceNo) + 1;
                tempResult.answer += string.Format("【{0}】 ", fillBlankNum);
                if (!string.IsNullOrEmpty(answer.content))
                {
                    tempResult.answer += string.Format("{0}\n", SubStringWithDots(answer.content, 5));
                }
                else
                {
                    tempResult.answer += "\n";
                }
            }

            // Removes the newline after the last blank. Two blanks, "abc" and empty, give "【1】
            // abc\n【2】 \n" and end as "【1】 abc\n【2】 ".
            tempResult.answer = tempResult.answer.TrimEnd('\n');

            return tempResult;
        }

        /// <summary>
        /// 获取某个存储状态下的考生答题信息（未提交/已回答正确/已回答错误）
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="questionAnswerStatsResp"></param>
        /// <param name="questionType"></param>
        /// <param name="userAnswerInfoList"></param>
        public static void GetUserAnswerInfoList(string parameter, GetQuestionAnswerStatsResp questionAnswerStatsResp, string questionType, ref List<UserAnswerInfo> userAnswerInfoList)
        {
            // This method takes named statuses, unlike the numeric codes of GetUserGroupInfo. An
            // unrecognised name adds nothing, and matches are appended to whatever the list
            // already holds.
            if (parameter == "UnSubmit")
            {
                foreach (var item in questionAnswerStatsResp.userAnswerInfoList)
                {
                    // Unsubmitted records are added without a template status.
                    if (item.hasSubmit == "0") //未提交
                    {
                        userAnswerInfoList.Add(item);
                    }
                }
            }
            else if (parameter == "Right")
            {
                foreach (var item in questionAnswerStatsResp.userAnswerInfoList)
                {
                    if (item.result == "2") //已回答-对
                    {
                        item.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, item);  //解析模板
                        userAnswerInfoList.Add(item);
                    }
                }
            }
            else if (parameter == "UnApproved")
            {
                foreach (var item in questionAnswerStatsResp.userAnswerInfoList)
                {
                    // Submitted records whose result is none of "1", "2" or "3" count as
                    // unapproved.
                    if (item.hasSubmit == "1" && item.result != "1" && item.result != "2" && item.result != "3")
                    {
                        item.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, item);  //解析模板
                        userAnswerInfoList.Add(item);
                    }
                }
            }
            else if (parameter == "WrongAll")
            {
                foreach (var item in questionAnswerStatsResp.userAnswerInfoList)
                {
                    // Result "1" or "3" counts as wrong, without checking hasSubmit.
                    if (item.result == "1" || item.result == "3") //已回答-错
                    {
                        item.StduentAnswerTemplateStatus = GetStudentAnswerTemplateStatus(questionType, item);  //解析模板
                        userAnswerInfoList.Add(item);
                    }
                }
            }
        }
        #endregion

        #region 通用题型解析

        /// <summary>
        /// 获取学编考生答题解析模板类型
        /// </summary>
        /// <param name="questionType"></param>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public static int GetStudentAnswerTemplateStatus(string questionType, UserAnswerInfo userInfo)
        {
            //templateStatus 2：题型4、5、8、9
            //1：其他题型
            if (questionType == "4" || questionType == "5" || questionType == "8" || questionType == "9")
            {
                // The result depends only on questionType: "4", "5", "8" and "9" give 2, and
                // anything else, including null, gives 1.
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// Same mapping for callers that have no student record.
        /// </summary>
        public static int GetStudentAnswerTemplateStatus(string questionType)
        {
            //templateStatus 2：题型4、5、8、9
            //1：其他题型
            if (questionType == "4" || questionType == "5" || questionType == "8" || questionType == "9")
            {
                return 2;
            }

            return 1;
        }
        #endregion

        /// <summary>
        /// 获取完形填空题空序号
        /// </summary>
        /// <param name="answerlist"></param>
        /// <returns></returns>
        public static ObservableCollection<BlankInfo> GetBlankInfoList(List<GetQuestionAnswerStatsResp.Answerlist> answerlist)
        {
            // Null or empty input yields an empty collection.
            var outResult = new ObservableCollection<BlankInfo>();
            if (answerlist == null || answerlist.Count <= 0)
            {
                return outResult;
            }

            //对答案列表进行分组
            var answerlistArr = answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray();
            //添加整体选项
            if (answerlistArr.Count() > 1)
            {
                // Entries are built only when there is more than one distinct sequenceno, so a
                // one-blank question gets an empty list. The whole-question entry has index 0 and
                // starts selected.
                var wholeQuestionInfo = new BlankInfo()
                {
                    blankName = "整题",
                    blankIndex = 0,
                    isChecked = true
                };
                outResult.Add(wholeQuestionInfo);
                // Blank entries are numbered 1..n by group count, not by the sequenceno values
                // themselves. Three groups give 整题 (0) and 第1空 to 第3空 (1–3), which
                // GetUserGroupInfo reduces by one for its lookups.
                for (var ab = 1; ab <= answerlistArr.Count(); ab++)
                {
                    var fillBlankInfo = new BlankInfo()
                    {
                        blankIndex = ab,
                        blankName = string.Format("第{0}空", ab)
                    };

                    outResult.Add(fillBlankInfo);
                }
            }

            return outResult;
        }
    }
}
