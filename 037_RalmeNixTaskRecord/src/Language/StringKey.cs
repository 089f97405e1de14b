/*
 * Supplies localized text for the task-record UI as read-only string properties. Every getter
 * except msg_Task asks WPF resource lookup for a string key and returns the found value's
 * ToString(), so the text comes from whatever resource dictionaries are reachable when the getter
 * runs. msg_Task returns a fixed literal instead. No value is cached, so a read made after the
 * application's dictionaries change sees the new entry. The class implements
 * INotifyPropertyChanged, but its getters raise nothing themselves, so bound targets re-read only
 * when OnPropertyChanged is called.
 */
using System.ComponentModel;

using System.Windows;


namespace RalmeNix.TaskRecord.Language
{
    /// <summary>
    /// Inherits FrameworkElement, which supplies TryFindResource. An instance made with new and
    /// never added to a visual or logical tree has no parents, and nothing here fills its own
    /// Resources, so each lookup falls through to Application.Current's resources and then to
    /// system and theme resources. As a WPF element it must be constructed on an STA thread and
    /// stays tied to that thread's Dispatcher.
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region  各种变量以及方法属性
        /// <summary>
        /// Unlike every other property here, this returns a hard-coded literal without any resource
        /// lookup, so its text stays the same whichever language dictionary is loaded.
        /// </summary>
        public string msg_Task
        {
            get
            {
                return "任务";
            }
        }
        /// <summary>
        /// Each lookup property reads the key whose text equals its own name, except three cases
        /// noted where they occur. Renaming a property changes binding paths but not the key, so
        /// the dictionary entry needs no change.
        /// </summary>
        public string msg_TaskNameEmpty
        {
            get
            {
                // TryFindResource returns null when no entry under the key is reachable, and
                // ToString() on that null throws NullReferenceException rather than giving a
                // fallback. This holds for every lookup property in the class, including reads
                // made before the entry is present.
                return this.TryFindResource(@"msg_TaskNameEmpty").ToString();
            }
        }

        public string cmd_PreviewMax
        {
            get
            {
                // If a resource stored under this key is not a string, the read still succeeds and
                // returns that object's ToString() text. For example, a type that doesn't override
                // ToString yields its type name.
                return this.TryFindResource(@"cmd_PreviewMax").ToString();
            }
        }

        public string msg_AddTask
        {
            get
            {
                // The @ prefix makes this a verbatim literal. With no backslashes or quotes in the
                // key it equals the plain literal, so the msg_ keys here and the TaskRecord_ keys
                // further down are looked up the same way.
                return this.TryFindResource(@"msg_AddTask").ToString();
            }
        }

        public string msg_AddAttachment
        {
            get
            {
                // The lookup chain is walked again on every read. Reading this inside a loop
                // repeats the search each iteration, while a copy read once and stored elsewhere
                // keeps its old text after the dictionaries change.
                return this.TryFindResource(@"msg_AddAttachment").ToString();
            }
        }

        public string msg_RemoveAttachment
        {
            get
            {
                // When several merged dictionaries in application resources define this key, WPF
                // searches them from the last one added backwards. For example, with dictionaries
                // A then B merged in that order, B's entry is returned.
                return this.TryFindResource(@"msg_RemoveAttachment").ToString();
            }
        }

        public string msg_UpdatePreviewFailed
        {
            get
            {
                // For a string resource, ToString() returns the same string instance held in the
                // dictionary, not a new copy.
                return this.TryFindResource(@"msg_UpdatePreviewFailed").ToString();
            }
        }

        /// <summary>
        /// The property is get-only, so a XAML binding to it must be OneWay or OneTime. A TwoWay
        /// binding to a read-only property fails when the binding is set up.
        /// </summary>
        public string msg_MaxTaskNumErr
        {
            get
            {
                return this.TryFindResource(@"msg_MaxTaskNumErr").ToString();
            }
        }

        public string obj_AllowPeerAssessment
        {
            get
            {
                return this.TryFindResource(@"obj_AllowPeerAssessment").ToString();
            }
        }

        public string obj_AllowResub
        {
            get
            {
                return this.TryFindResource(@"obj_AllowResub").ToString();
            }
        }

        /// <summary>
        /// obj_ReleaseTime and TaskRecord_ReleaseTime further down are different keys. Each needs
        /// its own entry, and the two can resolve to different text.
        /// </summary>
        public string obj_ReleaseTime
        {
            get
            {
                return this.TryFindResource(@"obj_ReleaseTime").ToString();
            }
        }

        public string obj_FinishingTime
        {
            get
            {
                return this.TryFindResource(@"obj_FinishingTime").ToString();
            }
        }

        public string obj_ReleaseClass
        {
            get
            {
                return this.TryFindResource(@"obj_ReleaseClass").ToString();
            }
        }
        public string msg_YouhaveNoClass
        {
            get
            {
                // Key comparison is case-sensitive, so the dictionary must contain
                // msg_YouhaveNoClass with exactly this casing. An entry cased like the next
                // property's key would not be found.
                return this.TryFindResource(@"msg_YouhaveNoClass").ToString();
            }
        }

        public string msg_YouHaveNotSelAnyClass
        {
            get
            {
                return this.TryFindResource(@"msg_YouHaveNotSelAnyClass").ToString();
            }
        }

        public string msg_PublishTimeBehindFinishinTime
        {
            get
            {
                // This key and msg_PublishTimeAheadOfFinishTime on the next property are separate
                // entries. If one is missing, only that property's read throws.
                return this.TryFindResource(@"msg_PublishTimeBehindFinishinTime").ToString();
            }
        }

        public string msg_PublishTimeAheadOfFinishTime
        {
            get
            {
                return this.TryFindResource(@"msg_PublishTimeAheadOfFinishTime").ToString();
            }
        }

        public string msg_FinishiTimeAheadOfCurrTime
        {
            get
            {
                return this.TryFindResource(@"msg_FinishiTimeAheadOfCurrTime").ToString();
            }
        }

        public string msg_OnlyOneResource
        {
            get
            {
                return this.TryFindResource(@"msg_OnlyOneResource").ToString();
            }
        }


        public string msg_InsertResFailed
        {
            get
            {
                return this.TryFindResource(@"msg_InsertResFailed").ToString();
            }
        }

        public string msg_CanNotInsertSuchRes
        {
            get
            {
                return this.TryFindResource(@"msg_CanNotInsertSuchRes").ToString();
            }
        }

        public string msg_ResInsertInSingleTaskCounts
        {
            get
            {
                return this.TryFindResource(@"msg_ResInsertInSingleTaskCounts").ToString();
            }
        }

        public string msg_OnleyOneExamPaperInsertInExamPaperTask
        {
            get
            {
                // The key text is matched character for character as written here. An entry
                // spelled even slightly differently is not found, and the read throws.
                return this.TryFindResource(@"msg_OnleyOneExamPaperInsertInExamPaperTask").ToString();
            }
        }

        public string msg_CanNotInsertSameRes
        {
            get
            {
                return this.TryFindResource(@"msg_CanNotInsertSameRes").ToString();
            }
        }

        public string msg_ResourceInsertUnknownErr
        {
            get
            {
                return this.TryFindResource(@"msg_ResourceInsertUnknownErr").ToString();
            }
        }
        /// <summary>
        /// 评论区域不能为空
        /// </summary>
        public string TaskRecord_EmptyComment
        {
            get
            {
                return this.TryFindResource("TaskRecord_EmptyComment").ToString();
            }
        }
        /// <summary>
        /// 回复内容不能超过200个字符
        /// </summary>
        public string TaskRecord_ReplyLenCannotOver200
        {
            get
            {
                // Only the message text is returned. No length check, against 200 or any other
                // limit, happens in this class.
                return this.TryFindResource("TaskRecord_ReplyLenCannotOver200").ToString();
            }
        }
        /// <summary>
        /// 没有要讨论的内容
        /// </summary>
        public string TaskRecord_NoDiscussContent
        {
            get
            {
                return this.TryFindResource("TaskRecord_NoDiscussContent").ToString();
            }
        }
        /// <summary>
        /// 您回复的内容不能为空
        /// </summary>
        public string TaskRecord_NoReplyContent
        {
            get
            {
                return this.TryFindResource("TaskRecord_NoReplyContent").ToString();
            }
        }
        /// <summary>
        /// 投票选项不能为空
        /// </summary>
        public string TaskRecord_voteItemHasNull
        {
            get
            {
                return this.TryFindResource("TaskRecord_voteItemHasNull").ToString();
            }
        }
        /// <summary>
        /// 发送成功
        /// </summary>
        public string TaskRecord_SendingSuccess
        {
            get
            {
                return this.TryFindResource("TaskRecord_SendingSuccess").ToString();
            }
        }
        /// <summary>
        /// 发布失败,请重试
        /// </summary>
        public string TaskRecord_ReleaseFailedRetry
        {
            get
            {
                return this.TryFindResource("TaskRecord_ReleaseFailedRetry").ToString();
            }
        }
        /// <summary>
        /// 弹框出现的异常
        /// </summary>
        public string TaskRecord_Anomalies
        {
            get
            {
                return this.TryFindResource("TaskRecord_Anomalies").ToString();
            }
        }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskRecord_TaskType
        {
            get
            {
                // Because nothing here raises PropertyChanged from a getter, a bound label keeps
                // the text it first read until OnPropertyChanged is called or the binding is
                // refreshed some other way.
                return this.TryFindResource("TaskRecord_TaskType").ToString();
            }
        }
        /// <summary>
        /// 搜索
        /// </summary>
        public string TaskRecord_Search
        {
            get
            {
                return this.TryFindResource("TaskRecord_Search").ToString();
            }
        }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskRecord_TaskName
        {
            get
            {
                return this.TryFindResource("TaskRecord_TaskName").ToString();
            }
        }
        /// <summary>
        /// 完成情况
        /// </summary>
        public string TaskRecord_CompletionStatus
        {
            get
            {
                return this.TryFindResource("TaskRecord_CompletionStatus").ToString();
            }
        }
        /// <summary>
        /// 班级名称
        /// </summary>
        public string TaskRecord_ClassName
        {
            get
            {
                return this.TryFindResource("TaskRecord_ClassName").ToString();
            }
        }
        /// <summary>
        /// 发布时间
        /// </summary>
        public string TaskRecord_ReleaseTime
        {
            get
            {
                // Reads a different key from obj_ReleaseTime, so changing the text of one entry
                // leaves the other property's result unchanged.
                return this.TryFindResource("TaskRecord_ReleaseTime").ToString();
            }
        }
        /// <summary>
        /// 按时间排序
        /// </summary>
        public string TaskRecord_OrderByUpdatetime
        {
            get
            {
                return this.TryFindResource("TaskRecord_OrderByUpdatetime").ToString();
            }
        }
        /// <summary>
        /// 选择任务记录
        /// </summary>
        public string TaskRecord_SelectTaskRecord
        {
            get
            {
                return this.TryFindResource("TaskRecord_SelectTaskRecord").ToString();
            }
        }
        /// <summary>
        /// 发起投票
        /// </summary>
        public string TaskRecord_InitiateVote
        {
            get
            {
                return this.TryFindResource("TaskRecord_InitiateVote").ToString();
            }
        }
        /// <summary>
        /// 主帖
        /// </summary>
        public string TaskRecord_SubjectOne
        {
            get
            {
                return this.TryFindResource("TaskRecord_SubjectOne").ToString();
            }
        }
        /// <summary>
        /// 发布
        /// </summary>
        public string TaskRecord_Publish
        {
            get
            {
                return this.TryFindResource("TaskRecord_Publish").ToString();
            }
        }
        /// <summary>
        /// 最大化
        /// </summary>
        public string TaskRecord_Maximum
        {
            get
            {
                // TaskRecord_Maximum and cmd_PreviewMax are different keys, so each needs its own
                // dictionary entry even when both hold the same text.
                return this.TryFindResource("TaskRecord_Maximum").ToString();
            }
        }
        /// <summary>
        /// 开启互评
        /// </summary>
        public string TaskRecord_OpenMutualEvaluation
        {
            get
            {
                return this.TryFindResource("TaskRecord_OpenMutualEvaluation").ToString();
            }
        }
        /// <summary>
        /// 禁止组内讨论
        /// </summary>
        public string TaskRecord_ProhibitionGroupDiscussion
        {
            get
            {
                return this.TryFindResource("TaskRecord_ProhibitionGroupDiscussion").ToString();
            }
        }
        /// <summary>
        /// 结束研究
        /// </summary>
        public string TaskRecord_EndStudy
        {
            get
            {
                // If no WPF Application object exists, lookup reaches only system and theme
                // resources. None of these keys would then be found, and reads throw.
                return this.TryFindResource("TaskRecord_EndStudy").ToString();
            }
        }
        /// <summary>
        /// 演示筛选
        /// </summary>
        public string TaskRecord_Screening
        {
            get
            {
                return this.TryFindResource("TaskRecord_Screening").ToString();
            }
        }
        /// <summary>
        /// 投票统计
        /// </summary>
        public string TaskRecord_Statistics
        {
            get
            {
                return this.TryFindResource("TaskRecord_Statistics").ToString();
            }
        }
        /// <summary>
        /// 禁止组间互评
        /// </summary>
        public string TaskRecord_ProhibitionEvaluation
        {
            get
            {
                return this.TryFindResource("TaskRecord_ProhibitionEvaluation").ToString();
            }
        }
        /// <summary>
        /// 开启讨论
        /// </summary>
        public string TaskRecord_OpenDiscussion
        {
            get
            {
                return this.TryFindResource("TaskRecord_OpenDiscussion").ToString();
            }
        }
        /// <summary>
        /// 附件或正文不能为空
        /// </summary>
        public string TaskRecord_AttachmentContentNotEmpty
        {
            get
            {
                // This key and TaskRecord_ContentNotEmpty on the next property are independent
                // lookups. Removing either entry breaks only its own property.
                return this.TryFindResource("TaskRecord_AttachmentContentNotEmpty").ToString();
            }
        }
        /// <summary>
        /// 发布内容不能为空
        /// </summary>
        public string TaskRecord_ContentNotEmpty
        {
            get
            {
                return this.TryFindResource("TaskRecord_ContentNotEmpty").ToString();
            }
        }
        /// <summary>
        /// 我
        /// </summary>
        public string TaskRecord_Me
        {
            get
            {
                return this.TryFindResource("TaskRecord_Me").ToString();
            }
        }
        /// <summary>
        /// 班级
        /// </summary>
        public string TaskRecord_TheClass
        {
            get
            {
                return this.TryFindResource("TaskRecord_TheClass").ToString();
            }
        }
        /// <summary>
        /// 确定结束
        /// </summary>
        public string TaskRecord_DetermineEnd
        {
            get
            {
                return this.TryFindResource("TaskRecord_DetermineEnd").ToString();
            }
        }
        /// <summary>
        /// 分组讨论已经结束
        /// </summary>
        public string TaskRecord_GroupDiscussionIsOver
        {
            get
            {
                return this.TryFindResource("TaskRecord_GroupDiscussionIsOver").ToString();
            }
        }
        /// <summary>
        /// 确定删除
        /// </summary>
        public string TaskRecord_DeterminedDelete
        {
            get
            {
                return this.TryFindResource("TaskRecord_DeterminedDelete").ToString();
            }
        }
        /// <summary>
        /// 删除意见成功
        /// </summary>
        public string TaskRecord_OpinionDeletionSuccess
        {
            get
            {
                return this.TryFindResource("TaskRecord_OpinionDeletionSuccess").ToString();
            }
        }
        /// <summary>
        /// 再研究
        /// </summary>
        public string TaskRecord_ResearchAgain
        {
            get
            {
                return this.TryFindResource("TaskRecord_ResearchAgain").ToString();
            }
        }
        /// <summary>
        /// 删除评论失败
        /// </summary>
        public string TaskRecord_DeleteReplyFailed
        {
            get
            {
                return this.TryFindResource("TaskRecord_DeleteReplyFailed").ToString();
            }
        }
        /// <summary>
        /// 太小
        /// </summary>
        public string TaskRecord_TooSmall
        {
            get
            {
                return this.TryFindResource("TaskRecord_TooSmall").ToString();
            }
        }
        /// <summary>
        /// 学生未回答
        /// </summary>
        public string TaskRecord_StudentNotAnswer
        {
            get
            {
                return this.TryFindResource("TaskRecord_StudentNotAnswer").ToString();
            }
        }
        /// <summary>
        /// 回答详情
        /// </summary>
        public string TaskRecord_AnswerDetails
        {
            get
            {
                return this.TryFindResource("TaskRecord_AnswerDetails").ToString();
            }
        }
        /// <summary>
        /// 回答统计
        /// </summary>
        public string TaskRecord_AnswerStatistics
        {
            get
            {
                return this.TryFindResource("TaskRecord_AnswerStatistics").ToString();
            }
        }
        /// <summary>
        /// 学生未回答
        /// </summary>
        public string TaskRecord_StudentNotAnswerx
        {
            get
            {
                // Uses the same key as TaskRecord_StudentNotAnswer, so the two properties always
                // return identical text. A dictionary entry named after this property would never
                // be read.
                return this.TryFindResource("TaskRecord_StudentNotAnswer").ToString();
            }
        }
        /// <summary>
        /// 回退成功
        /// </summary>
        public string TaskRecord_BackSuccessfully
        {
            get
            {
                return this.TryFindResource("TaskRecord_BackSuccessfully").ToString();
            }
        }
        /// <summary>
        /// 请输入回退内容
        /// </summary>
        public string TaskRecord_PleaseBackContent
        {
            get
            {
                return this.TryFindResource("TaskRecord_PleaseBackContent").ToString();
            }
        }
        /// <summary>
        /// 最少选择两个学生
        /// </summary>
        public string TaskRecord_OnlyTwoStudents
        {
            get
            {
                return this.TryFindResource("TaskRecord_OnlyTwoStudents").ToString();
            }
        }
        /// <summary>
        /// 暂无提交未批改
        /// </summary>
        public string TaskRecord_NoAnswerUncheckd
        {
            get
            {
                return this.TryFindResource("TaskRecord_NoAnswerUncheckd").ToString();
            }
        }
        /// <summary>
        /// 请选择学生进行对比
        /// </summary>
        public string TaskRecord_SelectStudentComparative
        {
            get
            {
                return this.TryFindResource("TaskRecord_SelectStudentComparative").ToString();
            }
        }
        /// <summary>
        /// 回退失败
        /// </summary>
        public string TaskRecord_BackFailed
        {
            get
            {
                return this.TryFindResource("TaskRecord_BackFailed").ToString();
            }
        }
        /// <summary>
        /// 结束演练
        /// </summary>
        public string TaskRecord_EndExercise
        {
            get
            {
                return this.TryFindResource("TaskRecord_EndExercise").ToString();
            }
        }
        /// <summary>
        /// 正在讲解
        /// </summary>
        public string TaskRecord_MakingExplanation
        {
            get
            {
                return this.TryFindResource("TaskRecord_MakingExplanation").ToString();
            }
        }
        /// <summary>
        /// 操作失败,请重新启动
        /// </summary>
        public string TaskRecord_OperationFailed
        {
            get
            {
                return this.TryFindResource("TaskRecord_OperationFailed").ToString();
            }
        }
        /// <summary>
        /// 网络不通，无法打开
        /// </summary>
        public string TaskRecord_NetworkUnavailable
        {
            get
            {
                return this.TryFindResource("TaskRecord_NetworkUnavailable").ToString();
            }
        }
        /// <summary>
        /// 游戏演练完成
        /// </summary>
        public string TaskRecord_GameExerciseFinish
        {
            get
            {
                return this.TryFindResource("TaskRecord_GameExerciseFinish").ToString();
            }
        }
        /// <summary>
        /// 您确定今天的游戏已经完成！
        /// </summary>
        public string TaskRecord_GameExerciseFinishOk
        {
            get
            {
                // What is returned is whatever the loaded dictionary holds under this key, so it
                // can differ from the wording in the summary above.
                return this.TryFindResource("TaskRecord_GameExerciseFinishOk").ToString();
            }
        }
        /// <summary>
        /// 试卷演练完成
        /// </summary>
        public string TaskRecord_PaperFinish
        {
            get
            {
                return this.TryFindResource("TaskRecord_PaperFinish").ToString();
            }
        }
        /// <summary>
        /// 您确定演练的试卷已经完成！
        /// </summary>
        public string TaskRecord_PaperFinishOk
        {
            get
            {
                return this.TryFindResource("TaskRecord_PaperFinishOk").ToString();
            }
        }
        /// <summary>
        /// 演练已结束，无法打开查看
        /// </summary>
        public string TaskRecord_ExerciseHasEnded
        {
            get
            {
                return this.TryFindResource("TaskRecord_ExerciseHasEnded").ToString();
            }
        }
        /// <summary>
        /// 分析报告
        /// </summary>
        public string TaskRecord_AnalysisReport
        {
            get
            {
                return this.TryFindResource("TaskRecord_AnalysisReport").ToString();
            }
        }
        /// <summary>
        /// 登录地址无法访问,请与本机管理员联系!
        /// </summary>
        public string TaskRecord_LoginAddress
        {
            get
            {
                return this.TryFindResource("TaskRecord_LoginAddress").ToString();
            }
        }
        /// <summary>
        /// 提示
        /// </summary>
        public string TaskRecord_Prompt
        {
            get
            {
                return this.TryFindResource("TaskRecord_Prompt").ToString();
            }
        }
        /// <summary>
        /// 该任务已删除，无法打开
        /// </summary>
        public string TaskRecord_TaskRecordDeleted
        {
            get
            {
                return this.TryFindResource("TaskRecord_TaskRecordDeleted").ToString();
            }
        }
        /// <summary>
        /// 参与
        /// </summary>
        public string TaskRecord_JoinNum
        {
            get
            {
                return this.TryFindResource("TaskRecord_JoinNum").ToString();
            }
        }
        /// <summary>
        /// 已提交
        /// </summary>
        public string TaskRecord_Submitted
        {
            get
            {
                // The key read here is TaskRecord_Summitted, which differs from the property name.
                // The dictionary entry must carry this exact spelling, or the read throws.
                return this.TryFindResource("TaskRecord_Summitted").ToString();
            }
        }
        /// <summary>
        /// 未提交
        /// </summary>
        public string TaskRecord_NotSubmitted
        {
            get
            {
                // Same situation as TaskRecord_Submitted: the key read is TaskRecord_NotSummitted,
                // not the property name, so the entry must use this spelling.
                return this.TryFindResource("TaskRecord_NotSummitted").ToString();
            }
        }
        /// <summary>
        /// 人
        /// </summary>
        public string TaskRecord_Person
        {
            get
            {
                return this.TryFindResource("TaskRecord_Person").ToString();
            }
        }
        /// <summary>
        /// 已批改
        /// </summary>
        public string TaskRecord_Commented
        {
            get
            {
                return this.TryFindResource("TaskRecord_Commented").ToString();
            }
        }
        /// <summary>
        /// 满分
        /// </summary>
        public string TaskRecord_FullScore
        {
            get
            {
                return this.TryFindResource("TaskRecord_FullScore").ToString();
            }
        }
        /// <summary>
        /// 平均
        /// </summary>
        public string TaskRecord_Average2
        {
            get
            {
                // The key includes the trailing 2 exactly as written. No key TaskRecord_Average is
                // read anywhere in this class.
                return this.TryFindResource("TaskRecord_Average2").ToString();
            }
        }
        /// <summary>
        /// Frontlead
        /// </summary>
        public string TaskRecord_Frontlead
        {
            get
            {
                return this.TryFindResource("TaskRecord_Frontlead").ToString();
            }
        }
        #endregion
        #region 基本属性
        /// <summary>
        /// WPF bindings to these properties subscribe here. None of the getters in this class raise
        /// it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passes the given args through unchanged. An args object whose PropertyName is null or
        /// empty tells WPF that all properties changed, so bound targets re-read every getter and
        /// repeat each lookup.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Skips raising when there are no subscribers. Invoking a null delegate would
            // otherwise throw NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion
    }
}
