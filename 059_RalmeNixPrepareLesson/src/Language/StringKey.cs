/*
 * Exposes the prepare-lesson UI messages as read-only string properties for code or bindings. Each
 * getter looks up its same-named key with FrameworkElement.TryFindResource on every read. Nothing
 * is cached, so the text follows whichever resource dictionaries are reachable at the moment of
 * the read. OnPropertyChanged lets a caller raise PropertyChanged so that bound targets query the
 * strings again.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.PrepareLesson.Language
{
    ///<summary>
    ///语言包定义
    ///</summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {

        //备课任务名不能为空！
        public string PrepareLesson_TaskNameEmpty
        {
            get
            {
                // TryFindResource gives null when no resource matches, and ToString is then called
                // on that result. The key must therefore be present in the loaded resources before
                // any property here is read.
                return TryFindResource("PrepareLesson_TaskNameEmpty").ToString();
            }
        }

        //删除附件
        public string PrepareLesson_RemoveAttachment
        {
            get
            {
                return TryFindResource("PrepareLesson_RemoveAttachment").ToString();
            }
        }

        //更新预览失败
        public string PrepareLesson_UpdatePreviewFailed
        {
            get
            {
                return TryFindResource("PrepareLesson_UpdatePreviewFailed").ToString();
            }
        }

        //任务数量已达到上限!
        public string PrepareLesson_MaxTaskNumErr
        {
            get
            {
                return TryFindResource("PrepareLesson_MaxTaskNumErr").ToString();
            }
        }

        //您已编辑预览信息，是否需要保存编辑内容？
        public string PrepareLesson_IsSavePreTip
        {
            get
            {
                return TryFindResource("PrepareLesson_IsSavePreTip").ToString();
            }
        }

        //预览信息保存成功！
        public string PrepareLesson_UpdateSucuss
        {
            // The lookup key is a separate string literal, not derived from the property name.
            // Renaming either one does not rename the other, so both must change together.
            get
            {
                return TryFindResource("PrepareLesson_UpdateSucuss").ToString();
            }
        }

        //发布备课
        public string PrepareLesson_ReleasePre
        {
            get
            {
                return TryFindResource("PrepareLesson_ReleasePre").ToString();
            }
        }

        //备课主题没有输入！
        public string PrepareLesson_TitleIsNullTip
        {
            get
            {
                return TryFindResource("PrepareLesson_TitleIsNullTip").ToString();
            }
        }

        //备课任务没有输入！
        public string PrepareLesson_TaskTitleIsNullTip
        {
            get
            {
                return TryFindResource("PrepareLesson_TaskTitleIsNullTip").ToString();
            }
        }


        //备课任务数量不能少于
        public string PrepareLesson_MinTaskErr
        {
            // Only the message text is returned; no minimum count is held or checked here.
            get
            {
                return TryFindResource("PrepareLesson_MinTaskErr").ToString();
            }
        }

        //发布成功
        public string PrepareLesson_ReleaseOk
        {
            get
            {
                return TryFindResource("PrepareLesson_ReleaseOk").ToString();
            }
        }

        //发布时间
        public string PrepareLesson_ReleaseTime
        {
            get
            {
                return TryFindResource("PrepareLesson_ReleaseTime").ToString();
            }
        }

        //截止时间
        public string PrepareLesson_FinishingTime
        {
            get
            {
                return TryFindResource("PrepareLesson_FinishingTime").ToString();
            }
        }

        //您还没有班级！
        public string PrepareLesson_YouhaveNoClass
        {
            // This key and the next one differ in case as well as wording. Resource dictionary
            // keys match case-sensitively, so each spelling must exist exactly as written.
            get
            {
                return TryFindResource("PrepareLesson_YouhaveNoClass").ToString();
            }
        }
        //您还没有选择班级！
        public string PrepareLesson_YouHaveNotSelAnyClass
        {
            get
            {
                return TryFindResource("PrepareLesson_YouHaveNotSelAnyClass").ToString();
            }
        }


        //发布的时间不能在截止时间之后
        public string PrepareLesson_PublishTimeBehindFinishinTime
        {
            // This property and the next two are separate keys for the publish and finish time
            // checks. Each one returns only its message and compares no times.
            get
            {
                return TryFindResource("PrepareLesson_PublishTimeBehindFinishinTime").ToString();
            }
        }
        //发布时间不能在当前时间之前
        public string PrepareLesson_PublishTimeAheadOfFinishTime
        {
            get
            {
                return TryFindResource("PrepareLesson_PublishTimeAheadOfFinishTime").ToString();
            }
        }

        //截止时间不能在当前时间之前
        public string PrepareLesson_FinishiTimeAheadOfCurrTime
        {
            get
            {
                return TryFindResource("PrepareLesson_FinishiTimeAheadOfCurrTime").ToString();
            }
        }

        //只允许添加一个资源
        public string PrepareLesson_OnlyOneResource
        {
            get
            {
                return TryFindResource("PrepareLesson_OnlyOneResource").ToString();
            }
        }

        //插入资源失败
        public string PrepareLesson_InsertResFailed
        {
            get
            {
                return TryFindResource("PrepareLesson_InsertResFailed").ToString();
            }
        }

        //无法插入这样的资源
        public string PrepareLesson_CanNotInsertSuchRes
        {
            get
            {
                return TryFindResource("PrepareLesson_CanNotInsertSuchRes").ToString();
            }
        }

        //单个任务中最多容纳20份资源
        public string PrepareLesson_ResInsertInSingleTaskCounts
        {
            // The getter returns fixed text and enforces no resource count, so changing a limit
            // does not change this message.
            get
            {
                return TryFindResource("PrepareLesson_ResInsertInSingleTaskCounts").ToString();
            }
        }


        //考试任务只能插入一份试卷资源!
        public string PrepareLesson_OnleyOneExamPaperInsertInExamPaperTask
        {
            // Key names keep their spelling, such as "Onley" here, because the lookup matches the
            // exact string.
            get
            {
                return TryFindResource("PrepareLesson_OnleyOneExamPaperInsertInExamPaperTask").ToString();
            }
        }


        //不能插入相同的资源
        public string PrepareLesson_CanNotInsertSameRes
        {
            get
            {
                return TryFindResource("PrepareLesson_CanNotInsertSameRes").ToString();
            }
        }

        //未知错误，插入资源失败
        public string PrepareLesson_ResourceInsertUnknownErr
        {
            get
            {
                return TryFindResource("PrepareLesson_ResourceInsertUnknownErr").ToString();
            }
        }

        /// <summary>
        /// 属性改变事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性改变事件
        /// </summary>
        /// <param name="e">属性改变事件参数</param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // PropertyChanged is raised with this instance as sender only when a handler is
            // attached. The caller chooses the property name in e, and an empty name tells WPF
            // bindings that every property changed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
