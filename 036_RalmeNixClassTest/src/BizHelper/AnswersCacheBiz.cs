/*
 * Keeps an in-memory cache of class-test answers collected from handheld answer devices and sends
 * them to the server. Each record in the cache is keyed by publish id and question id.
 * StartReceiveAnswers takes the question, or its first child, and creates or replaces the cached
 * record. It then starts the device service in a mode matching the question type and subscribes to
 * "AnswerDeviceMsg". Each incoming message is turned into option numbers, replaces that student's
 * earlier answer and is marked against the model answer. EndReciveAnswers and SubmitUnfinishedData
 * send records whose IsUploaded flag is false, and GetQuestionStaticsInfo and
 * LoadStudentAnswersFromServer read and fill the same cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum.Question;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.ClassTest.Model;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.Core;
using RalmeNix.JsonModel.Question.GetExpandTestAnswerDetail;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.Question.SubmitClassTest;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using Answerlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist;

namespace RalmeNix.ClassTest.BizHelper
{
    /// <summary>
    /// 答题器缓存及提交作答结果服务
    /// </summary>
    internal class AnswersCacheBiz
    {
        /// <summary>
        /// Created on first access to Instance; every caller shares this one object and therefore
        /// one cache.
        /// </summary>
        private static AnswersCacheBiz _instance;
        /// <summary>
        /// 单例
        /// </summary>
        public static AnswersCacheBiz Instance
        {
            get { return _instance ?? (_instance = new AnswersCacheBiz()); }
        }

        /// <summary>
        /// Obtained once when the instance is built, so StopAction always reaches the same service
        /// that StartAction was called on.
        /// </summary>
        private readonly IAnswerDeviceService _answerDeviceService = BusinessFactory.GetInstance().GetAnswerDeviceService();

        /// <summary>
        /// 缓存所有小测答题记录
        /// </summary>
        private List<QuestionAnswerResultModel> _allQuestionResults = new List<QuestionAnswerResultModel>();
        /// <summary>
        /// Number of distinct students with a recorded answer for the current question; reset to
        /// zero on each start and set from StudentAnswers.Count after each message.
        /// </summary>
        private int _submitedCount;
        /// <summary>
        /// True from the end of StartReceiveAnswers until StopAction; it limits unsubscribing to
        /// once per start and decides whether a new answer clears IsUploaded.
        /// </summary>
        private bool _isAnswering;
        /// <summary>
        /// Ids of students allowed to answer the current question; signals from devices mapped to
        /// any other student are logged and dropped.
        /// </summary>
        private List<string> _studentList;
        /// <summary>
        /// Record of the question being collected now. The same object is also stored in
        /// _allQuestionResults, so every answer added to it is visible in the cache.
        /// </summary>
        private QuestionAnswerResultModel _resultInfo;
        /// <summary>
        /// Device mode chosen in StartReceiveAnswers; messages carrying any other mode are ignored,
        /// and StopAction stops this mode.
        /// </summary>
        private CommandType _commandType;

        /// <summary>
        /// 获取当前已采集到的响应数量
        /// </summary>
        /// <returns></returns>
        public int GetSubmitedCount()
        {
            return _submitedCount;
        }

        /// <summary>
        /// True while device messages are being recorded for the current question.
        /// </summary>
        public bool IsAnswering()
        {
            return _isAnswering;
        }
        /// <summary>
        /// 开始接收答题
        /// </summary>
        /// <param name="question"></param>
        /// <param name="publishId"></param>
        /// <param name="studentList"></param>
        public void StartReceiveAnswers(Question question, string publishId, List<string> studentList)
        {
            // Only the counter is reset here; the fresh record below starts with no student
            // answers.
            _submitedCount = 0;
            _studentList = studentList;
            _resultInfo = new QuestionAnswerResultModel
            {
                PublishId = publishId
            };
            // For a question with children only the first child is collected, with its childid as
            // QuestionId and the parent id as ParentId. HasStudentAnswers, GetQuestionStaticsInfo
            // and LoadStudentAnswersFromServer pick the key the same way, so their lookups find
            // this record.
            int itemCount;
            if (CollectionUtils.IsEmpty(question.childquestionlist))
            {
                _resultInfo.QuestionId = question.questionid;
                _resultInfo.TypeLevel = question.typelevel;
                _resultInfo.RowLabelType = question.rowlable;
                _resultInfo.DefaultScore = question.defaultscore;
                if (question.answerlist != null)
                {
                    // The model answer is the first entry of answerlist; when the list is null it
                    // stays unset and incoming answers are stored without marks.
                    _resultInfo.Answer = question.answerlist[0].content;
                }
                // Number of options; it is passed to the device for choice questions and used
                // later for per-option statistics.
                itemCount = question.itemlist == null ? 0 : question.itemlist.Length;
            }
            else
            {
                var child = question.childquestionlist[0];
                _resultInfo.QuestionId = child.childid;
                _resultInfo.ParentId = question.questionid;
                _resultInfo.TypeLevel = child.typelevel;
                _resultInfo.RowLabelType = child.rowlable;
                _resultInfo.DefaultScore = child.defaultscore;
                if (child.answerlist != null)
                {
                    _resultInfo.Answer = child.answerlist[0].content;
                }
                itemCount = child.itemlist == null ? 0 : child.itemlist.Length;
            }

            // If the question was started before, its stored model answer wins, even over one from
            // the question and even when empty. The old student answers are not carried over: the
            // old record is replaced by a new one, so a restart collects from scratch.
            var cachedResult = _allQuestionResults.FirstOrDefault(o => o.PublishId.Equals(_resultInfo.PublishId) && o.QuestionId.Equals(_resultInfo.QuestionId));
            if (cachedResult != null)
            {
                _resultInfo.Answer = cachedResult.Answer;
                _allQuestionResults.Remove(cachedResult);
            }
            // The record is cached before the device starts, so SubmitUnfinishedData sees it even
            // if no answers arrive.
            _allQuestionResults.Add(_resultInfo);

            // Right-or-wrong maps to ShortAnswer, single choice to Answer and multiple choice to
            // Question_M_Choice. Any other type throws before the device is started or messages
            // are subscribed, with the new record already in the cache.
            if (_resultInfo.TypeLevel == QuestionTypeLevelEnum.JudgeQuestion.EnumToString())
            {
                _commandType = CommandType.ShortAnswer;
            }
            else if (_resultInfo.TypeLevel == QuestionTypeLevelEnum.SingQuestion.EnumToString())
            {
                _commandType = CommandType.Answer;
            }
            else if (_resultInfo.TypeLevel == QuestionTypeLevelEnum.MultipleQuestion.EnumToString())
            {
                _commandType = CommandType.Question_M_Choice;
            }
            else
            {
                // Only right-or-wrong, single-choice and multiple-choice questions can be collected.
                throw new Exception("Unacceptable quetion Typelevel!");
            }

            // Any RowLabelType except "1", including null, sets this flag. The same test in
            // AnswerDeviceMsgOnRecived chooses digit parsing, so the two places must change
            // together.
            var isSubjectalItem = _resultInfo.RowLabelType != "1";

            switch (_commandType)
            {
                case CommandType.ShortAnswer:
                    _answerDeviceService.StartAction(_commandType);
                    break;
                case CommandType.Answer:
                    // Single and multiple choice pass the same flag and option count, and differ
                    // only in the third argument and the trailing one.
                    _answerDeviceService.StartAction(_commandType, isSubjectalItem, true, itemCount, true);
                    break;
                case CommandType.Question_M_Choice:
                    _answerDeviceService.StartAction(_commandType, isSubjectalItem, false, itemCount);
                    break;
            }
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Removing any earlier subscription of this instance first leaves one handler, even
            // when StartReceiveAnswers is called twice without a stop.
            messanger.UnRegister("AnswerDeviceMsg", this);
            messanger.Register<AnswerDeviceMessager>("AnswerDeviceMsg", AnswerDeviceMsgOnRecived, this);
            // Set only after the device and the subscription are in place.
            _isAnswering = true;
        }

        /// <summary>
        /// 结束接收答题
        /// </summary>
        /// <param name="spendSeconds">答题耗时，单位秒</param>
        public void EndReciveAnswers(int spendSeconds,bool needSubmitToServer=true)
        {
            // The device is stopped and unsubscribed even when no question was ever started.
            StopAction();
            if(_resultInfo == null)
            {
                return;
            }
            _resultInfo.SpendTime = spendSeconds;
            // With needSubmitToServer false the record stays in the cache, and a later
            // SubmitUnfinishedData sends it if its IsUploaded is still false.
            if (needSubmitToServer)
            {
                SubmitQuestionAnswers(_resultInfo);
            }
             
        }
        /// <summary>
        /// 停止生成调用答题器服务
        /// </summary>
        private void StopAction()
        {
            // The device stop call runs every time, but unsubscribing happens only once per start
            // because of the flag.
            _answerDeviceService.StopAction(_commandType);
            if (_isAnswering)
            {
                _isAnswering = false;
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister("AnswerDeviceMsg", this);
            }
        }
        /// <summary>
        /// 答题器消息响应事件
        /// </summary>
        /// <param name="answerInfo"></param>
        private void AnswerDeviceMsgOnRecived(AnswerDeviceMessager answerInfo)
        {
            // Null messages and signals in another mode are dropped, for example a signal of the
            // previous question's mode that arrives after switching.
            if (answerInfo == null || answerInfo.At != _commandType)
            {
                return;
            }
            // The signal carries only a device id; it is mapped to a student id before the allowed
            // list is checked.
            var stuId =
               BusinessFactory.GetInstance().GetAnswerDeviceBusinessService().GetStudentIdByDeviceId(answerInfo.DeviceId);
            if (!_studentList.Contains(stuId))
            {
                Log.Write(Log.LogType.Warn, answerInfo.ObjToJson(false), "学生Id未包含在任务适用对象名单内", "AnswersCacheBiz.AnswerDeviceMsgOnRecived");
                return;
            }
            if (_resultInfo != null)
            {
                // Right-or-wrong signals, and choices whose RowLabelType is not "1" (the device was
                // started on numbers for them), are parsed as digits ("3"); others as letters ("1").
                var typeLevel = _resultInfo.TypeLevel == QuestionTypeLevelEnum.JudgeQuestion.EnumToString() || _resultInfo.RowLabelType != "1"
                    ? "3"
                    : "1";
                // Each student keeps only their latest answer: any earlier entry is removed and
                // the new one appended, so the count equals distinct students.
                if (_resultInfo.StudentAnswers == null)
                {
                    _resultInfo.StudentAnswers = new List<StudentAnswerModel>();
                }
                else
                {
                    var studentAnswer = _resultInfo.StudentAnswers.FirstOrDefault(o => o.UserId == stuId);
                    if (studentAnswer != null)
                    {
                        _resultInfo.StudentAnswers.Remove(studentAnswer);
                    }
                }
                var answerContent = new StudentAnswerModel
                {
                    UserId = stuId,
                    DeviceId = answerInfo.DeviceId,
                    Content = GetAnswerContent(typeLevel, answerInfo.AnswerInfo),
                    SpendTime = (int)answerInfo.AnswerTime
                };
                // Marking is exact string equality with the converted content. For example, with
                // model "0,2" a digit signal "31" becomes "0,2" and gets MarkResult 2 and
                // DefaultScore, while "1" gets 1 and score 0. With no model answer MarkResult is
                // left unset.
                if (!string.IsNullOrEmpty(_resultInfo.Answer))
                {
                    if (answerContent.Content == _resultInfo.Answer)
                    {
                        answerContent.MarkResult = 2;
                        answerContent.Score = _resultInfo.DefaultScore;
                    }
                    else
                    {
                        answerContent.MarkResult = 1;
                        answerContent.Score = 0;
                    }
                }
                _resultInfo.StudentAnswers.Add(answerContent);
                _submitedCount = _resultInfo.StudentAnswers.Count;
                // A new answer after the record was uploaded clears IsUploaded, so the next submit
                // sends the changed record again.
                if (_isAnswering && _resultInfo.IsUploaded)
                {
                    _resultInfo.IsUploaded = false;
                }
            }
        }
        /// <summary>
        /// 上传调查作答结果
        /// </summary>
        /// <param name="resultInfo"></param>
        private void SubmitQuestionAnswers(QuestionAnswerResultModel resultInfo)
        {
            // Nothing is sent for a null record or one already uploaded.
            if(resultInfo == null || resultInfo.IsUploaded)
            {
                return;
            }
            // An empty answer set is sent as null. Score and result are sent only for marked
            // answers (MarkResult 1 or 2); otherwise both are empty strings.
            var answerList = CollectionUtils.IsEmpty(resultInfo.StudentAnswers)
                ? null
                : resultInfo.StudentAnswers.Select(o => new RalmeNix.JsonModel.Question.SubmitClassTest.StudentAnswer()
                {
                    answerUserId = o.UserId,
                    content = o.Content,
                    score = o.MarkResult > 0 ? o.Score.ToString() : "",
                    result = o.MarkResult > 0 ? o.MarkResult.ToString() : "",
                    spendTime = o.SpendTime
                }).ToList();
            var submitList = new List<SubmitAnswer>
            {
                new SubmitAnswer()
                {
                    publishId = resultInfo.PublishId,
                    parentId = string.IsNullOrEmpty(resultInfo.ParentId)?null:resultInfo.ParentId,
                    questionId = resultInfo.QuestionId,
                    typeLevel = resultInfo.TypeLevel,
                    questionContent = resultInfo.Answer,
                    answerList = answerList
                }
            };
            var request = new SubmitExpandTestReq
            {
                submitAnswerList = submitList
            };
            // The outcome comes through the callback. On failure the error is logged and
            // IsUploaded stays false, so SubmitUnfinishedData will send the record again.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitExpandTestReq, SubmitExpandTestResp>().GetJsonData(request, (b, resp, ex) =>
            {
                if (!b)
                {
                    var errMsg = ex == null ? "" : ex.Message;
                    Log.Write(Log.LogType.Error, "提交学生作答结果失败", errMsg, "submitExpandTest");
                    return;
                }
                resultInfo.IsUploaded = true;
            });
        }
        /// <summary>
        /// 提交所有未上传完成的答题结果
        /// </summary>
        /// <param name="needStop">是否需要停止调用答题器信号</param>
        /// <param name="clearData">提交后是否需要清空所有缓存数据</param>
        public void SubmitUnfinishedData(bool needStop=true,bool clearData = false)
        {
            // needStop false lets a caller send cached results without ending the current
            // collection.
            if (needStop)
            {
                StopAction();
            }
            if (CollectionUtils.IsEmpty(_allQuestionResults))
            {
                return;
            }
            var submitList = new List<SubmitAnswer>();
            // Each record not yet uploaded becomes one entry of a single batch request, built the
            // same way as in SubmitQuestionAnswers.
            foreach (var item in _allQuestionResults.Where(o=>!o.IsUploaded))
            {
                var answerList = CollectionUtils.IsEmpty(item.StudentAnswers) ? null:item.StudentAnswers.Select(o => new RalmeNix.JsonModel.Question.SubmitClassTest.StudentAnswer()
                {
                    answerUserId = o.UserId,
                    content = o.Content,
                    score = o.MarkResult > 0 ? o.Score.ToString() : "",
                    result = o.MarkResult > 0 ? o.MarkResult.ToString() : "",
                    spendTime = o.SpendTime
                }).ToList(); ;
                submitList.Add(new SubmitAnswer()
                {
                    publishId = item.PublishId,
                    questionId = item.QuestionId,
                    parentId = string.IsNullOrEmpty(item.ParentId)?null:item.ParentId,
                    typeLevel = item.TypeLevel,
                    questionContent = item.Answer,
                    answerList = answerList
                });
            }
            // The batch already holds its own request objects, so the cache can be emptied here
            // without losing what is being sent.
            if (clearData)
            {
                _allQuestionResults.Clear();
            }
            // Nothing is sent when every cached record is already uploaded.
            if (submitList.Count == 0)
            {
                return;
            }
            var request = new SubmitExpandTestReq
            {
                submitAnswerList = submitList
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SubmitExpandTestReq, SubmitExpandTestResp>().GetJsonData(request, (b, resp, ex) =>
            {
                if (!b)
                {
                    var errMsg = ex == null ? "" : ex.Message;
                    Log.Write(Log.LogType.Error, "提交学生作答结果失败", errMsg, "submitExpandTest");
                    return;
                }
                // On success each sent entry is matched back to its cached record by publish id
                // and question id and flagged as uploaded.
                foreach (var item in submitList)
                {
                    var cachedResult = _allQuestionResults.FirstOrDefault(o => o.PublishId.Equals(item.publishId) && o.QuestionId.Equals(item.questionId));
                    if (cachedResult != null)
                    {
                        cachedResult.IsUploaded = true;
                    }
                }
            }
          );
        }
        /// <summary>
        /// 是否有学生作答记录
        /// </summary>
        /// <param name="publishId"></param>
        /// <param name="question"></param>
        /// <returns></returns>
        public bool HasStudentAnswers(string publishId, Question question)
        {
            // The key is chosen as in StartReceiveAnswers: the question id, or the first child's
            // id.
            string qid;
            if (CollectionUtils.IsEmpty(question.childquestionlist))
            {
                qid = question.questionid;
            }
            else
            {
                var child = question.childquestionlist[0];
                qid = child.childid;
            }
            var cachedResult = _allQuestionResults.FirstOrDefault(o => o.PublishId.Equals(publishId) && o.QuestionId.Equals(qid));
            if (cachedResult != null && CollectionUtils.IsNotEmpty(cachedResult.StudentAnswers))
            {
                // Only non-empty contents count, so a student whose signal failed to convert is
                // not treated as having answered.
                return cachedResult.StudentAnswers.Any(o => !string.IsNullOrEmpty(o.Content));
            }
            return false;
        }
        /// <summary>
        /// 返回本地统计信息
        /// </summary>
        /// <param name="publishId"></param>
        /// <param name="question"></param>
        /// <param name="modelAnswers"></param>
        /// <returns></returns>
        public LocaleQuestionStaticsModel GetQuestionStaticsInfo(string publishId, Question question, string modelAnswers = "")
        {
            string qid;
            int itemCount;
            // The key and option count are taken as in StartReceiveAnswers; the option count
            // decides how many per-option entries are built.
            if (CollectionUtils.IsEmpty(question.childquestionlist))
            {
                qid = question.questionid;
                itemCount = question.itemlist == null ? 0 : question.itemlist.Length;
            }
            else
            {
                var child = question.childquestionlist[0];
                qid = child.childid;
                itemCount = child.itemlist == null ? 0 : child.itemlist.Length;
            }
            var cachedResult = _allQuestionResults.FirstOrDefault(o => o.PublishId.Equals(publishId) && o.QuestionId.Equals(qid));
            if (cachedResult != null)
            {
                // A non-empty modelAnswers replaces the stored answer and is written into the
                // caller's question. It re-marks every student and clears IsUploaded, so the next
                // submit sends the new marks.
                if (!string.IsNullOrEmpty(modelAnswers))
                {
                    cachedResult.Answer = modelAnswers;
                    question.answerlist = new []
                    {
                        new Answerlist
                        {
                            content = modelAnswers
                        }
                    };
                    QuestionAutoMark(cachedResult);
                    cachedResult.IsUploaded = false;
                }
                if (CollectionUtils.IsNotEmpty(cachedResult.StudentAnswers))
                {
                    var itemList = new List<LocaleQuestionItemStaticsModel>();
                    // Respondents are students with non-empty content. With none, the result is
                    // null, the same as when no record exists.
                    var answerList = cachedResult.StudentAnswers.Where(o=>!string.IsNullOrEmpty(o.Content)).Select(s => s.UserId).ToList();
                    if (answerList.Count == 0)
                    {
                        return null;
                    }
                    for (var i = 0; i < itemCount; i++)
                    {
                        var result = 0;
                        // Option i is chosen when its number appears among the comma-separated
                        // parts; content "0,2" counts for options 0 and 2 but not 1.
                        var userList=cachedResult.StudentAnswers.Where(o => !string.IsNullOrEmpty(o.Content) && o.Content.Split(',').Contains(i.ToString())).Select(o => o.UserId).ToList();
                        if (!string.IsNullOrEmpty(cachedResult.Answer))
                        {
                            // An option is marked 2 when the model answer string contains its
                            // number and 1 otherwise, and stays 0 without a model answer. With
                            // answer "0,2", option 0 gets 2 and option 1 gets 1.
                            result = cachedResult.Answer.Contains(i.ToString()) ? 2 : 1;
                        }
                        var item = new LocaleQuestionItemStaticsModel
                        {
                            SequenceNo=i,
                            StudentsCount = userList.Count,
                            ItemAccuracy = (Math.Round((double)userList.Count/answerList.Count*100,2)).ToString(),
                            MarkeResult = result,
                            StudentList = userList
                        };
                        itemList.Add(item);
                    }
                    var resultInfo = new LocaleQuestionStaticsModel
                    {
                        PublishId = publishId,
                        QuestionId = cachedResult.QuestionId,
                        RowLabelType = cachedResult.RowLabelType,
                        TypeLevel = cachedResult.TypeLevel,
                        Answer = cachedResult.Answer,
                        AnsweredStudentList = answerList,
                        ItemStaticsList = itemList
                    };
                    if (!string.IsNullOrEmpty(cachedResult.Answer))
                    {
                        // Overall accuracy is answers marked 2 over respondents: 2 right out of 3
                        // gives 66.67.
                        var rightCount = cachedResult.StudentAnswers.Count(o=>o.MarkResult == 2);
                        resultInfo.Accuracy = (Math.Round((double)rightCount/answerList.Count*100,2)).ToString();
                    }
                    return resultInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// 手动判断学生作答结果
        /// </summary>
        /// <param name="resultInfo"></param>
        private void QuestionAutoMark(QuestionAnswerResultModel resultInfo)
        {
            // Nothing changes without a model answer or student answers. Otherwise every answer is
            // re-marked by exact string equality, as in the message handler.
            if (string.IsNullOrEmpty(resultInfo.Answer) || CollectionUtils.IsEmpty(resultInfo.StudentAnswers))
            {
                return;
            }
            foreach (var item in resultInfo.StudentAnswers)
            {
                if (item.Content == resultInfo.Answer)
                {
                    item.MarkResult = 2;
                    item.Score=resultInfo.DefaultScore;
                }
                else
                {
                    item.MarkResult = 1;
                    item.Score = 0;
                }
            }
        }
        /// <summary>
        /// 获取项序别
        /// </summary>
        /// <param name="rowLable">答题器响应类型</param>
        /// <param name="answerInfo">答题信号</param>
        /// <returns>项代表序号：ABCD项，对应：1234，数字项减1;</returns>
        private static string GetAnswerContent(string rowLable, string answerInfo)
        {
            try
            {
                // The signal is upper-cased, its characters sorted and each one converted on its
                // own, so key order does not matter. Digits "31" become "1","3", then "0","2",
                // then "0,2", and a single character returns without a comma.
                var result = answerInfo.ToUpper().ToArray().OrderBy(o => o).Select(ch => GetItemSequence(rowLable, ch.ToString())).ToList();
                if (result.Count == 0)
                {
                    return string.Empty;
                }
                return result.Count == 1 ? result[0] : string.Join(",", result);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, string.Format("答题器响应内容转换失败，rowLable:{0} answerInfo:{1}", rowLable, answerInfo), "AnswersCacheBiz.GetAnswerContent()");
            }
            return "";
        }

        private static string GetItemSequence(string rowlable, string sequence)
        {
            // An empty character gives an empty part.
            if (string.IsNullOrEmpty(sequence))
            {
                return "";
            }
            string result;
            switch (rowlable)
            {
                // Letter mode parses the character as a member name of Abcd and returns that
                // member's numeric value.
                case "1":
                    result = ((int)Enum.Parse(typeof(Abcd), sequence)).ToString();
                    break;
                // Digit modes shift the pressed number down by one, so "1" becomes "0", matching
                // the zero-based option index used in the statistics.
                case "2":
                case "3":
                    result = (Convert.ToInt32(sequence) - 1).ToString();
                    break;
                // Any other label type is treated as letters.
                default://默认ABCD
                    result = ((int)Enum.Parse(typeof(Abcd), sequence)).ToString();
                    break;
            }
            return result;
        }
        /// <summary>
        /// 加载学生答题记录
        /// </summary>
        /// <param name="question"></param>
        /// <param name="publishId"></param>
        /// <param name="classId"></param>
        /// <returns></returns>
        public bool LoadStudentAnswersFromServer(Question question, string publishId, string classId)
        {
            // The key, type, score and option count are chosen as in StartReceiveAnswers.
            string qId, typeLevel, parentId,rowlable;
            double score;
            int itemCount;
            if (CollectionUtils.IsEmpty(question.childquestionlist))
            {
                qId = question.questionid;
                typeLevel = question.typelevel;
                parentId = string.Empty;
                rowlable = question.rowlable;
                score = question.defaultscore;
                itemCount = question.itemlist==null?0:question.itemlist.Length;
            }
            else
            {
                var childQuestion = question.childquestionlist[0];
                qId = childQuestion.childid;
                typeLevel = childQuestion.typelevel;
                parentId = question.questionid;
                rowlable = childQuestion.rowlable;
                score = childQuestion.defaultscore;
                itemCount = childQuestion.itemlist == null ? 0 : childQuestion.itemlist.Length;
            }
            // No request is made for types other than the three device types, or for more than 10
            // options.
            if ((typeLevel != QuestionTypeLevelEnum.JudgeQuestion.EnumToString()
                && typeLevel != QuestionTypeLevelEnum.SingQuestion.EnumToString()
                && typeLevel != QuestionTypeLevelEnum.MultipleQuestion.EnumToString())||
                itemCount>10)
            {
                return false;
            }
            // A cached record answers without a server call: the result is whether any student has
            // non-empty content.
            var cachedResult = _allQuestionResults.FirstOrDefault(o => o.PublishId == publishId && o.QuestionId == qId);
            if (cachedResult != null)
            {
                if (CollectionUtils.IsNotEmpty(cachedResult.StudentAnswers))
                {
                    return cachedResult.StudentAnswers.Any(o => !string.IsNullOrEmpty(o.Content));
                }
                return false;
            }
            var request = new GetExpandTestAnswerDetailReq()
            {
                classId = classId,
                publishId = publishId,
                questionId = qId,
                parentId = parentId
            };
            GetExpandTestAnswerDetailResp result;
            string errMsg;
            // This call returns its result through out parameters before the method continues; on
            // failure the error is logged and false returned.
            var success = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetExpandTestAnswerDetailReq, GetExpandTestAnswerDetailResp>().GetJsonData(request, out result, out errMsg);
            if (!success)
            {
                Log.Write(Log.LogType.Error, "获取学生作答结果失败", errMsg, "getExpandTestAnswerDetail");
                return false;
            }
            // An empty response caches nothing, so the next call asks the server again.
            if (result == null||CollectionUtils.IsEmpty(result.submitAnswerList)||CollectionUtils.IsEmpty(result.submitAnswerList[0].answerList))
            {
                return false;
            }
            // The record is flagged as uploaded so SubmitUnfinishedData does not resend it; empty
            // result and score strings become 0.
            var model = new QuestionAnswerResultModel
            {
                PublishId = publishId,
                QuestionId = result.submitAnswerList[0].questionId,
                Answer = result.submitAnswerList[0].questionContent,
                TypeLevel = typeLevel,
                ParentId = parentId,
                RowLabelType = rowlable,
                DefaultScore = score,
                IsUploaded = true,
                StudentAnswers = result.submitAnswerList[0].answerList.Select(answer => new StudentAnswerModel
                {
                    UserId = answer.answerUserId,
                    Content = answer.content,
                    MarkResult = string.IsNullOrEmpty(answer.result) ? 0 : int.Parse(answer.result),
                    Score = string.IsNullOrEmpty(answer.score) ? 0 : double.Parse(answer.score),
                    SpendTime = answer.spendTime
                }).ToList()

            };
            // The record is cached even if every content is empty, so later calls return false
            // without asking the server.
            _allQuestionResults.Add(model);
            if (CollectionUtils.IsNotEmpty(model.StudentAnswers))
            {
                return model.StudentAnswers.Any(o => !string.IsNullOrEmpty(o.Content));
            }
            return false;
        }

    }
}
