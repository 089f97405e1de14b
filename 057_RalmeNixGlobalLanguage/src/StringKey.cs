/*
 * Exposes display text as read-only string properties, and each one looks up a fixed resource key
 * through the WPF resource system every time it is read. The lookup starts from this
 * FrameworkElement. An instance placed in an element tree therefore sees its ancestors'
 * dictionaries, and one outside any tree falls through to application-level and system resources.
 * Nothing is cached, so replacing the loaded language dictionary changes what the next read
 * returns. Bound UI only re-reads when a caller raises PropertyChanged through OnPropertyChanged.
 * On a missing key, the TryFindResource getters fail with NullReferenceException and the five
 * FindResource getters throw ResourceReferenceKeyNotFoundException.
 */
using System.Windows;
using System.ComponentModel;

namespace RalmeNix.GlobalLanguage
{
    /// <summary>
    /// The FrameworkElement base supplies TryFindResource and FindResource, and as a
    /// DispatcherObject the instance belongs to the thread that created it. INotifyPropertyChanged
    /// is what lets bindings to these properties be told to read them again.
    /// </summary>
    public class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region 字符串Key

        /// <summary>
        /// 暂无已作答的学生
        /// </summary>
        public string GlobalLanguage_NoAnsweredStudents
        {
            // TryFindResource searches this element's own Resources, then its ancestors in the
            // tree, then the application's and the system's resources, and returns null when
            // nothing matches. The ToString call on that null then throws NullReferenceException,
            // so every key read this way must exist in whichever dictionary is currently loaded.
            get { return TryFindResource("GlobalLanguage_NoAnsweredStudents").ToString(); }
        }

        /// <summary>
        /// 确定要结束吗？
        /// </summary>
        public string GlobalLanguage_ConfirmEnd
        {
            // When the resource is a string, ToString returns that same string, so the caller gets
            // the dictionary text unchanged. If some other object is stored under this key, the
            // read does not fail; it returns that object's ToString rendering instead.
            get { return TryFindResource("GlobalLanguage_ConfirmEnd").ToString(); }
        }

        /// <summary>
        /// 资源任务已结束
        /// </summary>
        public string GlobalLanguage_ResourceIsEnd
        {
            // Each read repeats the full resource search. A caller that stores the result in a
            // local keeps the text of the language active at that moment, even if the dictionary
            // is swapped afterwards.
            get { return TryFindResource("GlobalLanguage_ResourceIsEnd").ToString(); }
        }

        /// <summary>
        /// 设置任务失败，请稍后重试
        /// </summary>
        public string Resource_SetTaskException
        {
            // This key uses the Resource_ prefix rather than GlobalLanguage_. String keys are
            // compared exactly, including case, so the dictionary must define it under precisely
            // this spelling.
            get { return TryFindResource("Resource_SetTaskException").ToString(); }
        }

        /// <summary>
        /// 未作答学生
        /// </summary>
        public string GlobalLanguage_OutAnswerStudents
        {
            // This key is looked up on its own, separately from GlobalLanguage_NoAnsweredStudents.
            // Editing the dictionary entry for one leaves the other's text unchanged.
            get { return TryFindResource("GlobalLanguage_OutAnswerStudents").ToString(); }
        }

        /// <summary>
        /// 该学生尚未作答
        /// </summary>
        public string Resource_StudentNotAnswered
        {
            // This is the second Resource_-prefixed key. A dictionary that only carries
            // GlobalLanguage_ entries makes this read throw while its neighbours still work.
            get { return TryFindResource("Resource_StudentNotAnswered").ToString(); }
        }

        /// <summary>
        /// 结束时间：
        /// </summary>
        public string GlobalLanguage_EndTime
        {
            // Only the label text is returned. No time value is formatted or appended here, so a
            // caller that shows a time after it supplies both the value and its format.
            get { return TryFindResource("GlobalLanguage_EndTime").ToString(); }
        }

        /// <summary>
        /// 确定要删除该试题吗？
        /// </summary>
        public string GlobalLanguage_ConfirmDeleteQuestion
        {
            // Returns the prompt wording only. Showing a confirmation and acting on the user's
            // answer happen outside this getter.
            get { return TryFindResource("GlobalLanguage_ConfirmDeleteQuestion").ToString(); }
        }

        /// <summary>
        /// 连线题
        /// </summary>
        public string GlobalLanguage_ConnectionProblem
        {
            // The key is the literal string passed to TryFindResource, not the property name.
            // Renaming the property alone keeps lookups working, but changing the literal needs a
            // matching entry in every language dictionary.
            get { return TryFindResource("GlobalLanguage_ConnectionProblem").ToString(); }
        }

        /// <summary>
        /// 有试题正在编辑，请先保存
        /// </summary>
        public string GlobalLanguage_EditQuestionNeedSave
        {
            get { return TryFindResource("GlobalLanguage_EditQuestionNeedSave").ToString(); }
        }

        /// <summary>
        /// 多选题
        /// </summary>
        public string GlobalLanguage_MultiOption
        {
            // The single-choice label further down reads its own key, GlobalLanguage_SingleOption.
            // Neither label is derived from the other.
            get { return TryFindResource("GlobalLanguage_MultiOption").ToString(); }
        }

        /// <summary>
        /// 空
        /// </summary>
        public string GlobalLanguage_Null
        {
            // Despite its name, this getter never returns null. It returns the text stored under
            // the key, or it throws when the key is absent.
            get { return TryFindResource("GlobalLanguage_Null").ToString(); }
        }

        /// <summary>
        /// 题位置不能为0
        /// </summary>
        public string GlobalLanguage_QuestionOrderCant0
        {
            // The four question-position messages are four separate lookups. A dictionary that
            // defines only some of them breaks only the getters whose key is missing, and only
            // when those getters are read.
            get { return TryFindResource("GlobalLanguage_QuestionOrderCant0").ToString(); }
        }

        /// <summary>
        /// 题位置不能为空
        /// </summary>
        public string GlobalLanguage_QuestionOrderContNull
        {
            get { return TryFindResource("GlobalLanguage_QuestionOrderContNull").ToString(); }
        }

        /// <summary>
        /// 题位置不能大于题目总数
        /// </summary>
        public string GlobalLanguage_QuestionOrderError
        {
            // The getter takes no question count and compares nothing. Any bound mentioned in the
            // message exists only in the dictionary text.
            get { return TryFindResource("GlobalLanguage_QuestionOrderError").ToString(); }
        }

        /// <summary>
        /// 题位置只能是大于等于1的整数
        /// </summary>
        public string GlobalLanguage_QuestionOrderMustPositiveIntegers
        {
            get { return TryFindResource("GlobalLanguage_QuestionOrderMustPositiveIntegers").ToString(); }
        }

        /// <summary>
        /// 请先设置试题的知识点
        /// </summary>
        public string GlobalLanguage_SetQuestionKnowledge
        {
            get { return TryFindResource("GlobalLanguage_SetQuestionKnowledge").ToString(); }
        }

        /// <summary>
        /// 单选题
        /// </summary>
        public string GlobalLanguage_SingleOption
        {
            get { return TryFindResource("GlobalLanguage_SingleOption").ToString(); }
        }

        /// <summary>
        /// 第一题不能上移
        /// </summary>
        public string GlobalLanguage_TheFirstQuestionCannotMoveUp
        {
            // The move-up and move-down messages are independent entries, and no text is shared or
            // derived between the pair.
            get { return TryFindResource("GlobalLanguage_TheFirstQuestionCannotMoveUp").ToString(); }
        }

        /// <summary>
        /// 最后一题不能下移
        /// </summary>
        public string GlobalLanguage_TheLastQuestionCannotMoveDown
        {
            get { return TryFindResource("GlobalLanguage_TheLastQuestionCannotMoveDown").ToString(); }
        }


        public string GlobalLanguage_FileOccupied
        {
            get
            {
                // Unlike most getters here, this one uses FindResource, which throws
                // ResourceReferenceKeyNotFoundException (with the missing key in its Key property)
                // when no dictionary holds the key. It does not return null and then fail inside
                // ToString.
                return FindResource("GlobalLanguage_FileOccupied").ToString();
            }
        }

        public string GlobalLanguage_StopHttpConnect
        {
            get
            {
                return TryFindResource("GlobalLanguage_StopHttpConnect").ToString();
            }
        }

        public string GlobalLanguage_DownloadFileException
        {
            get
            {
                // This one goes back to TryFindResource. Unlike the FileOccupied getter above, a
                // missing key here surfaces as NullReferenceException.
                return TryFindResource("GlobalLanguage_DownloadFileException").ToString();
            }
        }

        public string GlobalLanguage_LocalDirFileNotExist
        {
            get
            {
                // This is another FindResource getter. Code that catches failures around this read
                // must expect ResourceReferenceKeyNotFoundException rather than
                // NullReferenceException.
                return FindResource("GlobalLanguage_LocalDirFileNotExist").ToString();
            }
        }

        /// <summary>
        /// 打开
        /// </summary>
        public string GlobalLanguage_Open
        {
            get
            {
                // GlobalLanguage_Open and GlobalLanguage_OpenFile are different keys, so they can
                // carry different wording in each language.
                return TryFindResource("GlobalLanguage_Open").ToString();
            }
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public string GlobalLanguage_LogOut
        {
            get
            {
                // The log-out and quit captions come from two separate entries, and neither is
                // built from the other.
                return TryFindResource("GlobalLanguage_LogOut").ToString();
            }
        }

        /// <summary>
        /// 退出
        /// </summary>
        public string GlobalLanguage_Quit
        {
            get
            {
                return TryFindResource("GlobalLanguage_Quit").ToString();
            }
        }

        /// <summary>
        /// 在线
        /// </summary>
        public string GlobalLanguage_Online
        {
            get
            {
                return TryFindResource("GlobalLanguage_Online").ToString();
            }
        }

        /// <summary>
        /// 通知
        /// </summary>
        public string GlobalLanguage_Notices
        {
            get
            {
                return TryFindResource("GlobalLanguage_Notices").ToString();
            }
        }

        /// <summary>
        /// 课程计划
        /// </summary>
        public string GlobalLanguage_MyTechPlan
        {
            get
            {
                return TryFindResource("GlobalLanguage_MyTechPlan").ToString();
            }
        }

        /// <summary>
        /// 智慧校园系统
        /// </summary>
        public string GlobalLanguage_SystemTitle
        {
            get
            {
                // The title and its extended form are read from two keys. Changing one does not
                // alter the other.
                return TryFindResource("GlobalLanguage_SystemTitle").ToString();
            }
        }

        /// <summary>
        /// 建设系统课件教学管理平台
        /// </summary>
        public string GlobalLanguage_SystemTitleEx
        {
            get
            {
                return TryFindResource("GlobalLanguage_SystemTitleEx").ToString();
            }
        }

        /// <summary>
        /// 智慧校园
        /// </summary>
        public string GlobalLanguage_AiSchoolCenter
        {
            get
            {
                return TryFindResource("GlobalLanguage_AiSchoolCenter").ToString();
            }
        }

        /// <summary>
        /// 智慧课堂
        /// </summary>
        public string GlobalLanguage_AiClassCenter
        {
            get
            {
                return TryFindResource("GlobalLanguage_AiClassCenter").ToString();
            }
        }

        /// <summary>
        /// 系统提示
        /// </summary>
        public string GlobalLanguage_SystemPrompted
        {
            get
            {
                // GlobalLanguage_SystemPrompted, GlobalLanguage_Prompt and
                // GlobalLanguage_PromptMess are three distinct keys. The dictionary must define
                // each of them even if their texts coincide.
                return TryFindResource("GlobalLanguage_SystemPrompted").ToString();
            }
        }

        public string GlobalLanguage_Copyright
        {
            get
            {
                return TryFindResource("GlobalLanguage_Copyright").ToString();
            }
        }

        /// <summary>
        /// 请安装Adobe的Flash Player后刷新本页
        /// </summary>
        public string GlobalLanguage_installflash
        {
            get
            {
                return TryFindResource("GlobalLanguage_installflash").ToString();
            }
        }

        /// <summary>
        /// 打不开该网页
        /// </summary>
        public string GlobalLanguage_RalmeNix_9100
        {
            get
            {
                // The digits belong to the key literal and are matched as plain text. Nothing here
                // parses them as a number.
                return TryFindResource("GlobalLanguage_RalmeNix_9100").ToString();
            }
        }

        /// <summary>
        /// 有{0}个浏览器插件阻碍此网页上的ActiveX控件的运行并显示
        /// </summary>
        public string GlobalLanguage_RalmeNix_9101
        {
            get
            {
                // The getter returns the text as a template with its {0} placeholder left in
                // place. A caller fills it with string.Format; for example, string.Format(text, 2)
                // puts 2 where {0} stands.
                return TryFindResource("GlobalLanguage_RalmeNix_9101").ToString();
            }
        }

        /// <summary>
        /// 请勿执行ie命令
        /// </summary>
        public string GlobalLanguage_RalmeNix_6910
        {
            get
            {
                // The four numbered keys in this block are unrelated lookups. Nothing orders them,
                // compares them or computes anything from their digits.
                return TryFindResource("GlobalLanguage_RalmeNix_6910").ToString();
            }
        }

        /// <summary>
        /// 注册服务和控件失败
        /// </summary>
        public string GlobalLanguage_RalmeNix_9901
        {
            get
            {
                return TryFindResource("GlobalLanguage_RalmeNix_9901").ToString();
            }
        }

        /// <summary>
        /// 注册{0}失败
        /// </summary>
        public string GlobalLanguage_registerMyActiveX
        {
            get
            {
                // The text is a template with a {0} slot left for the caller. Formatting it
                // without an argument, as string.Format(text), throws FormatException because {0}
                // has nothing to refer to.
                return TryFindResource("GlobalLanguage_registerMyActiveX").ToString();
            }
        }

        /// <summary>
        /// 注册dso30失败
        /// </summary>
        public string GlobalLanguage_registerDso
        {
            get
            {
                return TryFindResource("GlobalLanguage_registerDso").ToString();
            }
        }

        /// <summary>
        /// 注册flash.ocx失败
        /// </summary>
        public string GlobalLanguage_flashOcx
        {
            get
            {
                return TryFindResource("GlobalLanguage_flashOcx").ToString();
            }
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        public string GlobalLanguage_LoadProgramConfig
        {
            get
            {
                return TryFindResource("GlobalLanguage_LoadProgramConfig").ToString();
            }
        }

        /// <summary>
        /// 加载完成
        /// </summary>
        public string GlobalLanguage_LoadingComplete
        {
            get
            {
                return TryFindResource("GlobalLanguage_LoadingComplete").ToString();
            }
        }

        /// <summary>
        /// 设置
        /// </summary>
        public string GlobalLanguage_Setting
        {
            get
            {
                // GlobalLanguage_Setting and GlobalLanguage_SettingDes are separate keys, so the
                // two settings captions can differ per language.
                return TryFindResource("GlobalLanguage_Setting").ToString();
            }
        }

        /// <summary>
        /// 错误
        /// </summary>
        public string GlobalLanguage_Error
        {
            get
            {
                // GlobalLanguage_Error, GlobalLanguage_Wrong and GlobalLanguage_Abnormal are three
                // independent entries. Which one a screen shows depends only on which property it
                // reads.
                return TryFindResource("GlobalLanguage_Error").ToString();
            }
        }

        /// <summary>
        /// 次
        /// </summary>
        public string GlobalLanguage_Times
        {
            get
            {
                // The getter returns the unit word with no count. A caller that shows 3 followed
                // by this text joins the two itself, so the word order comes from the caller's
                // code, not from the dictionary.
                return TryFindResource("GlobalLanguage_Times").ToString();
            }
        }

        /// <summary>
        /// 参考
        /// </summary>
        public string GlobalLanguage_Ref
        {
            get
            {
                return TryFindResource("GlobalLanguage_Ref").ToString();
            }
        }

        /// <summary>
        /// 保存失败
        /// </summary>
        public string GlobalLanguage_SaveFailed
        {
            get
            {
                // This key is separate from TeachTaskPlayer_SaveFail. The two save-failure texts
                // are maintained as two dictionary entries.
                return TryFindResource("GlobalLanguage_SaveFailed").ToString();
            }
        }

        /// <summary>
        /// 创建成功
        /// </summary>
        public string GlobalLanguage_CreateSuccess
        {
            get
            {
                return TryFindResource("GlobalLanguage_CreateSuccess").ToString();
            }
        }

        /// <summary>
        /// 创建失败
        /// </summary>
        public string GlobalLanguage_CreateFailed
        {
            get
            {
                return TryFindResource("GlobalLanguage_CreateFailed").ToString();
            }
        }

        /// <summary>
        /// 找不到配置文件
        /// </summary>
        public string GlobalLanguage_CanNotFindConfigurationFile
        {
            get
            {
                return TryFindResource("GlobalLanguage_CanNotFindConfigurationFile").ToString();
            }
        }

        /// <summary>
        /// 教学预览
        /// </summary>
        public string GlobalLanguage_PreviewTeaching
        {
            get
            {
                return TryFindResource("GlobalLanguage_PreviewTeaching").ToString();
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public string GlobalLanguage_Search
        {
            get
            {
                return TryFindResource("GlobalLanguage_Search").ToString();
            }
        }

        /// <summary>
        /// 辅助教学
        /// </summary>
        public string GlobalLanguage_Teaching
        {
            get
            {
                return TryFindResource("GlobalLanguage_Teaching").ToString();
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string GlobalLanguage_PromptMess
        {
            get
            {
                return TryFindResource("GlobalLanguage_PromptMess").ToString();
            }
        }

        /// <summary>
        /// 填(空)
        /// </summary>
        public string GlobalLanguage_Input
        {
            get
            {
                return TryFindResource("GlobalLanguage_Input").ToString();
            }
        }

        /// <summary>
        /// 投(票)
        /// </summary>
        public string GlobalLanguage_Vote
        {
            get
            {
                return TryFindResource("GlobalLanguage_Vote").ToString();
            }
        }

        /// <summary>
        /// 参与人数
        /// </summary>
        public string GlobalLanguage_JoinPeple
        {
            get
            {
                // The key keeps exactly this spelling. A dictionary entry spelled any other way
                // would not match, and the read would throw.
                return TryFindResource("GlobalLanguage_JoinPeple").ToString();
            }
        }

        /// <summary>
        /// 总计得分
        /// </summary>
        public string GlobalLanguage_TotalPoints
        {
            get
            {
                return TryFindResource("GlobalLanguage_TotalPoints").ToString();
            }
        }

        /// <summary>
        /// 主题
        /// </summary>
        public string GlobalLanguage_Topic
        {
            get
            {
                return TryFindResource("GlobalLanguage_Topic").ToString();
            }
        }

        /// <summary>
        /// 项目
        /// </summary>
        public string GlobalLanguage_Item
        {
            get
            {
                return TryFindResource("GlobalLanguage_Item").ToString();
            }
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        public string GlobalLanguage_OpenFile
        {
            get
            {
                return TryFindResource("GlobalLanguage_OpenFile").ToString();
            }
        }

        /// <summary>
        /// 插入图片
        /// </summary>
        public string GlobalLanguage_InsertImage
        {
            get
            {
                return TryFindResource("GlobalLanguage_InsertImage").ToString();
            }
        }

        /// <summary>
        /// 插入影片
        /// </summary>
        public string GlobalLanguage_InsertVideo
        {
            get
            {
                return TryFindResource("GlobalLanguage_InsertVideo").ToString();
            }
        }

        /// <summary>
        /// 插入声音
        /// </summary>
        public string GlobalLanguage_InsertAudio
        {
            get
            {
                return TryFindResource("GlobalLanguage_InsertAudio").ToString();
            }
        }

        /// <summary>
        /// 代理设置
        /// </summary>
        public string GlobalLanguage_ProxySetting
        {
            get
            {
                // Each proxy label is its own key. The getter reads no proxy setting and returns
                // the same text whichever proxy mode is active.
                return TryFindResource("GlobalLanguage_ProxySetting").ToString();
            }
        }

        /// <summary>
        /// 不使用代理
        /// </summary>
        public string GlobalLanguage_ProxyNone
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyNone").ToString();
            }
        }

        /// <summary>
        /// HTTP代理
        /// </summary>
        public string GlobalLanguage_ProxyHTTP
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyHTTP").ToString();
            }
        }

        /// <summary>
        /// IE代理
        /// </summary>
        public string GlobalLanguage_ProxyExplorer
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyExplorer").ToString();
            }
        }

        /// <summary>
        /// 代理地址：
        /// </summary>
        public string GlobalLanguage_ProxyAddress
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyAddress").ToString();
            }
        }

        /// <summary>
        /// 代理端口：
        /// </summary>
        public string GlobalLanguage_ProxyPort
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyPort").ToString();
            }
        }

        /// <summary>
        /// 用户名：
        /// </summary>
        public string GlobalLanguage_ProxyUserName
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyUserName").ToString();
            }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string GlobalLanguage_ProxyPassword
        {
            get
            {
                // This entry is separate from GlobalLanguage_LoginPwdType, which is read from its
                // own key. Editing the login-screen text does not change the proxy dialog's text.
                return TryFindResource("GlobalLanguage_ProxyPassword").ToString();
            }
        }

        /// <summary>
        /// 域名
        /// </summary>
        public string GlobalLanguage_ProxyDomain
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProxyDomain").ToString();
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public string GlobalLanguage_Type
        {
            get
            {
                // GlobalLanguage_Type and GlobalLanguage_Type1 differ only by the trailing digit,
                // and each needs its own dictionary entry.
                return TryFindResource("GlobalLanguage_Type").ToString();
            }
        }

        /// <summary>
        /// 确定要删除吗?
        /// </summary>
        public string GlobalLanguage_MakeSureDelete
        {
            get
            {
                // GlobalLanguage_MakeSureDelete, GlobalLanguage_IsSureDelete and
                // GlobalLanguage_ConfirmDeleteQuestion are separate entries. A deletion prompt
                // changes only where its own key is edited.
                return TryFindResource("GlobalLanguage_MakeSureDelete").ToString();
            }
        }

        /// <summary>
        /// 异常
        /// </summary>
        public string GlobalLanguage_Abnormal
        {
            get
            {
                return TryFindResource("GlobalLanguage_Abnormal").ToString();
            }
        }

        /// <summary>
        /// 推送成功！
        /// </summary>
        public string GlobalLanguage_PushingSucc
        {
            get
            {
                return TryFindResource("GlobalLanguage_PushingSucc").ToString();
            }
        }

        /// <summary>
        /// 推送失败！
        /// </summary>
        public string GlobalLanguage_PushingFailed
        {
            get
            {
                return TryFindResource("GlobalLanguage_PushingFailed").ToString();
            }
        }

        /// <summary>
        /// 保存成功
        /// </summary>
        public string GlobalLanguage_SaveSuccess
        {
            get
            {
                // The plain save-success text and GlobalLanguage_SuccessSaveAs are different keys,
                // so the two results can be worded apart.
                return TryFindResource("GlobalLanguage_SaveSuccess").ToString();
            }
        }

        /// <summary>
        /// 音频打开错误
        /// </summary>
        public string GlobalLanguage_AudioDeviceErr
        {
            get
            {
                return TryFindResource("GlobalLanguage_AudioDeviceErr").ToString();
            }
        }

        /// <summary>
        /// 文件错误
        /// </summary>
        public string GlobalLanguage_FileErr
        {
            get
            {
                return TryFindResource("GlobalLanguage_FileErr").ToString();
            }
        }

        /// <summary>
        /// 连接超时
        /// </summary>
        public string GlobalLanguage_NetError
        {
            get
            {
                return TryFindResource("GlobalLanguage_NetError").ToString();
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public string GlobalLanguage_Stopped
        {
            get
            {
                return TryFindResource("GlobalLanguage_Stopped").ToString();
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public string GlobalLanguage_Playing
        {
            get
            {
                // GlobalLanguage_Playing and GlobalLanguage_Play are separate lookups. Matching
                // wording in one dictionary does not make them the same entry.
                return TryFindResource("GlobalLanguage_Playing").ToString();
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public string GlobalLanguage_Pause
        {
            get
            {
                return TryFindResource("GlobalLanguage_Pause").ToString();
            }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public string GlobalLanguage_Play
        {
            get
            {
                return TryFindResource("GlobalLanguage_Play").ToString();
            }
        }

        /// <summary>
        /// 上传文件失败
        /// </summary>
        public string GlobalLanguage_UploadingFileFailed
        {
            get
            {
                // Upload failure text is spread over several keys (this one,
                // GlobalLanguage_UploadFaile and GlobalLanguage_AudioUploadFailed). Each is read
                // on its own.
                return TryFindResource("GlobalLanguage_UploadingFileFailed").ToString();
            }
        }

        /// <summary>
        /// 该图片已上传过，请重新选择！
        /// </summary>
        public string GlobalLanguage_PictureTryAgain
        {
            get
            {
                return TryFindResource("GlobalLanguage_PictureTryAgain").ToString();
            }
        }

        /// <summary>
        /// 生成缩略图失败
        /// </summary>
        public string GlobalLanguage_ThumbnailsFailed
        {
            get
            {
                return TryFindResource("GlobalLanguage_ThumbnailsFailed").ToString();
            }
        }

        /// <summary>
        /// 文件资源加载失败，详细信息请查看日志！
        /// </summary>
        public string GlobalLanguage_UpResFailed
        {
            get
            {
                // FindResource is used here, so an absent key throws
                // ResourceReferenceKeyNotFoundException at the moment of the read.
                return FindResource("GlobalLanguage_UpResFailed").ToString();
            }
        }

        /// <summary>
        /// 文件导入成功
        /// </summary>
        public string GlobalLanguage_FileImportSucceed
        {
            get
            {
                // This success message uses FindResource, while GlobalLanguage_ImportFailed
                // further down uses TryFindResource. A missing key therefore fails with a
                // different exception type for each of the pair.
                return FindResource("GlobalLanguage_FileImportSucceed").ToString();
            }
        }
        #endregion

        #region 提示
        /// <summary>
        /// 题目分享
        /// </summary>
        public string GlobalLanguage_QuestionShare
        {
            get
            {
                return TryFindResource("GlobalLanguage_QuestionShare").ToString();
            }
        }

        /// <summary>
        /// {0}号小题未输入题干
        /// </summary>
        public string GlobalLanguage_SubQuestionNull
        {
            get
            {
                // The text is a template with a {0} slot. string.Format(text, 3) yields the
                // message with 3 in that position, and the getter itself substitutes nothing.
                return TryFindResource("GlobalLanguage_SubQuestionNull").ToString();
            }
        }

        /// <summary>
        /// 第
        /// </summary>
        public string GlobalLanguage_Di
        {
            get
            {
                // The word is returned alone. Callers that build an ordinal phrase around a number
                // assemble the pieces in their own code.
                return TryFindResource("GlobalLanguage_Di").ToString();
            }
        }

        /// <summary>
        /// 小题
        /// </summary>
        public string GlobalLanguage_SubQestion
        {
            get
            {
                // The key is matched with exactly this spelling, so the dictionary entry must use
                // the same letters.
                return TryFindResource("GlobalLanguage_SubQestion").ToString();
            }
        }

        /// <summary>
        /// 是否添加该题目
        /// </summary>
        public string GlobalLanguage_Note3
        {
            get
            {
                // The number is part of the literal key. GlobalLanguage_Note3 through
                // GlobalLanguage_Note9 are seven separate entries with no link between them.
                return TryFindResource("GlobalLanguage_Note3").ToString();
            }
        }

        /// <summary>
        /// 题干长度不能大于4000；
        /// </summary>
        public string GlobalLanguage_LengthOverRange
        {
            get
            {
                // Nothing here measures any length. The limit appears only in the dictionary text,
                // so a different limit means editing that text in every language.
                return TryFindResource("GlobalLanguage_LengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 《{0}》长度不能大于4000；
        /// </summary>
        public string GlobalLanguage_UnitLengthOverRange
        {
            get
            {
                // This is the {0}-template variant of the length message. A caller passes the unit
                // name, for example string.Format(text, "A"), to get the message naming A.
                return TryFindResource("GlobalLanguage_UnitLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 解析长度不能大于4000
        /// </summary>
        public string GlobalLanguage_AnalyseLengthOverRange
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnalyseLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 《{0}》解析长度不能大于4000
        /// </summary>
        public string GlobalLanguage_AnalyseUnitLengthOverRange
        {
            get
            {
                // The text keeps its {0} placeholder for the caller to fill. The plain variant
                // above is a different key with no slot.
                return TryFindResource("GlobalLanguage_AnalyseUnitLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 确定要退出嵌入题目操作吗?
        /// </summary>
        public string GlobalLanguage_Note4
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note4").ToString();
            }
        }

        /// <summary>
        /// 请输入题干内容!
        /// </summary>
        public string GlobalLanguage_InsertQuestion
        {
            get
            {
                // GlobalLanguage_InsertQuestion and GlobalLanguage_ContentNull are read from two
                // keys, even though both concern an empty question stem.
                return TryFindResource("GlobalLanguage_InsertQuestion").ToString();
            }
        }

        /// <summary>
        /// 请输入题干!
        /// </summary>
        public string GlobalLanguage_ContentNull
        {
            get
            {
                return TryFindResource("GlobalLanguage_ContentNull").ToString();
            }
        }

        /// <summary>
        /// 选项不能超过4000个字符!
        /// </summary>
        public string GlobalLanguage_OptionLengthOverRange
        {
            get
            {
                return TryFindResource("GlobalLanguage_OptionLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 《{0}》选项不能超过4000个字符!
        /// </summary>
        public string GlobalLanguage_OptionUnitLengthOverRange
        {
            get
            {
                // The {0} slot is filled by the caller. Passing more arguments than the template
                // uses is harmless, but passing none throws FormatException.
                return TryFindResource("GlobalLanguage_OptionUnitLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 请输入正确答案!
        /// </summary>
        public string GlobalLanguage_AnswerNull
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnswerNull").ToString();
            }
        }

        /// <summary>
        /// 请输入解析内容!
        /// </summary>
        public string GlobalLanguage_Note5
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note5").ToString();
            }
        }

        /// <summary>
        /// 请输入上机要求!
        /// </summary>
        public string GlobalLanguage_Note6
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note6").ToString();
            }
        }

        /// <summary>
        /// 题目描述为空，不能插入!
        /// </summary>
        public string GlobalLanguage_Note7
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note7").ToString();
            }
        }

        /// <summary>
        /// 请插入编程文档和附件;
        /// </summary>
        public string GlobalLanguage_Note8
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note8").ToString();
            }
        }

        /// <summary>
        /// 请插入编程文档;
        /// </summary>
        public string GlobalLanguage_Note9
        {
            get
            {
                return TryFindResource("GlobalLanguage_Note9").ToString();
            }
        }

        /// <summary>
        /// 解析超出4000个字符，请精简在插入
        /// </summary>
        public string GlobalLanguage_AnswerLengthOverRange
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnswerLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 《{0}》解析超出4000个字符，请精简在插入
        /// </summary>
        public string GlobalLanguage_AnswerUnitLengthOverRange
        {
            get
            {
                // This is another {0} template. The non-unit answer message is a separate key
                // without the slot.
                return TryFindResource("GlobalLanguage_AnswerUnitLengthOverRange").ToString();
            }
        }

        /// <summary>
        /// 请检查是否安装彩undun彩至珍彩习真系统字体宋体、隶书、华文楷体
        /// </summary>
        public string GlobalLanguage_ImagesFont
        {
            get
            {
                return TryFindResource("GlobalLanguage_ImagesFont").ToString();
            }
        }

        /// <summary>
        /// 包含非中文字符!
        /// </summary>
        public string GlobalLanguage_pleaseChinese
        {
            get
            {
                return TryFindResource("GlobalLanguage_pleaseChinese").ToString();
            }
        }

        /// <summary>
        /// 包含特殊字符!
        /// </summary>
        public string GlobalLanguage_pleaseSpecial
        {
            get
            {
                return TryFindResource("GlobalLanguage_pleaseSpecial").ToString();
            }
        }

        /// <summary>
        /// 选择题至少需要添加两个选项!
        /// </summary>
        public string GlobalLanguage_PleaseAddOptions
        {
            get
            {
                return TryFindResource("GlobalLanguage_PleaseAddOptions").ToString();
            }
        }

        /// <summary>
        /// 有选项的内容大于4000个字符!
        /// </summary>
        public string GlobalLanguage_OptionContentTooLong
        {
            get
            {
                // This key is independent of GlobalLanguage_OptionLengthOverRange. The two
                // option-length messages are maintained as separate entries.
                return TryFindResource("GlobalLanguage_OptionContentTooLong").ToString();
            }
        }

        /// <summary>
        /// 占位符至少需要一个答案!
        /// </summary>
        public string GlobalLanguage_NeedAnswer
        {
            get
            {
                return TryFindResource("GlobalLanguage_NeedAnswer").ToString();
            }
        }

        /// <summary>
        /// 音频题文档上传失败!
        /// </summary>
        public string GlobalLanguage_AudioUploadFailed
        {
            get
            {
                return TryFindResource("GlobalLanguage_AudioUploadFailed").ToString();
            }
        }

        /// <summary>
        /// 没有上传任何文件!
        /// </summary>
        public string GlobalLanguage_NotUploadFile
        {
            get
            {
                return TryFindResource("GlobalLanguage_NotUploadFile").ToString();
            }
        }

        #endregion

        #region 告警信息

        /// <summary>
        /// 媒体文件错误：
        /// </summary>
        public string GlobalLanguage_MediaFailed
        {
            get
            {
                // Only the leading label is returned. Any error detail shown after it has to be
                // concatenated by the caller.
                return TryFindResource("GlobalLanguage_MediaFailed").ToString();
            }
        }
        #endregion

        #region 按钮

        /// <summary>
        /// 确定
        /// </summary>
        public string GlobalLanguage_OK
        {
            get
            {
                // Button text is read when the property is accessed. A button whose content was
                // assigned once from this value keeps the old language until it is assigned again
                // or its binding is refreshed.
                return TryFindResource("GlobalLanguage_OK").ToString();
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public string GlobalLanguage_Cancel
        {
            get
            {
                return TryFindResource("GlobalLanguage_Cancel").ToString();
            }
        }

        #endregion

        #region 消息

        /// <summary>
        /// 未知的资源类型！
        /// </summary>
        public string GlobalLanguage_UnknownResourceType
        {
            // The getter decides nothing about resource types. It only returns the message text
            // for its fixed key.
            get { return TryFindResource("GlobalLanguage_UnknownResourceType").ToString(); }
        }

        public string GlobalLanguage_IntoTheResErr
        {
            get
            {
                return TryFindResource("GlobalLanguage_IntoTheResErr").ToString();
            }
        }

        /// <summary>
        /// 查看答题情况
        /// </summary>
        public string GlobalLanguage_ViewAnswerInfo
        {
            get
            {
                // This key is separate from GlobalLanguage_AnswerContrast, which is read from its
                // own entry.
                return TryFindResource("GlobalLanguage_ViewAnswerInfo").ToString();
            }
        }

        /// <summary>
        /// 数据加载中
        /// </summary>
        public string GlobalLanguage_Loading
        {
            get
            {
                // GlobalLanguage_Loading and GlobalLanguage_LoadingData are distinct keys. A
                // screen shows whichever one its code reads.
                return TryFindResource("GlobalLanguage_Loading").ToString();
            }
        }

        /// <summary>
        /// 浏览
        /// </summary>
        public string GlobalLanguage_Browse
        {
            get
            {
                return TryFindResource("GlobalLanguage_Browse").ToString();
            }
        }

        /// <summary>
        /// 提交
        /// </summary>
        public string GlobalLanguage_Push
        {
            get
            {
                return TryFindResource("GlobalLanguage_Push").ToString();
            }
        }

        /// <summary>
        /// 月
        /// </summary>
        public string GlobalLanguage_months
        {
            get
            {
                return TryFindResource("GlobalLanguage_months").ToString();
            }
        }

        /// <summary>
        /// 请先选择日
        /// </summary>
        public string GlobalLanguage_dayNull
        {
            get
            {
                return TryFindResource("GlobalLanguage_dayNull").ToString();
            }
        }

        /// <summary>
        /// 未设置 
        /// </summary>
        public string GlobalLanguage_Untimed
        {
            get
            {
                // The stored text is returned untrimmed, so any trailing space in the dictionary
                // entry reaches the caller.
                return TryFindResource("GlobalLanguage_Untimed").ToString();
            }
        }


        /// <summary>
        /// 截止时间已设置 
        /// </summary>
        public string GlobalLanguage_DeadlineSet
        {
            get
            {
                return TryFindResource("GlobalLanguage_DeadlineSet").ToString();
            }
        }

        /// <summary>
        /// 请选择段
        /// </summary>
        public string GlobalLanguage_SelParagraph
        {
            get
            {
                // The four selection prompts in this block each read their own key, and none is
                // built from another.
                return TryFindResource("GlobalLanguage_SelParagraph").ToString();
            }
        }

        /// <summary>
        /// 请选择学科
        /// </summary>
        public string GlobalLanguage_SelSubject
        {
            get
            {
                return TryFindResource("GlobalLanguage_SelSubject").ToString();
            }
        }

        /// <summary>
        /// 请选择年级
        /// </summary>
        public string GlobalLanguage_SelGrade
        {
            get
            {
                return TryFindResource("GlobalLanguage_SelGrade").ToString();
            }
        }

        /// <summary>
        /// 请选择学期
        /// </summary>
        public string GlobalLanguage_SelSemester
        {
            get
            {
                return TryFindResource("GlobalLanguage_SelSemester").ToString();
            }
        }
        /// <summary>
        /// 英文座位号格式可能不正确
        /// </summary>
        public string GlobalLanguage_VacantSeat
        {
            get
            {
                return TryFindResource("GlobalLanguage_VacantSeat").ToString();
            }
        }

        #endregion

        #region PropertyChanged

        /// <summary>
        /// No getter raises this event. After a language switch, bindings see new text only once a
        /// caller invokes OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The caller supplies the event arguments. A specific property name refreshes bindings to
        /// that property, and a null or empty name tells WPF bindings that every property on this
        /// object changed.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the delegate into a local first means that a subscriber removed on another
            // thread between the check and the call cannot make the invocation hit a null field.
            PropertyChangedEventHandler handler = PropertyChanged;
            // With no subscribers the field is null, and the method returns without doing
            // anything.
            if (handler != null)
            {
                // The sender passed to handlers is this instance, so a handler shared by several
                // StringKey objects can tell them apart.
                handler(this, e);
            }
        }
        #endregion

        #region 页面

        /// <summary>
        /// 客户端页面地址错误
        /// </summary>
        public string GlobalLanguage_InternetResourceOpenError
        {
            get
            {
                // This is the last of the five FindResource getters. It throws
                // ResourceReferenceKeyNotFoundException on an absent key and never returns null.
                return FindResource("GlobalLanguage_InternetResourceOpenError").ToString();
            }
        }

        /// <summary>
        /// 网络链接中断，连接服务器{0}失败，请重新检查网络连接！
        /// </summary>
        public string GlobalLanguage_NetWebError1
        {
            get
            {
                // The {0} slot is left for the caller, for instance string.Format(text, "A") to
                // name server A. The getter performs no network check.
                return TryFindResource("GlobalLanguage_NetWebError1").ToString();
            }
        }

        /// <summary>
        /// 网络链接中断，连接服务器{0}失败，请刷新网页！
        /// </summary>
        public string GlobalLanguage_NetWebError2
        {
            get
            {
                // This is a second template with one {0} slot, kept under its own key apart from
                // GlobalLanguage_NetWebError1.
                return TryFindResource("GlobalLanguage_NetWebError2").ToString();
            }
        }

        /// <summary>
        /// 无匹配的课件！
        /// </summary>
        public string GlobalLanguage_NoNetWebResult
        {
            get
            {
                return TryFindResource("GlobalLanguage_NoNetWebResult").ToString();
            }
        }

        /// <summary>
        /// 该类型的资源暂不支持在H5浏览器播放，请下载播放！
        /// </summary>
        public string GlobalLanguage_NotSupportHtml5
        {
            get
            {
                return TryFindResource("GlobalLanguage_NotSupportHtml5").ToString();
            }
        }

        #endregion

        #region 题目类型

        /// <summary>
        /// 判断题
        /// </summary>
        public string GlobalLanguage_JudgeQuestion
        {
            get
            {
                // Each question-type label is independent. The getter takes no type code and maps
                // nothing; it returns the text for its one key.
                return TryFindResource("GlobalLanguage_JudgeQuestion").ToString();
            }
        }

        /// <summary>
        /// 听力题
        /// </summary>
        public string GlobalLanguage_ListeningQuestion
        {
            get
            {
                return TryFindResource("GlobalLanguage_ListeningQuestion").ToString();
            }
        }

        /// <summary>
        /// 阅读理解
        /// </summary>
        public string GlobalLanguage_ReadingComprehension
        {
            get
            {
                return TryFindResource("GlobalLanguage_ReadingComprehension").ToString();
            }
        }

        /// <summary>
        /// 解析题
        /// </summary>
        public string GlobalLanguage_AnalyseQuestion
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnalyseQuestion").ToString();
            }
        }

        #endregion

        #region 登录界面
        /// <summary>
        /// 听录题
        /// </summary>
        public string GlobalLanguage_ListenAndRepeat
        {
            get
            {
                return TryFindResource("GlobalLanguage_ListenAndRepeat").ToString();
            }
        }
        /// <summary>
        /// IP地址
        /// </summary>
        public string GlobalLanguage_IP
        {
            get
            {
                // IP and port labels are plain text, and no address or port value is read, checked
                // or formatted here.
                return TryFindResource("GlobalLanguage_IP").ToString();
            }
        }

        /// <summary>
        /// 端口
        /// </summary>
        public string GlobalLanguage_Port
        {
            get
            {
                return TryFindResource("GlobalLanguage_Port").ToString();
            }
        }

        /// <summary>
        /// 已显示上次选择的IP地址
        /// </summary>
        public string GlobalLanguage_ProgamHasChecked
        {
            get
            {
                return TryFindResource("GlobalLanguage_ProgamHasChecked").ToString();
            }
        }

        /// <summary>
        /// 学生教学使用的验证码与登录时使用的验证码是同一个验证码
        /// </summary>
        public string GlobalLanguage_CodeLoginTips
        {
            get
            {
                return TryFindResource("GlobalLanguage_CodeLoginTips").ToString();
            }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string GlobalLanguage_LoginPwdType
        {
            get
            {
                return TryFindResource("GlobalLanguage_LoginPwdType").ToString();
            }
        }

        /// <summary>
        /// 口令登录
        /// </summary>
        public string GlobalLanguage_LoginCodeType
        {
            get
            {
                return TryFindResource("GlobalLanguage_LoginCodeType").ToString();
            }
        }

        /// <summary>
        /// 立即升级
        /// </summary>
        public string GlobalLanguage_ImmediatelyUpgrade
        {
            get
            {
                return TryFindResource("GlobalLanguage_ImmediatelyUpgrade").ToString();
            }
        }
        /// <summary>
        /// 登录
        /// </summary>
        public string GlobalLanguage_Login
        {
            get
            {
                // GlobalLanguage_Login and GlobalLanguage_LogOut are separate keys, and neither
                // text is derived from the other.
                return TryFindResource("GlobalLanguage_Login").ToString();
            }
        }

        /// <summary>
        /// 记住密码
        /// </summary>
        public string GlobalLanguage_RememberPassword
        {
            get
            {
                return TryFindResource("GlobalLanguage_RememberPassword").ToString();
            }
        }
        /// <summary>
        /// 设置
        /// </summary>
        public string GlobalLanguage_SettingDes
        {
            get
            {
                return TryFindResource("GlobalLanguage_SettingDes").ToString();
            }
        }



        /// <summary>
        /// 提示
        /// </summary>
        public string GlobalLanguage_Prompt
        {
            get
            {
                return TryFindResource("GlobalLanguage_Prompt").ToString();
            }
        }

        /// <summary>
        /// 警告
        /// </summary>
        public string GlobalLanguage_Warning
        {
            get
            {
                return TryFindResource("GlobalLanguage_Warning").ToString();
            }
        }

        /// <summary>
        /// 选择题
        /// </summary>
        public string GlobalLanguage_Option
        {
            get
            {
                // This key is separate from both GlobalLanguage_SingleOption and
                // GlobalLanguage_MultiOption, so three choice-question labels exist side by side.
                return TryFindResource("GlobalLanguage_Option").ToString();
            }
        }

        /// <summary>
        /// 填空题
        /// </summary>
        public string GlobalLanguage_GapFilling
        {
            get
            {
                return TryFindResource("GlobalLanguage_GapFilling").ToString();
            }
        }
        /// <summary>
        /// 基础教育
        /// </summary>
        public string GlobalLanguage_Elementary
        {
            get
            {
                return TryFindResource("GlobalLanguage_Elementary").ToString();
            }
        }

        /// <summary>
        /// 计算机实践
        /// </summary>
        public string GlobalLanguage_ComputerDesc
        {
            get
            {
                return TryFindResource("GlobalLanguage_ComputerDesc").ToString();
            }
        }

        /// <summary>
        /// 几何画板
        /// </summary>
        public string GlobalLanguage_Geometry
        {
            get
            {
                return TryFindResource("GlobalLanguage_Geometry").ToString();
            }
        }

        /// <summary>
        /// 智能考试
        /// </summary>
        public string GlobalLanguage_SmartExam
        {
            get
            {
                return TryFindResource("GlobalLanguage_SmartExam").ToString();
            }
        }

        /// <summary>
        /// 微课教学
        /// </summary>
        public string GlobalLanguage_MicroCurriculum
        {
            get
            {
                return TryFindResource("GlobalLanguage_MicroCurriculum").ToString();
            }
        }


        /// <summary>
        /// 远程教学
        /// </summary>
        public string GlobalLanguage_MOOC
        {
            get
            {
                // The key literal is matched exactly as written, in the same case.
                return TryFindResource("GlobalLanguage_MOOC").ToString();
            }
        }

        /// <summary>
        /// 公式编辑器
        /// </summary>
        public string GlobalLanguage_Formula
        {
            get
            {
                return TryFindResource("GlobalLanguage_Formula").ToString();
            }
        }

        /// <summary>
        /// 智能组卷
        /// </summary>
        public string GlobalLanguage_TestPaper
        {
            get
            {
                return TryFindResource("GlobalLanguage_TestPaper").ToString();
            }
        }

        #endregion

        #region 预习中心

        /// <summary>
        /// 预习
        /// </summary>
        public string GlobalLanguage_Preview
        {
            get
            {
                // GlobalLanguage_Preview, GlobalLanguage_PreviewTeaching and
                // GlobalLanguage_EndPreview are three unrelated lookups.
                return TryFindResource("GlobalLanguage_Preview").ToString();
            }
        }
        /// <summary>
        /// 微课
        /// </summary>
        public string GlobalLanguage_MicroCourse
        {
            get
            {
                // This key is separate from GlobalLanguage_MicroVedio and
                // GlobalLanguage_MicroVedio1, and each of the three needs its own entry.
                return TryFindResource("GlobalLanguage_MicroCourse").ToString();
            }
        }

        /// <summary>
        /// 图片文件
        /// </summary>
        public string GlobalLanguage_PictureFile
        {
            get
            {
                return TryFindResource("GlobalLanguage_PictureFile").ToString();
            }
        }

        /// <summary>
        /// 练习
        /// </summary>
        public string GlobalLanguage_Exercise
        {
            get
            {
                return TryFindResource("GlobalLanguage_Exercise").ToString();
            }
        }

        /// <summary>
        /// 主题讨论
        /// </summary>
        public string GlobalLanguage_TopicDiscussion
        {
            get
            {
                return TryFindResource("GlobalLanguage_TopicDiscussion").ToString();
            }
        }

        /// <summary>
        /// 音频文件
        /// </summary>
        public string GlobalLanguage_AudioFile
        {
            get
            {
                return TryFindResource("GlobalLanguage_AudioFile").ToString();
            }
        }

        /// <summary>
        /// 思维导图
        /// </summary>
        public string GlobalLanguage_MindMap
        {
            get
            {
                return TryFindResource("GlobalLanguage_MindMap").ToString();
            }
        }
        /// <summary>
        /// 游戏练习
        /// </summary>
        public string GlobalLanguage_GameExercise
        {
            get
            {
                return TryFindResource("GlobalLanguage_GameExercise").ToString();
            }
        }
         #endregion

        #region 习题中心
        /// <summary>
        /// --关闭--
        /// </summary>
        public string GlobalLanguage_Close
        {
            get
            {
                // Any decoration around the word in the dictionary text is returned as stored.
                // Nothing here adds or strips characters.
                return TryFindResource("GlobalLanguage_Close").ToString();
            }
        }
        /// <summary>
        /// --全部--
        /// </summary>
        public string GlobalLanguage_All
        {
            get
            {
                return TryFindResource("GlobalLanguage_All").ToString();
            }
        }

        /// <summary>
        /// --个人--
        /// </summary>
        public string GlobalLanguage_Personal
        {
            get
            {
                return TryFindResource("GlobalLanguage_Personal").ToString();
            }
        }

        /// <summary>
        /// --学校--
        /// </summary>
        public string GlobalLanguage_School
        {
            get
            {
                return TryFindResource("GlobalLanguage_School").ToString();
            }
        }

        /// <summary>
        /// --区域--
        /// </summary>
        public string GlobalLanguage_District
        {
            get
            {
                return TryFindResource("GlobalLanguage_District").ToString();
            }
        }
        /// <summary>
        /// 自制课件
        /// </summary>
        public string GlobalLanguage_CustomCourseware
        {
            get
            {
                return TryFindResource("GlobalLanguage_CustomCourseware").ToString();
            }
        }

        /// <summary>
        /// 正确
        /// </summary>
        public string GlobalLanguage_Correct
        {
            get
            {
                // GlobalLanguage_Correct and GlobalLanguage_Wrong are a pair of separate keys, and
                // no negation or derivation links them.
                return TryFindResource("GlobalLanguage_Correct").ToString();
            }
        }

        /// <summary>
        /// 错误
        /// </summary>
        public string GlobalLanguage_Wrong
        {
            get
            {
                return TryFindResource("GlobalLanguage_Wrong").ToString();
            }
        }
        /// <summary>
        /// 未知的应用版本
        /// </summary>
        public string GlobalLanguage_UnknownVersion
        {
            get
            {
                return TryFindResource("GlobalLanguage_UnknownVersion").ToString();
            }
        }

        #endregion

        #region 备课中心

        /// <summary>
        /// 另存
        /// </summary>
        public string GlobalLanguage_SaveAs
        {
            get
            {
                // GlobalLanguage_SaveAs and GlobalLanguage_Save are read independently.
                return TryFindResource("GlobalLanguage_SaveAs").ToString();
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public string GlobalLanguage_Save
        {
            get
            {
                return TryFindResource("GlobalLanguage_Save").ToString();
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public string GlobalLanguage_Refresh
        {
            get
            {
                return TryFindResource("GlobalLanguage_Refresh").ToString();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public string GlobalLanguage_Delete
        {
            get
            {
                return TryFindResource("GlobalLanguage_Delete").ToString();
            }
        }

        /// <summary>
        /// 发布
        /// </summary>
        public string GlobalLanguage_Release
        {
            get
            {
                // The release caption and GlobalLanguage_ReleaseSucc are separate entries.
                return TryFindResource("GlobalLanguage_Release").ToString();
            }
        }

        /// <summary>
        /// 请选择知识点！
        /// </summary>
        public string GlobalLanguage_SelectKnowledge
        {
            get
            {
                // This key differs from GlobalLanguage_SetQuestionKnowledge near the top of the
                // class, and each is read on its own.
                return TryFindResource("GlobalLanguage_SelectKnowledge").ToString();
            }
        }

        /// <summary>
        /// 离线状态不允许推送
        /// </summary>
        public string GlobalLanguage_CantPushOffline
        {
            get
            {
                // GlobalLanguage_CantPushOffline and GlobalLanguage_OfflineCantPush use similar
                // words in a different order. They are still two distinct keys, so each must exist
                // in the dictionary.
                return TryFindResource("GlobalLanguage_CantPushOffline").ToString();
            }
        }
        /// <summary>
        /// 预览状态下不能推送课件
        /// </summary>
        public string GlobalLanguage_CantPushPreview
        {
            get
            {
                return TryFindResource("GlobalLanguage_CantPushPreview").ToString();
            }
        }

        /// <summary>
        /// 预览状态下不能课件
        /// </summary>
        public string GlobalLanguage_CantUsePreview
        {
            get
            {
                return TryFindResource("GlobalLanguage_CantPushPreview").ToString();
            }
        }


        /// <summary>
        ///保存并添加至资源中心
        /// </summary>
        public string GlobalLanguage_SaveAndAddToResourceCenter
        {
            get
            {
                return TryFindResource("GlobalLanguage_SaveAndAddToResourceCenter").ToString();
            }
        }

        /// <summary>
        /// 保存并添加至习题库
        /// </summary>
        public string GlobalLanguage_SaveAndAddToQuestionBank
        {
            get
            {
                return TryFindResource("GlobalLanguage_SaveAndAddToQuestionBank").ToString();
            }
        }

        /// <summary>
        /// 请输入搜索关键字
        /// </summary>
        public string GlobalLanguage_PleaseTypeKeywords
        {
            get
            {
                return TryFindResource("GlobalLanguage_PleaseTypeKeywords").ToString();
            }
        }
        /// <summary>
        /// 配套习题：
        /// </summary>
        public string GlobalLanguage_Counterpart
        {
            get
            {
                return TryFindResource("GlobalLanguage_Counterpart").ToString();
            }
        }

        /// <summary>
        /// Word文档：
        /// </summary>
        public string GlobalLanguage_WordDoc
        {
            get
            {
                return TryFindResource("GlobalLanguage_WordDoc").ToString();
            }
        }

        /// <summary>
        /// 配套教案
        /// </summary>
        public string GlobalLanguage_TeachingPlan
        {
            get
            {
                return TryFindResource("GlobalLanguage_TeachingPlan").ToString();
            }
        }

        /// <summary>
        /// 配套课件：
        /// </summary>
        public string GlobalLanguage_Question
        {
            get
            {
                // GlobalLanguage_Question and GlobalLanguage_Question1 further down are distinct
                // keys. The trailing digit is part of the literal.
                return TryFindResource("GlobalLanguage_Question").ToString();
            }
        }
        /// <summary>
        /// 编辑
        /// </summary>
        public string GlobalLanguage_Edit
        {
            get
            {
                return TryFindResource("GlobalLanguage_Edit").ToString();
            }
        }

        /// <summary>
        ///替换题目
        /// </summary>
        public string GlobalLanguage_ReplaceQuestion
        {
            get
            {
                return TryFindResource("GlobalLanguage_ReplaceQuestion").ToString();
            }
        }

        /// <summary>
        /// 题目调整顺序
        /// </summary>
        public string GlobalLanguage_AdjustTheOrder
        {
            get
            {
                return TryFindResource("GlobalLanguage_AdjustTheOrder").ToString();
            }
        }

        

        /// <summary>
        /// 第
        /// </summary>
        public string GlobalLanguage_The
        {
            get
            {
                // GlobalLanguage_The and GlobalLanguage_Di are separate entries. Editing one in
                // the dictionary leaves the other as it was.
                return TryFindResource("GlobalLanguage_The").ToString();
            }
        }

        /// <summary>
        /// 题目 
        /// </summary>
        public string GlobalLanguage_Question1
        {
            get
            {
                // The digit makes this a different key from GlobalLanguage_Question above.
                return TryFindResource("GlobalLanguage_Question1").ToString();
            }
        }

        public string GlobalLanguage_Courseware
        {
            get
            {
                return TryFindResource("GlobalLanguage_Courseware").ToString();
            }
        }

        /// <summary>
        /// 人
        /// </summary>
        public string GlobalLanguage_People
        {
            get
            {
                return TryFindResource("GlobalLanguage_People").ToString();
            }
        }

        /// <summary>
        /// 只允许插入资源
        /// </summary>
        public string GlobalLanguage_OnlyInsertResources
        {
            get
            {
                return TryFindResource("GlobalLanguage_OnlyInsertResources").ToString();
            }
        }
        

        /// <summary>
        /// 答案
        /// </summary>
        public string GlobalLanguage_Answer
        {
            get
            {
                // GlobalLanguage_Answer, GlobalLanguage_StandardAnswer and
                // GlobalLanguage_AnswerOrAnalysis are three separate keys.
                return TryFindResource("GlobalLanguage_Answer").ToString();
            }
        }

        /// <summary>
        /// 未知错误
        /// </summary>
        public string GlobalLanguage_UnknownError
        {
            get
            {
                return TryFindResource("GlobalLanguage_UnknownError").ToString();
            }
        }
        /// <summary>
        /// 知识点不允许少于1个
        /// </summary>
        public string GlobalLanguage_SubjectsCanNotBeLessThanOne
        {
            get
            {
                return TryFindResource("GlobalLanguage_SubjectsCanNotBeLessThanOne").ToString();
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        public string GlobalLanguage_ClearUp
        {
            get
            {
                // This key is separate from GlobalLanguage_ClearMemory, so the two clear captions
                // can differ.
                return TryFindResource("GlobalLanguage_ClearUp").ToString();
            }
        }
        /// <summary>
        /// (请选择唯一正确答案)
        /// </summary>
        public string GlobalLanguage_SingleAnswer
        {
            // Any brackets in the stored text are part of the value and are returned with it.
            get { return TryFindResource("GlobalLanguage_SingleAnswer").ToString(); }
        }

        /// <summary>
        /// ________
        /// </summary>
        public string GlobalLanguage_UnderLine
        {
            // The stored text is returned exactly, including any run of underscores. No padding or
            // trimming is applied.
            get { return TryFindResource("GlobalLanguage_UnderLine").ToString(); }
        }

        public string GlobalLanguage_PleaseInput
        {
            get
            {
                return TryFindResource("GlobalLanguage_PleaseInput").ToString();
            }
        }
        /// <summary>
        /// 收起
        /// </summary>
        public string GlobalLanguage_Collapse
        {
            get
            {
                // GlobalLanguage_Collapse and GlobalLanguage_Spread are two entries, and neither
                // is computed from the other.
                return TryFindResource("GlobalLanguage_Collapse").ToString();
            }
        }
        /// <summary>
        /// 请选择资源类型
        /// </summary>
        public string GlobalLanguage_CannotThisTypeResource
        {
            get
            {
                return TryFindResource("GlobalLanguage_CannotThisTypeResource").ToString();
            }
        }
        /// <summary>
        /// 不能插入相同的资源，请选择其他资源
        /// </summary>
        public string GlobalLanguage_CannotInsertSameResource
        {
            get
            {
                return TryFindResource("GlobalLanguage_CannotInsertSameResource").ToString();
            }
        }

        /// <summary>
        /// 单节备课
        /// </summary>
        public string GlobalLanguage_SingleSection
        {
            get { return TryFindResource("GlobalLanguage_SingleSection").ToString(); }
        }
        /// <summary>
        /// 多节备课
        /// </summary>
        public string GlobalLanguage_MuiltSection
        {
            get { return TryFindResource("GlobalLanguage_MuiltSection").ToString(); }
        }

        /// <summary>
        /// 平板可同步备课资源包
        /// </summary>
        public string GlobalLanguage_PadSync
        {
            get
            {
                return TryFindResource("GlobalLanguage_PadSync").ToString();
            }
        }
        #endregion

        #region 习题发布管理

        /// <summary>
        /// 任务记录
        /// </summary>
        public string GlobalLanguage_TaskRecord
        {
            get
            {
                return TryFindResource("GlobalLanguage_TaskRecord").ToString();
            }
        }

        /// <summary>
        /// 发回修改
        /// </summary>
        public string GlobalLanguage_ReturnCourse
        {
            get
            {
                // This key is independent of GlobalLanguage_SendBack and GlobalLanguage_SentBack.
                return TryFindResource("GlobalLanguage_ReturnCourse").ToString();
            }
        }

        /// <summary>
        /// 单个习题
        /// </summary>
        public string GlobalLanguage_Individual
        {
            get
            {
                return TryFindResource("GlobalLanguage_Individual").ToString();
            }
        }

        /// <summary>
        /// 再次发布成功！返回学生课件习题列表！
        /// </summary>
        public string GlobalLanguage_AgainReleasedSuccessfully
        {
            get
            {
                return TryFindResource("GlobalLanguage_AgainReleasedSuccessfully").ToString();
            }
        }

        /// <summary>
        /// 已选择的学生
        /// </summary>
        public string GlobalLanguage_ChoosedStudent
        {
            get
            {
                // This key differs from GlobalLanguage_SelectStudents, and each is looked up on
                // its own.
                return TryFindResource("GlobalLanguage_ChoosedStudent").ToString();
            }
        }

        /// <summary>
        /// 无记录
        /// </summary>
        public string GlobalLanguage_NoRecord
        {
            get { return TryFindResource("GlobalLanguage_NoRecord").ToString(); }
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public string GlobalLanguage_Revoke
        {
            get { return TryFindResource("GlobalLanguage_Revoke").ToString(); }
        }

        /// <summary>
        /// 投屏路径
        /// </summary>
        public string GlobalLanguage_ScreenRoute
        {
            get { return TryFindResource("GlobalLanguage_ScreenRoute").ToString(); }
        }

        /// <summary>
        ///学习目标和核心素养不能为空
        /// </summary>
        public string GlobalLanguage_Config
        {
            get { return TryFindResource("GlobalLanguage_Config").ToString(); }
        }

        /// <summary>
        /// 操作成功
        /// </summary>
        public string GlobalLanguage_OperationSuccess
        {
            get
            {
                // GlobalLanguage_OperationSuccess, GlobalLanguage_Uploadsuccess and
                // GlobalLanguage_OperationSuccessful are three separate keys. Changing one entry
                // does not change the others.
                return TryFindResource("GlobalLanguage_OperationSuccess").ToString();
            }
        }
        /// <summary>
        /// 上传失败
        /// </summary>
        public string GlobalLanguage_UploadFaile
        {
            get
            {
                return TryFindResource("GlobalLanguage_UploadFaile").ToString();
            }
        }
        /// <summary>
        ///重试
        /// </summary>
        public string GlobalLanguage_Retry
        {
            get
            {
                return TryFindResource("GlobalLanguage_Retry").ToString();
            }
        }
        /// <summary>
        /// 导入章节为空,请先创建章节
        /// </summary>
        public string GlobalLanguage_DefaultChapter
        {
            get { return TryFindResource("GlobalLanguage_DefaultChapter").ToString(); }
        }
        /// <summary>
        /// 体验上传
        /// </summary>
        public string GlobalLanguage_UploadBook
        {
            get { return TryFindResource("GlobalLanguage_UploadBook").ToString(); }
        }
        /// <summary>
        /// 创建课件
        /// </summary>
        public string GlobalLanguage_CreateBook
        {
            get { return TryFindResource("GlobalLanguage_CreateBook").ToString(); }
        }
        /// <summary>
        /// 可选课件
        /// </summary>
        public string GlobalLanguage_OptionalBook
        {
            get { return TryFindResource("GlobalLanguage_OptionalBook").ToString(); }
        }
        /// <summary>
        /// 网络资源
        /// </summary>
        public string GlobalLanguage_NetResource
        {
           get{ return TryFindResource("GlobalLanguage_NetResource").ToString(); }
        }
        /// <summary>
        /// 编辑公式
        /// </summary>
        public string GlobalLanguage_FormulaEdit
        {
            // GlobalLanguage_FormulaEdit and GlobalLanguage_Formula are read from two entries.
            get{return TryFindResource("GlobalLanguage_FormulaEdit").ToString(); }
        }
        /// <summary>
        /// 操作
        /// </summary>
        public string GlobalLanguage_Operation
        {
            get
            {
                return TryFindResource("GlobalLanguage_Operation").ToString();
            }
        }
        /// <summary>
        /// 完成
        /// </summary>
        public string GlobalLanguage_Done
        {
            get
            {
                // GlobalLanguage_Done and GlobalLanguage_Finish are separate keys, even where
                // their texts match.
                return TryFindResource("GlobalLanguage_Done").ToString();
            }
        }
        /// <summary>
        /// 上传中
        /// </summary>
        public string GlobalLanguage_Upload
        {
            get
            {
                return TryFindResource("GlobalLanguage_Upload").ToString();
            }
        }
        /// <summary>
        /// 新建任务
        /// </summary>
        public string GlobalLanguage_AddTask
        {
            get
            {
                return TryFindResource("GlobalLanguage_AddTask").ToString();
            }
        }
        /// <summary>
        /// 结束预览
        /// </summary>
        public string GlobalLanguage_EndPreview
        {
            get
            {
                return TryFindResource("GlobalLanguage_EndPreview").ToString();
            }
        }

        /// <summary>
        /// 当前课件
        /// </summary>
        public string GlobalLanguage_CurrentCourse
        {
            get
            {
                return TryFindResource("GlobalLanguage_CurrentCourse").ToString();
            }
        }
        /// <summary>
        /// 全屏
        /// </summary>
        public string GlobalLanguage_FullScreen
        {
            get
            {
                // GlobalLanguage_FullScreen and GlobalLanguage_UnFullScreen are independent
                // lookups. Nothing toggles between them here.
                return TryFindResource("GlobalLanguage_FullScreen").ToString();
            }
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string GlobalLanguage_Type1
        {
            get
            {
                return TryFindResource("GlobalLanguage_Type1").ToString();
            }
        }
        /// <summary>
        /// 章节资源
        /// </summary>
        public string GlobalLanguage_ChapterResource
        {
            get
            {
                return TryFindResource("GlobalLanguage_ChapterResource").ToString();
            }
        }
        /// <summary>
        /// 资源正在解密中
        /// </summary>
        public string GlobalLanguage_ResourceDecrypting
        {
            get
            {
                return TryFindResource("GlobalLanguage_ResourceDecrypting").ToString();
            }
        }
        /// <summary>
        /// 操作成功
        /// </summary>
        public string GlobalLanguage_Uploadsuccess
        {
            get
            {
                return TryFindResource("GlobalLanguage_Uploadsuccess").ToString();
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string GlobalLanguage_Name
        {
            get
            {
                return TryFindResource("GlobalLanguage_Name").ToString();
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string GlobalLanguage_CreateTime
        {
            get
            {
                return TryFindResource("GlobalLanguage_CreateTime").ToString();
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public string GlobalLanguage_Status
        {
            get
            {
                return TryFindResource("GlobalLanguage_Status").ToString();
            }
        }
        /// <summary>
        /// 从资源库直接拖动至此处添加:
        /// </summary>
        public string GlobalLanguage_DragFromResourceLibrary
        {
            get
            {
                return TryFindResource("GlobalLanguage_DragFromResourceLibrary").ToString();
            }
        }

        /// <summary>
        /// 从资源库直接拖动至此处添加
        /// </summary>
        public string GlobalLanguage_DragFromResourceLibrary1
        {
            get
            {
                // The trailing digit separates this key from
                // GlobalLanguage_DragFromResourceLibrary, so each entry carries its own text.
                return TryFindResource("GlobalLanguage_DragFromResourceLibrary1").ToString();
            }
        }

        /// <summary>
        /// 或者点击+添加上传
        /// </summary>
        public string GlobalLanguage_DragFromResourceLibrary2
        {
            get
            {
                return TryFindResource("GlobalLanguage_DragFromResourceLibrary2").ToString();
            }
        }
        /// <summary>
        /// 本次不评分
        /// </summary>
        public string GlobalLanguage_DragFromResourceLibrary3
        {
            // This fourth key in the numbered series is independent of the other three and is not
            // built from them.
            get { return TryFindResource("GlobalLanguage_DragFromResourceLibrary3").ToString(); }
        }

        #endregion

        #region 批阅

        /// <summary>
        /// 禁止评
        /// </summary>
        public string GlobalLanguage_Forbidevaluation
        {
            get
            {
                return TryFindResource("GlobalLanguage_Forbidevaluation").ToString();
            }
        }

        /// <summary>
        /// 学科：
        /// </summary>
        public string GlobalLanguage_Subject
        {
            get
            {
                // This key is separate from GlobalLanguage_SelSubject.
                return TryFindResource("GlobalLanguage_Subject").ToString();
            }
        }

        /// <summary>
        /// 新建习题
        /// </summary>
        public string GlobalLanguage_AddQuestions
        {
            get
            {
                // GlobalLanguage_AddQuestions and GlobalLanguage_AddSubject are two distinct
                // entries.
                return TryFindResource("GlobalLanguage_AddQuestions").ToString();
            }
        }

        /// <summary>
        /// 要求：学生可以观看其他学生答案内容。
        /// </summary>
        public string GlobalLanguage_Requires
        {
            get
            {
                return TryFindResource("GlobalLanguage_Requires").ToString();
            }
        }

        /// <summary>
        /// 展开
        /// </summary>
        public string GlobalLanguage_Spread
        {
            get
            {
                return TryFindResource("GlobalLanguage_Spread").ToString();
            }
        }

        /// <summary>
        /// 请输入项目标题
        /// </summary>
        public string GlobalLanguage_EnterATitle
        {
            get
            {
                return TryFindResource("GlobalLanguage_EnterATitle").ToString();
            }
        }

        /// <summary>
        /// 满分
        /// </summary>
        public string GlobalLanguage_Score
        {
            get
            {
                return TryFindResource("GlobalLanguage_Score").ToString();
            }
        }

        /// <summary>
        /// 允许互评
        /// </summary>
        public string GlobalLanguage_AllowPeerAssessment
        {
            get
            {
                return TryFindResource("GlobalLanguage_AllowPeerAssessment").ToString();
            }
        }

        /// <summary>
        /// 主观题已完成批阅
        /// </summary>
        public string GlobalLanguage_SubjectiveCompleted
        {
            get
            {
                return TryFindResource("GlobalLanguage_SubjectiveCompleted").ToString();
            }
        }

        /// <summary>
        /// 客观题正确率
        /// </summary>
        public string GlobalLanguage_AccuracyObjectiveQuestions
        {
            get
            {
                return TryFindResource("GlobalLanguage_AccuracyObjectiveQuestions").ToString();
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        public string GlobalLanguage_Finish
        {
            get
            {
                return TryFindResource("GlobalLanguage_Finish").ToString();
            }
        }

        /// <summary>
        /// 正在下载
        /// </summary>
        public string GlobalLanguage_Downloading
        {
            get
            {
                // GlobalLanguage_Downloading, GlobalLanguage_Download and
                // GlobalLanguage_DownLoadFaile are separate keys. The last one must match its
                // mixed-case spelling exactly.
                return TryFindResource("GlobalLanguage_Downloading").ToString();
            }
        }

        /// <summary>
        /// 正在获取更多记录
        /// </summary>
        public string GlobalLanguage_GetMore
        {
            get
            {
                return TryFindResource("GlobalLanguage_GetMore").ToString();
            }
        }
        /// <summary>
        /// 第*页	正在获取更多记录
        /// </summary>
        public string GlobalLanguage_GetMoreWithPageIndex
        {
            get
            {
                // The getter inserts no page number. Whatever page marker the stored text holds is
                // returned as it is, and any number must be placed by the caller.
                return TryFindResource("GlobalLanguage_GetMoreWithPageIndex").ToString();
            }
        }

        /// <summary>
        /// 导入失败
        /// </summary>
        public string GlobalLanguage_ImportFailed
        {
            get
            {
                return TryFindResource("GlobalLanguage_ImportFailed").ToString();
            }
        }

        /// <summary>
        /// 标题不能为空
        /// </summary>
        public string GlobalLanguage_TitleCanNotBeempty
        {
            get
            {
                // The key must match this exact casing, including the lower-case letters at its
                // end.
                return TryFindResource("GlobalLanguage_TitleCanNotBeempty").ToString();
            }
        }
        /// <summary>
        /// 添加附件
        /// </summary>
        public string GlobalLanguage_AddAttachment
        {
            get
            {
                // GlobalLanguage_AddAttachment and GlobalLanguage_SelectAccessories are two
                // separate entries.
                return TryFindResource("GlobalLanguage_AddAttachment").ToString();
            }
        }

        /// <summary>
        /// 全部推送
        /// </summary>
        public string GlobalLanguage_PushToAll
        {
            get
            {
                return TryFindResource("GlobalLanguage_PushToAll").ToString();
            }
        }
        /// <summary>
        /// 未接收
        /// </summary>
        public string GlobalLanguage_NotReceived
        {
            get
            {
                return TryFindResource("GlobalLanguage_NotReceived").ToString();
            }
        }
        /// <summary>
        /// 要求：仅支持两个学生交互点评。
        /// </summary>
        public string GlobalLanguage_SupportOnlyTwoStudents
        {
            get
            {
                // This key, GlobalLanguage_PelaseChooseTwoStudents and
                // GlobalLanguage_Least2Students are three separate lookups. Nothing here counts
                // students.
                return TryFindResource("GlobalLanguage_SupportOnlyTwoStudents").ToString();
            }
        }

        /// <summary>
        /// 选择附件
        /// </summary>
        public string GlobalLanguage_SelectAccessories
        {
            get
            {
                return TryFindResource("GlobalLanguage_SelectAccessories").ToString();
            }
        }
        /// <summary>
        /// 其他
        /// </summary>
        public string GlobalLanguage_Other
        {
            get
            {
                return TryFindResource("GlobalLanguage_Other").ToString();
            }
        }
        /// <summary>
        /// 未参与
        /// </summary>
        public string GlobalLanguage_NotParticipating
        {
            get
            {
                return TryFindResource("GlobalLanguage_NotParticipating").ToString();
            }
        }
        /// <summary>
        /// 已删除
        /// </summary>
        public string GlobalLanguage_Deleted
        {
            get
            {
                return TryFindResource("GlobalLanguage_Deleted").ToString();
            }
        }
        /// <summary>
        /// 高级推送
        /// </summary>
        public string GlobalLanguage_AdvancedPush
        {
            get
            {
                return TryFindResource("GlobalLanguage_AdvancedPush").ToString();
            }
        }
        /// <summary>
        /// 禁止再答
        /// </summary>
        public string GlobalLanguage_ForbidResubmit
        {
            get
            {
                // GlobalLanguage_ForbidResubmit and GlobalLanguage_AllowRepeatedAnswer are
                // separate keys, and no flag chooses between them in this class.
                return TryFindResource("GlobalLanguage_ForbidResubmit").ToString();
            }
        }
        /// <summary>
        /// 发布成功
        /// </summary>
        public string GlobalLanguage_ReleaseSucc
        {
            get
            {
                return TryFindResource("GlobalLanguage_ReleaseSucc").ToString();
            }
        }
        /// <summary>
        /// 学生答案对比
        /// </summary>
        public string GlobalLanguage_StudentsAnswerContrast
        {
            get
            {
                return TryFindResource("GlobalLanguage_StudentsAnswerContrast").ToString();
            }
        }
        /// <summary>
        /// 已答
        /// </summary>
        public string GlobalLanguage_Answered
        {
            get
            {
                // GlobalLanguage_Answered and GlobalLanguage_NoAnswer are independent entries.
                return TryFindResource("GlobalLanguage_Answered").ToString();
            }
        }
        /// <summary>
        /// 选中答案进行对比讲解！
        /// </summary>
        public string GlobalLanguage_ExplainByComparison
        {
            get
            {
                return TryFindResource("GlobalLanguage_ExplainByComparison").ToString();
            }
        }
        /// <summary>
        /// 取消讲解
        /// </summary>
        public string GlobalLanguage_CancelExplanation
        {
            get
            {
                return TryFindResource("GlobalLanguage_CancelExplanation").ToString();
            }
        }
        /// <summary>
        /// 继续添加习题
        /// </summary>
        public string GlobalLanguage_AddSubject
        {
            get
            {
                return TryFindResource("GlobalLanguage_AddSubject").ToString();
            }
        }

        /// <summary>
        /// !班级内暂未添加学生！
        /// </summary>
        public string GlobalLanguage_ClassHasNoStudent
        {
            get
            {
                return TryFindResource("GlobalLanguage_ClassHasNoStudent").ToString();
            }
        }

        /// <summary>
        /// 要求：请选择两个学生进行比较！
        /// </summary>
        public string GlobalLanguage_PelaseChooseTwoStudents
        {
            get
            {
                return TryFindResource("GlobalLanguage_PelaseChooseTwoStudents").ToString();
            }
        }
        
        /// <summary>
        /// 全选
        /// </summary>
        public string GlobalLanguage_SelectAll
        {
            get
            {
                return TryFindResource("GlobalLanguage_SelectAll").ToString();
            }
        }
        /// <summary>
        /// 再次发送成功！
        /// </summary>
        public string GlobalLanguage_AgainSendSuccess
        {
            get
            {
                // This key is separate from GlobalLanguage_AgainReleasedSuccessfully.
                return TryFindResource("GlobalLanguage_AgainSendSuccess").ToString();
            }
        }
        /// <summary>
        /// 没有找到此任务的发布详情
        /// </summary>
        public string GlobalLanguage_PushDetailsNotFound
        {
            get
            {
                return TryFindResource("GlobalLanguage_PushDetailsNotFound").ToString();
            }
        }
        /// <summary>
        /// 允许重复作答
        /// </summary>
        public string GlobalLanguage_AllowRepeatedAnswer
        {
            get
            {
                return TryFindResource("GlobalLanguage_AllowRepeatedAnswer").ToString();
            }
        }
        /// <summary>
        /// 查看答题情况
        /// </summary>
        public string GlobalLanguage_AnswerContrast
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnswerContrast").ToString();
            }
        }
        /// <summary>
        /// 未作答
        /// </summary>
        public string GlobalLanguage_NoAnswer
        {
            get
            {
                return TryFindResource("GlobalLanguage_NoAnswer").ToString();
            }
        }
        /// <summary>
        /// 发回
        /// </summary>
        public string GlobalLanguage_SendBack
        {
            get
            {
                return TryFindResource("GlobalLanguage_SendBack").ToString();
            }
        }
        /// <summary>
        /// 显示姓名
        /// </summary>
        public string GlobalLanguage_ShowName
        {
            get
            {
                // GlobalLanguage_ShowName and GlobalLanguage_ConcealName are two entries, and no
                // toggle state is kept here.
                return TryFindResource("GlobalLanguage_ShowName").ToString();
            }
        }
        /// <summary>
        /// 分析
        /// </summary>
        public string GlobalLanguage_Analysis
        {
            get
            {
                // This key is distinct from GlobalLanguage_QusetionAnalysis and
                // GlobalLanguage_AnalyseQuestion, and each needs an entry in every dictionary.
                return TryFindResource("GlobalLanguage_Analysis").ToString();
            }
        }





        /// <summary>
        /// 自动选择
        /// </summary>
        public string GlobalLanguage_AutoSelect
        {
            get { return TryFindResource("GlobalLanguage_AutoSelect").ToString(); }
        }

        /// <summary>
        ///  上移
        /// </summary>
        public string GlobalLanguage_MoveUp
        {
            // The up and down captions are separate from the first-question and last-question
            // messages near the top of the class.
            get { return TryFindResource("GlobalLanguage_MoveUp").ToString(); }
        }

        /// <summary>
        /// 下移
        /// </summary>
        public string GlobalLanguage_MoveDown
        {
            get { return TryFindResource("GlobalLanguage_MoveDown").ToString(); }
        }

        /// <summary>
        /// 导入
        /// </summary>
        public string GlobalLanguage_ImportQuestion
        {
            get { return TryFindResource("GlobalLanguage_ImportQuestion").ToString(); }
        }

        /// <summary>
        /// 请选择题型:
        /// </summary>
        public string GlobalLanguage_PleaseSelectQuestionType
        {
            get
            {
                return TryFindResource("GlobalLanguage_PleaseSelectQuestionType").ToString();
            }
        }

        /// <summary>
        /// 隐藏姓名
        /// </summary>
        public string GlobalLanguage_ConcealName
        {
            get
            {
                return TryFindResource("GlobalLanguage_ConcealName").ToString();
            }
        }

        /// <summary>
        /// 填写评语
        /// </summary>
        public string GlobalLanguage_Correction
        {
            get
            {
                // This key differs from GlobalLanguage_CorrectionResult.
                return TryFindResource("GlobalLanguage_Correction").ToString();
            }
        }
        /// <summary>
        /// 解析:
        /// </summary>
        public string GlobalLanguage_AnswerOrAnalysis
        {
            get
            {
                return TryFindResource("GlobalLanguage_AnswerOrAnalysis").ToString();
            }
        }

        /// <summary>
        ///标准答案
        /// </summary>
        public string GlobalLanguage_StandardAnswer
        {
            get { return TryFindResource("GlobalLanguage_StandardAnswer").ToString(); }
        }

        /// <summary>
        /// 题目分析
        /// </summary>
        public string GlobalLanguage_QusetionAnalysis
        {
            get { return TryFindResource("GlobalLanguage_QusetionAnalysis").ToString(); }
        }

        /// <summary>
        /// 组内讨论:
        /// </summary>
        public string GlobalLanguage_GroupDiscussion
        {
            get
            {
                return TryFindResource("GlobalLanguage_GroupDiscussion").ToString();
            }
        }

        /// <summary>
        /// 添加选项
        /// </summary>
        public string GlobalLanguage_AddOptions
        {
            get
            {
                // GlobalLanguage_AddOptions and GlobalLanguage_PleaseAddOptions are separate keys.
                return TryFindResource("GlobalLanguage_AddOptions").ToString();
            }
        }
        /// <summary>
        /// 下载
        /// </summary>
        public string GlobalLanguage_Download
        {
            get
            {
                return TryFindResource("GlobalLanguage_Download").ToString();
            }
        }
        /// <summary>
        /// 下载失败
        /// </summary>
        public string GlobalLanguage_DownLoadFaile
        {
            get
            {
                return TryFindResource("GlobalLanguage_DownLoadFaile").ToString();
            }
        }
        /// <summary>
        /// 图片
        /// </summary>
        public string GlobalLanguage_Picture
        {
            get
            {
                // GlobalLanguage_Picture and GlobalLanguage_PictureFile are read independently.
                return TryFindResource("GlobalLanguage_Picture").ToString();
            }
        }
        /// <summary>
        /// 文本
        /// </summary>
        public string GlobalLanguage_Text
        {
            get
            {
                return TryFindResource("GlobalLanguage_Text").ToString();
            }
        }

        /// <summary>
        /// 音频视频
        /// </summary>
        public string GlobalLanguage_VideoAndAudio
        {
            get
            {
                return TryFindResource("GlobalLanguage_VideoAndAudio").ToString();
            }
        }

        /// <summary>
        /// 动画
        /// </summary>
        public string GlobalLanguage_Animation
        {
            get
            {
                return TryFindResource("GlobalLanguage_Animation").ToString();
            }
        }
        /// <summary>
        /// 影音
        /// </summary>
        public string GlobalLanguage_Painting
        {
            get
            {
                return TryFindResource("GlobalLanguage_Painting").ToString();
            }
        }

        /// <summary>
        /// 连接
        /// </summary>
        public string GlobalLanguage_Hyperlink
        {
            get
            {
                return TryFindResource("GlobalLanguage_Hyperlink").ToString();
            }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string GlobalLanguage_FileSize
        {
            get
            {
                // Only the label is returned. No file is inspected and no size is computed or
                // formatted here.
                return TryFindResource("GlobalLanguage_FileSize").ToString();
            }
        }
        /// <summary>
        ///  创建题目列表
        /// </summary>
        public string GlobalLanguage_CreatQuestion
        {
            get { return TryFindResource("GlobalLanguage_CreatQuestion").ToString(); }
        }
        /// <summary>
        /// 年级
        /// </summary>
        public string GlobalLanguage_Grade
        {
            // This key is separate from GlobalLanguage_SelGrade.
            get { return TryFindResource("GlobalLanguage_Grade").ToString(); }
        }

        /// <summary>
        /// 再次发布
        /// </summary>
        public string GlobalLanguage_RePush
        {
            get { return TryFindResource("GlobalLanguage_RePush").ToString(); }
        }

        /// <summary>
        /// 正在加载数据...
        /// </summary>
        public string GlobalLanguage_LoadingData
        {
            get { return TryFindResource("GlobalLanguage_LoadingData").ToString(); }
        }


        public string GlobalLanguage_Lorlatia
        {
            get
            {
                return TryFindResource("GlobalLanguage_Lorlatia").ToString();
            }
        }

        /// <summary>
        ///此作业已退回
        /// </summary>
        public string GlobalLanguage_SentBack
        {
            get
            {
                return TryFindResource("GlobalLanguage_SentBack").ToString();
            }
        }

        /// <summary>
        /// 更改学生
        /// </summary>
        public string GlobalLanguage_ChangeStudent
        {
            get
            {
                return TryFindResource("GlobalLanguage_ChangeStudent").ToString();
            }
        }

        /// <summary>
        /// 离线预览不能使用此功能
        /// </summary>
        public string GlobalLanguage_OffLineCanotUse
        {
            get
            {
                return TryFindResource("GlobalLanguage_OffLineCanotUse").ToString();
            }
        }

        /// <summary>
        /// 首题
        /// </summary>
        public string GlobalLanguage_FirstQuestion
        {
            get
            {
                return TryFindResource("GlobalLanguage_FirstQuestion").ToString();
            }
        }
        /// <summary>
        /// 尾题
        /// </summary>
        public string GlobalLanguage_LastQuestion
        {
            get
            {
                return TryFindResource("GlobalLanguage_LastQuestion").ToString();
            }
        }
        /// <summary>
        /// 跳转至:
        /// </summary>
        public string GlobalLanguage_AdvanceTo
        {
            get
            {
                return TryFindResource("GlobalLanguage_AdvanceTo").ToString();
            }
        }

        /// <summary>
        /// 作者
        /// </summary>
        public string GlobalLanguage_Author
        {
            get
            {
                return TryFindResource("GlobalLanguage_Author").ToString();
            }
        }

        /// <summary>
        /// 作业
        /// </summary>
        public string GlobalLanguage_Homework
        {
            get
            {
                // Keys are compared case-sensitively, so GlobalLanguage_Homework here and
                // GlobalLanguage_HomeWork further down are two different entries, and both must
                // exist.
                return TryFindResource("GlobalLanguage_Homework").ToString();
            }
        }
        /// <summary>
        /// 退出现全屏
        /// </summary>
        public string GlobalLanguage_UnFullScreen
        {
            get { return TryFindResource("GlobalLanguage_UnFullScreen").ToString(); }
        }

        /// <summary>
        /// 打开第三方应用失败，请检查是否正确安装office软件
        /// </summary>
        public string GlobalLanguage_OfficeOpenError
        {
            get { return TryFindResource("GlobalLanguage_OfficeOpenError").ToString(); }
        }

        #endregion

        #region CourseWare

        /// <summary>
        /// 电脑1
        /// </summary>
        public string PrepareCenter_Group1
        {
            // This is element 0 of the Groups array below, so Groups[0] returns this text.
            get
            {
                return TryFindResource("PrepareCenter_Group1").ToString();
            }
        }

        /// <summary>
        /// 电脑2
        /// </summary>
        public string PrepareCenter_Group2
        {
            get
            {
                return TryFindResource("PrepareCenter_Group2").ToString();
            }
        }

        /// <summary>
        /// 电脑3
        /// </summary>
        public string PrepareCenter_Group3
        {
            get
            {
                return TryFindResource("PrepareCenter_Group3").ToString();
            }
        }

        /// <summary>
        /// 电脑4
        /// </summary>
        public string PrepareCenter_Group4
        {
            get
            {
                return TryFindResource("PrepareCenter_Group4").ToString();
            }
        }

        /// <summary>
        /// 电脑5
        /// </summary>
        public string PrepareCenter_Group5
        {
            get
            {
                return TryFindResource("PrepareCenter_Group5").ToString();
            }
        }

        /// <summary>
        /// 电脑6
        /// </summary>
        public string PrepareCenter_Group6
        {
            // This value becomes Groups[5], because array positions start at 0 while the key
            // numbers start at 1.
            get
            {
                return TryFindResource("PrepareCenter_Group6").ToString();
            }
        }

        /// <summary>
        /// 电脑7
        /// </summary>
        public string PrepareCenter_Group7
        {
            get
            {
                return TryFindResource("PrepareCenter_Group7").ToString();
            }
        }

        /// <summary>
        /// 电脑8
        /// </summary>
        public string PrepareCenter_Group8
        {
            get
            {
                return TryFindResource("PrepareCenter_Group8").ToString();
            }
        }

        /// <summary>
        /// 电脑9
        /// </summary>
        public string PrepareCenter_Group9
        {
            get
            {
                return TryFindResource("PrepareCenter_Group9").ToString();
            }
        }

        /// <summary>
        /// 电脑10
        /// </summary>
        public string PrepareCenter_Group10
        {
            get
            {
                return TryFindResource("PrepareCenter_Group10").ToString();
            }
        }

        /// <summary>
        /// 电脑11
        /// </summary>
        public string PrepareCenter_Group11
        {
            get
            {
                return TryFindResource("PrepareCenter_Group11").ToString();
            }
        }

        /// <summary>
        /// 电脑12
        /// </summary>
        public string PrepareCenter_Group12
        {
            get
            {
                return TryFindResource("PrepareCenter_Group12").ToString();
            }
        }

        /// <summary>
        /// 电脑13
        /// </summary>
        public string PrepareCenter_Group13
        {
            get
            {
                return TryFindResource("PrepareCenter_Group13").ToString();
            }
        }

        /// <summary>
        /// 电脑14
        /// </summary>
        public string PrepareCenter_Group14
        {
            get
            {
                return TryFindResource("PrepareCenter_Group14").ToString();
            }
        }

        /// <summary>
        /// 电脑15
        /// </summary>
        public string PrepareCenter_Group15
        {
            get
            {
                return TryFindResource("PrepareCenter_Group15").ToString();
            }
        }

        /// <summary>
        /// 电脑16
        /// </summary>
        public string PrepareCenter_Group16
        {
            get
            {
                return TryFindResource("PrepareCenter_Group16").ToString();
            }
        }

        /// <summary>
        /// 电脑17
        /// </summary>
        public string PrepareCenter_Group17
        {
            get
            {
                return TryFindResource("PrepareCenter_Group17").ToString();
            }
        }

        /// <summary>
        /// 电脑18
        /// </summary>
        public string PrepareCenter_Group18
        {
            get
            {
                return TryFindResource("PrepareCenter_Group18").ToString();
            }
        }

        /// <summary>
        /// 电脑19
        /// </summary>
        public string PrepareCenter_Group19
        {
            get
            {
                return TryFindResource("PrepareCenter_Group19").ToString();
            }
        }

        /// <summary>
        /// 电脑20
        /// </summary>
        public string PrepareCenter_Group20
        {
            // This value is Groups[19], the last of the 20 elements.
            get
            {
                return TryFindResource("PrepareCenter_Group20").ToString();
            }
        }

        /// <summary>
        /// 确认保存课件模板到备课中心？
        /// </summary>
        public string GlobalLanguage_SaveResourceTip
        {
            get
            {
                return TryFindResource("GlobalLanguage_SaveResourceTip").ToString();
            }
        }

        /// <summary>
        /// 老师分组
        /// </summary>
        public string[] Groups
        {
            get
            {
                // Each read builds a new 20-element array and performs 20 resource lookups, one
                // per group property. Any missing group key throws before the array is returned.
                // Element i holds PrepareCenter_Group(i+1); for example, Groups[4] is
                // PrepareCenter_Group5.
                return new string[]{
                    PrepareCenter_Group1,
                    PrepareCenter_Group2,
                    PrepareCenter_Group3,
                    PrepareCenter_Group4,
                    PrepareCenter_Group5,
                    PrepareCenter_Group6,
                    PrepareCenter_Group7,
                    PrepareCenter_Group8,
                    PrepareCenter_Group9,
                    PrepareCenter_Group10,
                    PrepareCenter_Group11,
                    PrepareCenter_Group12,
                    PrepareCenter_Group13,
                    PrepareCenter_Group14,
                    PrepareCenter_Group15,
                    PrepareCenter_Group16,
                    PrepareCenter_Group17,
                    PrepareCenter_Group18,
                    PrepareCenter_Group19,
                    PrepareCenter_Group20
                };
            }
        }

        /// <summary>
        /// 当前内存占用情况：
        /// </summary>
        public string GlobalLanguage_CurrentMemoryUsage
        {
            get
            {
                // Only the label is returned. No memory figure is measured or appended here.
                return TryFindResource("GlobalLanguage_CurrentMemoryUsage").ToString();
            }
        }

        /// <summary>
        /// 内存不足，请退出几何编辑器后下载内容或者杀死智课进程，请联系服务器人员
        /// </summary>
        public string GlobalLanguage_LowMemoryMsg
        {
            get
            {
                return TryFindResource("GlobalLanguage_LowMemoryMsg").ToString();
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        public string GlobalLanguage_ClearMemory
        {
            get
            {
                return TryFindResource("GlobalLanguage_ClearMemory").ToString();
            }
        }

        /// <summary>
        /// 禁止发送学科课件
        /// </summary>
        public string GlobalLanguage_WordForbiddenHint
        {
            get
            {
                return TryFindResource("GlobalLanguage_WordForbiddenHint").ToString();
            }
        }

        /// <summary>
        /// 抱歉,IOS系统暂不支持
        /// </summary>
        public string GlobalLanguage_IOSNotSupportted
        {
            get
            {
                return TryFindResource("GlobalLanguage_IOSNotSupportted").ToString();
            }
        }

        /// <summary>
        /// 无缓存
        /// </summary>
        public string GlobalLanguage_NoCache
        {
            get
            {
                return TryFindResource("GlobalLanguage_NoCache").ToString();
            }
        }
        /// <summary>
        /// 表格
        /// </summary>
        public string GlobalLanguage_Table
        {
            get
            {
                return TryFindResource("GlobalLanguage_Table").ToString();
            }
        }

        /// <summary>
        /// 拍摄设备ID初始化失败，请检查是否已经联接拍摄设备
        /// </summary>
        public string GlobalLanguage_CanNotInitScanCapture
        {
            get
            {
                return TryFindResource("GlobalLanguage_CanNotInitScanCapture").ToString();
            }
        }

        /// <summary>
        /// 知识点/文前
        /// </summary>
        public string GlobalLanguage_Preface
        {
            get
            {
                return TryFindResource("GlobalLanguage_Preface").ToString();
            }
        }

        /// <summary>
        /// 微视频
        /// </summary>
        public string GlobalLanguage_MicroVedio
        {
            get
            {
                return TryFindResource("GlobalLanguage_MicroVedio").ToString();
            }
        }

        /// <summary>
        /// 微课/微视频
        /// </summary>
        public string GlobalLanguage_MicroVedio1
        {
            get
            {
                // The trailing digit separates this key from GlobalLanguage_MicroVedio above.
                return TryFindResource("GlobalLanguage_MicroVedio1").ToString();
            }
        }

        /// <summary>
        /// 相关习题
        /// </summary>
        public string GlobalLanguage_RelatedExercises
        {
            get
            {
                return TryFindResource("GlobalLanguage_RelatedExercises").ToString();
            }
        }

        /// <summary>
        /// 课堂活动
        /// </summary>
        public string GlobalLanguage_ClassRoomActivity
        {
            get
            {
                return TryFindResource("GlobalLanguage_ClassRoomActivity").ToString();
            }
        }

        /// <summary>
        /// 相关资源
        /// </summary>
        public string GlobalLanguage_SubsidiaryResources
        {
            get
            {
                return TryFindResource("GlobalLanguage_SubsidiaryResources").ToString();
            }
        }

        /// <summary>
        /// 课前学
        /// </summary>
        public string GlobalLanguage_LearningBefore
        {
            get
            {
                return TryFindResource("GlobalLanguage_LearningBefore").ToString();
            }
        }

        public string GlobalLanguage_HomeWork
        {
            get
            {
                // This differs from GlobalLanguage_Homework only in the case of one letter.
                // Because string keys match case-sensitively, it is a separate lookup.
                return TryFindResource("GlobalLanguage_HomeWork").ToString();
            }
        }

        /// <summary>
        /// 不支持手写批阅
        /// </summary>
        public string GlobalLanguage_NotSupportHandwrite
        {
            get
            {
                return TryFindResource("GlobalLanguage_NotSupportHandwrite").ToString();
            }
        }

        /// <summary>
        /// 行课记录logo展示
        /// </summary>
        public string CourseWare_bookLogo
        {
            get
            {
                // The value always comes back as text through ToString. If the resource under this
                // key is not a string, the caller receives that object's ToString output, not the
                // object itself.
                return TryFindResource("CourseWare_bookLogo").ToString();
            }
        }

        /// <summary>
        /// 观看时长
        /// </summary>
        public string GlobalLanguage_Watchtime
        {
            get
            {
                // This is a label only. No duration is read or formatted here.
                return TryFindResource("GlobalLanguage_Watchtime").ToString();
            }
        }


        /// <summary>
        /// 栏目目录下不能创建更多的子目
        /// </summary>
        public string GlobalLanguage_MaxFolderHave {
            get { return TryFindResource("GlobalLanguage_MaxFolderHave").ToString(); }
        }

        /// <summary>
        /// 自定义栏目不能为空
        /// </summary>
        public string GlobalLanguage_DiyFolder {
            get { return TryFindResource("GlobalLanguage_DiyFolder").ToString(); }
        }

        /// <summary>
        /// 网络课件不能重新发送
        /// </summary>
        public string GlobalLanguage_OfflineCantPush{
            // This key is distinct from GlobalLanguage_CantPushOffline, despite the shared words.
            get { return TryFindResource("GlobalLanguage_OfflineCantPush").ToString(); }
        }

        #endregion

        #region 教学预览云端预览
        /// <summary>
        /// 今天
        /// </summary>
        public string GlobalLanguage_Today
        {
            // Only the label is returned. No date range is computed for today, the last seven days
            // or a month.
            get { return TryFindResource("GlobalLanguage_Today").ToString(); }
        }

        /// <summary>
        /// 最近7天
        /// </summary>
        public string GlobalLanguage_Last7days
        {
            get { return TryFindResource("GlobalLanguage_Last7days").ToString(); }
        }

        /// <summary>
        /// 一个月
        /// </summary>
        public string GlobalLanguage_OneMonth
        {
            get { return TryFindResource("GlobalLanguage_OneMonth").ToString(); }
        }

        #endregion

        #region 习题中心
        /// <summary>
        /// 请在左侧栏选择课本！
        /// </summary>
        public string GlobalLanguage_SelectTextBook
        {
            // The #region directive is editor-only, so this block and the earlier region of the
            // same name form one class with one set of members.
            get { return TryFindResource("GlobalLanguage_SelectTextBook").ToString(); }
        }
       #endregion

        #region 备课 云盘
        /// <summary>
        /// 添加自定义课本！
        /// </summary>
        public string GlobalLanguage_AddCustomTextbooks
        {
            get { return TryFindResource("GlobalLanguage_AddCustomTextbooks").ToString(); }
        }

        /// <summary>
        /// 确定要移除此条资源吗？
        /// </summary>
        public string GlobalLanguage_IsSureReMove
        {
            // GlobalLanguage_IsSureReMove and GlobalLanguage_IsSureDelete are separate keys, one
            // for removing and one for deleting.
            get { return TryFindResource("GlobalLanguage_IsSureReMove").ToString(); }
        }

        /// <summary>
        /// 移除成功
        /// </summary>
        public string GlobalLanguage_ReMoveSuccess
        {
            // This key differs from GlobalLanguage_DeleteResourceSuccess, and each is looked up on
            // its own.
            get { return TryFindResource("GlobalLanguage_ReMoveSuccess").ToString(); }
        }

        

        /// <summary>
        /// 确定要刪除此条资源吗？
        /// </summary>
        public string GlobalLanguage_IsSureDelete
        {
            get { return TryFindResource("GlobalLanguage_IsSureDelete").ToString(); }
        }

        /// <summary>
        /// 刪除资源成功！
        /// </summary>
        public string GlobalLanguage_DeleteResourceSuccess
        {
            get { return TryFindResource("GlobalLanguage_DeleteResourceSuccess").ToString(); }
        }

        /// <summary>
        /// 此资源未收藏！
        /// </summary>
        public string GlobalLanguage_ResourceUnCollect
        {
            get { return TryFindResource("GlobalLanguage_ResourceUnCollect").ToString(); }
        }

        /// <summary>
        /// 请选择学生！
        /// </summary>
        public string GlobalLanguage_NoChoiceStudentTips
        {
            // This key is separate from GlobalLanguage_SelectStudents and
            // GlobalLanguage_ChoosedStudent.
            get { return TryFindResource("GlobalLanguage_NoChoiceStudentTips").ToString(); }
        }

        /// <summary>
        /// 请选择要移动到的栏目
        /// </summary>
        public string GlobalLanguage_SelectMoveCatalog
        {
            get { return TryFindResource("GlobalLanguage_SelectMoveCatalog").ToString(); }
        }

        /// <summary>
        /// 请选择要分享到的栏目
        /// </summary>
        public string GlobalLanguage_SelectShareCatalog
        {
            get { return TryFindResource("GlobalLanguage_SelectShareCatalog").ToString(); }
        }

        /// <summary>
        /// 批阅结果
        /// </summary>
        public string GlobalLanguage_CorrectionResult
        {
            get { return TryFindResource("GlobalLanguage_CorrectionResult").ToString(); }
        }


        /// <summary>
        /// 选项数量:
        /// </summary>
        public string GlobalLanguage_OptionsCount
        {
            get
            {
                // The label carries no number. The option count, if shown, is appended by the
                // caller.
                return TryFindResource("GlobalLanguage_OptionsCount").ToString();
            }
        }

        /// <summary>
        /// 请选择要发回修改的班级？
        /// </summary>
        public string GlobalLanguage_PleaseSelectRebackClass
        {
            get { return TryFindResource("GlobalLanguage_PleaseSelectRebackClass").ToString(); }
        }


        /// <summary>
        /// 栏目目录下不能创建更多的子目录
        /// </summary>
        public string GlobalLanguage_MaxFolderHaveResource {
            // This key is distinct from GlobalLanguage_MaxFolderHave earlier, and each must be
            // defined separately.
            get { return TryFindResource("GlobalLanguage_MaxFolderHaveResource").ToString(); }
        }

        #endregion

        #region 设备进入/离开 通知
        /// <summary>
        /// 已进入
        /// </summary>
        public string GlobalLanguage_DeviceConnected
        {
            // Only the fixed phrase is returned. A caller that shows which device joined adds the
            // device name itself.
            get { return TryFindResource("GlobalLanguage_DeviceConnected").ToString(); }
        }

        /// <summary>
        /// 已离开
        /// </summary>
        public string GlobalLanguage_DeviceDisconnect
        {
            get { return TryFindResource("GlobalLanguage_DeviceDisconnect").ToString(); }
        }
        /// <summary>
        /// 尚未分组，不能发布小组协作任务
        /// </summary>
        public string GlobalLanguage_No1GruopNoCollaborationTask
        {
            get { return TryFindResource("GlobalLanguage_No1GruopNoCollaborationTask").ToString(); }
        }

        /// <summary>
        /// 不限
        /// </summary>
        public string GlobalLanguage_NoLimit
        {
            get { return TryFindResource("GlobalLanguage_NoLimit").ToString(); }
        }

        /// <summary>
        /// 另存成功
        /// </summary>
        public string GlobalLanguage_SuccessSaveAs
        {
            get { return TryFindResource("GlobalLanguage_SuccessSaveAs").ToString(); }
        }

        /// <summary>
        /// 任务
        /// </summary>
        public string GlobalLanguage_Task
        {
            // GlobalLanguage_Task and TeachTaskPlayer_SubTask are separate keys.
            get { return TryFindResource("GlobalLanguage_Task").ToString(); }
        }

        /// <summary>
        /// 至
        /// </summary>
        public string GlobalLanguage_To
        {
            // This bare word is a different key from TeachTaskPlayer_ToFormat, which carries its
            // own placeholders.
            get { return TryFindResource("GlobalLanguage_To").ToString(); }
        }

        /// <summary>
        /// 切换任务类型后，已添加的内容将不再适用，是否切换？
        /// </summary>
        public string TeachTaskPlayer_ConfirmSwitchType
        {
            get { return TryFindResource("TeachTaskPlayer_ConfirmSwitchType").ToString(); }
        }

        /// <summary>
        /// -副本
        /// </summary>
        public string TeachTaskPlayer_CopyName
        {
            // Nothing trims the stored text, so any leading or trailing characters in the
            // dictionary entry stay in what the caller appends.
            get { return TryFindResource("TeachTaskPlayer_CopyName").ToString(); }
        }

        /// <summary>
        /// 当前任务没有修改
        /// </summary>
        public string TeachTaskPlayer_CurTaskWithoutModify
        {
            get { return TryFindResource("TeachTaskPlayer_CurTaskWithoutModify").ToString(); }
        }

        /// <summary>
        /// （显示）
        /// </summary>
        public string TeachTaskPlayer_Display
        {
            // TeachTaskPlayer_Display and TeachTaskPlayer_UnDisplay are independent entries, and
            // no visibility flag is read here.
            get { return TryFindResource("TeachTaskPlayer_Display").ToString(); }
        }

        /// <summary>
        /// 结束时间不能早于当前时间
        /// </summary>
        public string TeachTaskPlayer_EndTimeCantLessCurTime
        {
            // The getter compares no times. The rule appears only in the returned text.
            get { return TryFindResource("TeachTaskPlayer_EndTimeCantLessCurTime").ToString(); }
        }

        /// <summary>
        /// 结束时间不能早于开始时间
        /// </summary>
        public string TeachTaskPlayer_EndTimeCantLessStartTime
        {
            get { return TryFindResource("TeachTaskPlayer_EndTimeCantLessStartTime").ToString(); }
        }

        /// <summary>
        /// 几何画板任务至少需要一个几何画板
        /// </summary>
        public string TeachTaskPlayer_GeoPanelNeedOne
        {
            // The getter counts nothing. The minimum stated in the message exists only in the
            // dictionary text.
            get { return TryFindResource("TeachTaskPlayer_GeoPanelNeedOne").ToString(); }
        }

        /// <summary>
        /// 微课任务至少需要引用一个微课
        /// </summary>
        public string TeachTaskPlayer_MicroCurriculumTaskRefReq
        {
            get { return TryFindResource("TeachTaskPlayer_MicroCurriculumTaskRefReq").ToString(); }
        }

        /// <summary>
        /// 思维导图任务至少需要一个思维导图
        /// </summary>
        public string TeachTaskPlayer_MindMapTaskRequires
        {
            get { return TryFindResource("TeachTaskPlayer_MindMapTaskRequires").ToString(); }
        }

        /// <summary>
        /// 资源任务至少需要一个资源
        /// </summary>
        public string TeachTaskPlayer_ResTaskLeast1Res
        {
            get { return TryFindResource("TeachTaskPlayer_ResTaskLeast1Res").ToString(); }
        }

        /// <summary>
        /// 另存失败：
        /// </summary>
        public string TeachTaskPlayer_SaveAsFail4
        {
            // The digit is part of the literal key, so the dictionary entry must end in the same
            // digit.
            get { return TryFindResource("TeachTaskPlayer_SaveAsFail4").ToString(); }
        }

        /// <summary>
        /// 保存失败：
        /// </summary>
        public string TeachTaskPlayer_SaveFail
        {
            get { return TryFindResource("TeachTaskPlayer_SaveFail").ToString(); }
        }

        /// <summary>
        /// 请至少选择一个班级
        /// </summary>
        public string TeachTaskPlayer_SelectLeastOneClass
        {
            get { return TryFindResource("TeachTaskPlayer_SelectLeastOneClass").ToString(); }
        }

        /// <summary>
        /// 子任务
        /// </summary>
        public string TeachTaskPlayer_SubTask
        {
            get { return TryFindResource("TeachTaskPlayer_SubTask").ToString(); }
        }

        /// <summary>
        /// 子任务标题不能为空
        /// </summary>
        public string TeachTaskPlayer_SubTaskTitleCantEmpty
        {
            get { return TryFindResource("TeachTaskPlayer_SubTaskTitleCantEmpty").ToString(); }
        }

        /// <summary>
        /// 标题不能超过20个字
        /// </summary>
        public string TeachTaskPlayer_SubTaskTitleMax20
        {
            // Nothing measures the title. The limit of 20 appears only in the returned text.
            get { return TryFindResource("TeachTaskPlayer_SubTaskTitleMax20").ToString(); }
        }

        /// <summary>
        /// 任务描述不能超过1000个字
        /// </summary>
        public string TeachTaskPlayer_TaskDescriptionMax1000
        {
            get { return TryFindResource("TeachTaskPlayer_TaskDescriptionMax1000").ToString(); }
        }

        /// <summary>
        /// 任务名称不能为空
        /// </summary>
        public string TeachTaskPlayer_TaskNameIsEmpty
        {
            // TeachTaskPlayer_TaskNameIsEmpty and TeachTaskPlayer_TaskTitleCantEmpty are two
            // separate entries.
            get { return TryFindResource("TeachTaskPlayer_TaskNameIsEmpty").ToString(); }
        }

        /// <summary>
        /// 任务标题不能为空
        /// </summary>
        public string TeachTaskPlayer_TaskTitleCantEmpty
        {
            get { return TryFindResource("TeachTaskPlayer_TaskTitleCantEmpty").ToString(); }
        }

        /// <summary>
        /// 子任务的类型为“{0}”，与任务类型不一致，是否将任务类型改为“{0}”？
        /// </summary>
        public string TeachTaskPlayer_TaskTypeNotSameTips
        {
            // The same {0} slot can appear more than once in a format string. With text like the
            // summary, string.Format(text, "A") puts A in both places from one argument.
            get { return TryFindResource("TeachTaskPlayer_TaskTypeNotSameTips").ToString(); }
        }

        /// <summary>
        /// 测验任务至少需要一份试卷
        /// </summary>
        public string TeachTaskPlayer_TestTaskRequire
        {
            get { return TryFindResource("TeachTaskPlayer_TestTaskRequire").ToString(); }
        }

        /// <summary>
        /// 活动时间短于作答时间
        /// </summary>
        public string TeachTaskPlayer_TimeLessAnswerTime
        {
            get { return TryFindResource("TeachTaskPlayer_TimeLessAnswerTime").ToString(); }
        }

        /// <summary>
        /// {0} 至 {1}
        /// </summary>
        public string TeachTaskPlayer_ToFormat
        {
            // This is a two-slot template. string.Format(text, "A", "B") fills {0} with A and {1}
            // with B, and whatever separator the stored text holds stays between them.
            get { return TryFindResource("TeachTaskPlayer_ToFormat").ToString(); }
        }

        /// <summary>
        /// （隐藏）
        /// </summary>
        public string TeachTaskPlayer_UnDisplay
        {
            get { return TryFindResource("TeachTaskPlayer_UnDisplay").ToString(); }
        }

        /// <summary>
        /// 最多可选项数应为正整数
        /// </summary>
        public string TeachTaskPlayer_VoteChoiceShouldInt
        {
            get { return TryFindResource("TeachTaskPlayer_VoteChoiceShouldInt").ToString(); }
        }

        /// <summary>
        /// {0}的第{1}个选项不能超过200个字
        /// </summary>
        public string TeachTaskPlayer_VoteItemLengthTips
        {
            // This template needs two arguments. string.Format(text, "A", 3) names A and option 3,
            // while string.Format(text, "A") throws FormatException because {1} has no value.
            get { return TryFindResource("TeachTaskPlayer_VoteItemLengthTips").ToString(); }
        }

        /// <summary>
        /// 最多可选项数不能大于选项个数
        /// </summary>
        public string TeachTaskPlayer_VoteMultChoiceCantGreate
        {
            get { return TryFindResource("TeachTaskPlayer_VoteMultChoiceCantGreate").ToString(); }
        }

        /// <summary>
        /// 最多可选项数填写有误
        /// </summary>
        public string TeachTaskPlayer_VoteNumbChoiceErr
        {
            get { return TryFindResource("TeachTaskPlayer_VoteNumbChoiceErr").ToString(); }
        }

        /// <summary>
        /// 投票选项内容不能为空
        /// </summary>
        public string TeachTaskPlayer_VoteOptionContentCantEmpty
        {
            get { return TryFindResource("TeachTaskPlayer_VoteOptionContentCantEmpty").ToString(); }
        }

        /// <summary>
        /// 投票主题不能为空
        /// </summary>
        public string TeachTaskPlayer_VoteSubjectCantEmpty
        {
            get { return TryFindResource("TeachTaskPlayer_VoteSubjectCantEmpty").ToString(); }
        }

        /// <summary>
        /// 您的授课班级
        /// </summary>
        public string TeachTaskPlayer_YourTeachClass
        {
            get { return TryFindResource("TeachTaskPlayer_YourTeachClass").ToString(); }
        }

        #region Read by RalmeNix.Topic
        /// <summary>
        /// GlobalLanguage_DeleteSuccess, GlobalLanguage_DeletePPTSuccess and
        /// GlobalLanguage_DeleteCommentSuccess are three separate keys.
        /// </summary>
        public string GlobalLanguage_DeleteSuccess
        {
            get { return TryFindResource("GlobalLanguage_DeleteSuccess").ToString(); }
        }

        public string GlobalLanguage_EvaluationSuccess
        {
            get { return TryFindResource("GlobalLanguage_EvaluationSuccess").ToString(); }
        }

        public string GlobalLanguage_Me
        {
            get { return TryFindResource("GlobalLanguage_Me").ToString(); }
        }

        public string GlobalLanguage_SelectStudents
        {
            get { return TryFindResource("GlobalLanguage_SelectStudents").ToString(); }
        }

        public string Topic_AddSuggestSuccess
        {
            // The Topic_ prefix is part of the literal, so dictionaries must carry entries under
            // this prefix as well as GlobalLanguage_.
            get { return TryFindResource("Topic_AddSuggestSuccess").ToString(); }
        }

        public string Topic_ConfirmDeleteReply
        {
            // This key is distinct from GlobalLanguage_ConfirmDeleteReply, and both must be
            // defined.
            get { return TryFindResource("Topic_ConfirmDeleteReply").ToString(); }
        }

        public string Topic_Empty7
        {
            // The digit belongs to the key literal and must match the dictionary entry exactly.
            get { return TryFindResource("Topic_Empty7").ToString(); }
        }

        public string Topic_InputReplyContent
        {
            get { return TryFindResource("Topic_InputReplyContent").ToString(); }
        }
        #endregion

        #region Read by RalmeNix.PrepareCenter
        /// <summary>
        /// 请先关闭已打开的Office文档
        /// </summary>
        public string GlobalLanguage_CloseOfficeDocFirst
        {
            get { return TryFindResource("GlobalLanguage_CloseOfficeDocFirst").ToString(); }
        }

        /// <summary>
        /// Office正在处理，请稍候
        /// </summary>
        public string GlobalLanguage_OfficeIsProgressingWait
        {
            get { return TryFindResource("GlobalLanguage_OfficeIsProgressingWait").ToString(); }
        }

        /// <summary>
        /// 确定删除“{0}”吗？
        /// </summary>
        public string PrepareCenter_DeletePPT
        {
            // The {0} slot takes the name to show. string.Format(text, "A") produces the prompt
            // naming A.
            get { return TryFindResource("PrepareCenter_DeletePPT").ToString(); }
        }

        /// <summary>
        /// 删除成功
        /// </summary>
        public string GlobalLanguage_DeletePPTSuccess
        {
            get { return TryFindResource("GlobalLanguage_DeletePPTSuccess").ToString(); }
        }

        /// <summary>
        /// 跳过
        /// </summary>
        public string GlobalLanguage_Skip
        {
            get { return TryFindResource("GlobalLanguage_Skip").ToString(); }
        }

        /// <summary>
        /// 共{0}个班级可选择授课任务
        /// </summary>
        public string PrepareCenter_SelectTaskTeachClass
        {
            // This is a one-slot template for a count; string.Format(text, 5) puts 5 in place of
            // {0}.
            get { return TryFindResource("PrepareCenter_SelectTaskTeachClass").ToString(); }
        }

        /// <summary>
        /// 选择授课任务
        /// </summary>
        public string PrepareCenter_SelectTeachTask
        {
            get { return TryFindResource("PrepareCenter_SelectTeachTask").ToString(); }
        }

        /// <summary>
        /// 自动发布任务失败：
        /// </summary>
        public string PrepareCenter_AutoPublishTaskFail
        {
            // Only the leading text is returned. Any failure detail after it must be appended by
            // the caller.
            get { return TryFindResource("PrepareCenter_AutoPublishTaskFail").ToString(); }
        }

        /// <summary>
        /// 已按其他方式分组，是否更改？
        /// </summary>
        public string PrepareCenter_GroupExist
        {
            get { return TryFindResource("PrepareCenter_GroupExist").ToString(); }
        }

        /// <summary>
        /// 是否保存对设置的修改？
        /// </summary>
        public string PrepareCenter_SaveConfigModify
        {
            get { return TryFindResource("PrepareCenter_SaveConfigModify").ToString(); }
        }
        #endregion

        /// <summary>
        /// 评论失败，请重试
        /// </summary>
        public string GlobalLanguage_CommentFailRetry
        {
            get { return TryFindResource("GlobalLanguage_CommentFailRetry").ToString(); }
        }

        /// <summary>
        /// 评论成功
        /// </summary>
        public string GlobalLanguage_CommentSuccess
        {
            get { return TryFindResource("GlobalLanguage_CommentSuccess").ToString(); }
        }

        /// <summary>
        /// 确定要删除这条回复吗？
        /// </summary>
        public string GlobalLanguage_ConfirmDeleteReply
        {
            get { return TryFindResource("GlobalLanguage_ConfirmDeleteReply").ToString(); }
        }

        /// <summary>
        /// 删除评论失败
        /// </summary>
        public string GlobalLanguage_DeleteCommentFail
        {
            get { return TryFindResource("GlobalLanguage_DeleteCommentFail").ToString(); }
        }

        /// <summary>
        /// 删除评论成功
        /// </summary>
        public string GlobalLanguage_DeleteCommentSuccess
        {
            get { return TryFindResource("GlobalLanguage_DeleteCommentSuccess").ToString(); }
        }

        /// <summary>
        /// 请至少选择两名学生
        /// </summary>
        public string GlobalLanguage_Least2Students
        {
            get { return TryFindResource("GlobalLanguage_Least2Students").ToString(); }
        }

        /// <summary>
        /// 操作失败
        /// </summary>
        public string GlobalLanguage_OperationFail
        {
            // GlobalLanguage_OperationFail and GlobalLanguage_OperationSuccessful are independent
            // entries.
            get { return TryFindResource("GlobalLanguage_OperationFail").ToString(); }
        }

        /// <summary>
        /// 操作成功
        /// </summary>
        public string GlobalLanguage_OperationSuccessful
        {
            get { return TryFindResource("GlobalLanguage_OperationSuccessful").ToString(); }
        }

        /// <summary>
        /// 删除失败，请重试
        /// </summary>
        public string GlobalLanguage_DeleteFailRetry
        {
            // This key is separate from GlobalLanguage_DeleteCommentFail.
            get { return TryFindResource("GlobalLanguage_DeleteFailRetry").ToString(); }
        }

        /// <summary>
        /// 系统繁忙
        /// </summary>
        public string GlobalLanguage_SystemBusy
        {
            // Like every string property in the class, this one has no setter. Its text changes
            // only when the dictionary entry under this key changes, and bound UI sees that only
            // after PropertyChanged is raised.
            get { return TryFindResource("GlobalLanguage_SystemBusy").ToString(); }
        }

        #endregion
    }
}
