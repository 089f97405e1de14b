namespace RalmeNix.JsonModel.Message.SendControlMessage {

    using global::System.Collections.Generic;
    using MelroRex.LaunchUtils;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Vote;

    #region 请求
    /// <summary>
    /// Single request shape for all classroom control messages; which optional sub-objects are read
    /// depends on messageType.
    /// </summary>
    [Portal (ProtalName = "sendControlMessage")]
    public class SendControlMessageReq: IReqBase {
        /// <summary>
        ///     消息类型 :
        ///     1：推送作业 =GetHomework(0)
        ///     2：推送习题 =GetExercises(1)
        ///     3：锁屏 =Lockscreen(2)
        ///     4：翻书=OpenBook(3)
        ///     5：推送消息 =EndExercises(4)
        ///     6：解锁屏=UnLockscreen(5)
        ///     7：推送普通消息 =PushCommonMessage(6)
        ///     8：推送课件更新消息 =UpdateCourseware(7)
        ///     9：推送做题完成消息 =HomeworkReadOver(8)
        ///     10：发送上课举手消息 =StartHandsUp(9)
        ///     11：发送取消举手消息 =StopHandsUp(10)
        ///     12：退出消息推送 =LoginOut(11)
        ///     13：学生手机开始投屏 = StartExciseProjection(12)
        ///     14：学生手机结束投屏 = EndExciseProjection(13)
        ///     15：教师手机推送同步翻书消息=StartSyncBookPage(14)
        ///     16：教师手机推送结束同步翻书消息 = EndSyncBookPage(15)
        ///     17：投屏开始通知 = StartProjection(16)
        ///     18：投屏关闭通知 = EndProjection(17)
        ///     19：推送作业退回消息=SendBackExcise(18)
        ///     20：推送内容评价退回=SendBackEvaluate(19)
        ///     21：开始投票消息=StartVote(20)
        ///     22：结束投票消息=EndVote(21)
        ///     23：教师手机确认分组消息=ConfirmGrouping(22)
        ///     24：初始化课堂话题专题=InitGroupTopic(23)
        ///     25：开始课堂话题课堂抢答=StartGroupTopic(24)
        ///     26：结束课堂话题课堂抢答=EndGroupTopic(25)
        ///     27：推送启动备课端消息 =PushPrepareLessnon(26)
        ///     28：推送学习资源消息 =PushResource(27)
        ///     29：教师端强制迫使学生段退出登录
        ///     =TeachForceLoginOut(28)
        ///     30：推送话题消息 =Topic(29)
        ///     31：启动课堂广播 =StartScreenbroadcast(30)
        ///     32：课堂广播结束 =EndScreenbroadcast(31)
        /// 
        /// 
        /// 推送思维导图信息 =PushMindMap(32)
        /// 推送微课 =PushMicroCourse(33)
        /// 平板的结果手机教师端的横竖屏切换=SYCNPADTurnPageContorl(34)
        /// 拍屏开始通知=StartPhotoScreen(35)
        /// 拍屏结束通知=EndPhotoScreen(36)
        /// 显示桌面=ShowDesk(37)
        /// 显示课件=ShowCourseware(38)
        /// 显示资源=ShowBook(39)
        /// 倒计时结束 = EndTimer(40)
        /// 倒计时开始(包含暂停/播放/重新计算)
        /// StartTimer = 41
        /// PauseTimer = 42
        /// ContinueTimer = 43
        /// 打开倒计时
        /// OpenTimer = 44
        /// StopTimer = 45
        /// 打开绑定资源
        /// OpenLinkResource = 46
        /// 推送绑定的学习资源
        /// PushLinkResource = 47
        /// 发送层翻页指令
        /// LAYERTURNPAGE = 48
        /// 任务展开
        /// ExpandTask=49
        /// </summary>
        public enum MessageTypeEnum
        {
            /// <summary>
            /// The wire value is the EnumDescription text, not the enum ordinal; values start at
            /// "1", so GetHomework (ordinal 0) is sent as "1".
            /// </summary>
            [EnumDescription("1")]
            GetHomework,

            [EnumDescription("2")]
            GetExercises,

            [EnumDescription("3")]
            Lockscreen,

            [EnumDescription("4")]
            OpenBook,

            [EnumDescription("5")]
            EndExercises,

            [EnumDescription("6")]
            UnLockscreen,

            [EnumDescription("7")]
            PushCommonMessage,

            [EnumDescription("8")]
            UpdateCourseware,

            [EnumDescription("9")]
            HomeworkReadOver,

            [EnumDescription("10")]
            StartHandsUp,
            [EnumDescription("11")]
            StopHandsUp,

            [EnumDescription("12")]
            LoginOut,

            [EnumDescription("13")]
            StartExciseProjection,

            [EnumDescription("14")]
            EndExciseProjection,

            [EnumDescription("15")]
            StartSyncBookPage,

            [EnumDescription("16")]
            EndSyncBookPage,

            [EnumDescription("17")]
            StartProjection,

            [EnumDescription("18")]
            EndProjection,

            [EnumDescription("19")]
            SendBackExcise,

            [EnumDescription("20")]
            SendBackEvaluate,

            [EnumDescription("21")]
            StartVote,

            [EnumDescription("22")]
            EndVote,

            [EnumDescription("23")]
            ConfirmGrouping,

            [EnumDescription("24")]
            InitGroupTopic,

            [EnumDescription("25")]
            StartGroupTopic,

            [EnumDescription("26")]
            EndGroupTopic,

            [EnumDescription("27")]
            PushPrepareLessnon,

            [EnumDescription("28")]
            PushResource,

            [EnumDescription("29")]
            TeachForceLoginOut,

            [EnumDescription("30")]
            Topic,

            [EnumDescription("31")]
            StartScreenbroadcast,
            [EnumDescription("32")]
            EndScreenbroadcast,

            /// <summary>
            /// Wire values jump from "32" to "42" here; members past this point do not follow the
            /// enum order.
            /// </summary>
            [EnumDescription("42")]
            PushMindMap,

            [EnumDescription("67")]
            PushMicroCourse,

            [EnumDescription("68")]
            SYCNPADTurnPageContorl,

            [EnumDescription("69")]
            StartPhotoScreen,

            [EnumDescription("70")]
            EndPhotoScreen,

            [EnumDescription("71")]
            ShowDesk,

            [EnumDescription("72")]
            ShowCourseware,

            [EnumDescription("73")]
            ShowBook,

            [EnumDescription("74")]
            EndTimer,

            /// <summary>
            /// Timer values are not in member order: StartTimer "75", OpenTimer "76", StopTimer
            /// "78", PauseTimer "80", ContinueTimer "81". Reordering members does not change them,
            /// but editing a description does.
            /// </summary>
            [EnumDescription("75")]
            StartTimer,

            [EnumDescription("80")]
            PauseTimer,

            [EnumDescription("81")]
            ContinueTimer,

            [EnumDescription("76")]
            OpenTimer,

            [EnumDescription("78")]
            StopTimer,

            /// <summary>
            /// OpenLinkResource is "77", LAYERTURNPAGE "79" and PushLinkResource "82", again out of
            /// member order.
            /// </summary>
            [EnumDescription("77")]
            OpenLinkResource,

            [EnumDescription("82")]
            PushLinkResource,

            [EnumDescription("79")]
            LAYERTURNPAGE,
            [EnumDescription("83")]
            ExpandTask,
            /// <summary>
            /// Later values skip numbers ("85", "88", "91"); any new member needs a value not
            /// already used above.
            /// </summary>
            [EnumDescription("85")]
            RandomName,
            [EnumDescription("88")]
            CommentHandled,
            [EnumDescription("91")]
            RandomNameOperator,
            [EnumDescription("93")]
            closeClockWindow,
            [EnumDescription("98")]
            finishClass,
            [EnumDescription("99")]
            forceLoginOut,
            [EnumDescription("111")]
            pushPrepare,
            [EnumDescription("112")]
            pushPromo,
            [EnumDescription("113")]
            pushTask,
            // The remote control's commands to this desktop (XmppService) under the declared
            // members for the same message.
            [EnumDescription("70")]
            closePhotoWin = EndPhotoScreen,
            [EnumDescription("11")]
            closeRaiseHandsWin = StopHandsUp,
            [EnumDescription("88")]
            commentRuslt = CommentHandled,
            [EnumDescription("74")]
            endTime = EndTimer,
            [EnumDescription("6")]
            lockScreenClose = UnLockscreen,
            [EnumDescription("3")]
            lockScreenStart = Lockscreen,
            [EnumDescription("76")]
            openClockWindow = OpenTimer,
            [EnumDescription("72")]
            openCourseware = ShowCourseware,
            [EnumDescription("69")]
            openPhotoWin = StartPhotoScreen,
            [EnumDescription("10")]
            openRaiseHandsWin = StartHandsUp,
            [EnumDescription("73")]
            openResourceInfo = ShowBook,
            [EnumDescription("71")]
            openTeachCenter = ShowDesk,
            [EnumDescription("75")]
            setTime = StartTimer,
            [EnumDescription("81")]
            startTime = ContinueTimer,
            [EnumDescription("15")]
            syncBook = StartSyncBookPage,
            [EnumDescription("91")]
            syncFileClose = RandomNameOperator,
            [EnumDescription("79")]
            turnPage = LAYERTURNPAGE,
            [EnumDescription("80")]
            waitTime = PauseTimer,
            // What this desktop sends to the students under the declared members for the same
            // message: ending the paper's answering, the tablets' synced page turning, a student's
            // projection taken or dropped, the students picked by random name.
            [EnumDescription("5")]
            MT_STOPEXERCISE = EndExercises,
            [EnumDescription("15")]
            PAGETURNING = StartSyncBookPage,
            [EnumDescription("16")]
            STOPPAGETURNING = EndSyncBookPage,
            [EnumDescription("17")]
            SINGLESTUDENTPROJECTION = StartProjection,
            [EnumDescription("18")]
            CANCELSINGLESTUDENTPROJECTION = EndProjection,
            [EnumDescription("85")]
            NAMEPICK_CICK_STUDENT = RandomName
        }


        /// <summary>
        /// Sent as the description text: Student "1", WhiteBoardController "2", Teacher "3".
        /// </summary>
        public enum RecipientTypeEnum
        {
            [EnumDescription("1")]
            Student,
            [EnumDescription("2")]
            WhiteBoardController,
            [EnumDescription("3")]
            Teacher,

            // The whole class, a group, one student, the class's groups: which students is told
            // by groupIds/studentIdList, the recipient type is the students.
            [EnumDescription("1")]
            ALL = Student,
            [EnumDescription("1")]
            GROUP = Student,
            [EnumDescription("1")]
            INDIVIDUAL = Student,
            [EnumDescription("1")]
            RT_CLASSGROUP = Student
        }

        /// <summary>
        ///消息类型
        /// </summary>
        public string messageType { get; set; }

        /// <summary>
        ///班级id
        ///推送班级需要的字段
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        ///是否需要回执 1需要回执，默认需要回执
        /// </summary>
        public string needReceipt { get; set; }

        /// <summary>
        ///labId
        /// </summary>
        public string teacherId { get; set; }

        /// <summary>
        ///消息接收者类型(1：学生，2：白板控制端"设备",3:教师)
        /// </summary>
        public string recipientType { get; set; }

        /// <summary>
        ///分组groupIds(多个逗号隔开)
        /// </summary>
        public string groupIds { get; set; }

        /// <summary>
        ///消息json格式内容 json格式
        /// </summary>
        public string content { get; set; }

        /// <summary>
        ///课表id 
        /// 上课时必须选择课表id
        /// </summary>
        public string scheduleId { get; set; }

        /// <summary>
        /// 接受消息的学生列表
        /// </summary>
        public List<string> studentIdList { get; set; }

        /// <summary>
        /// 推送资源消息对象
        /// </summary>
        public sendResourceMessageReq sendResourceMessageReq { get; set; }

        /// <summary>
        /// 投屏消息对象
        /// </summary>
        public ProjectionMessageReq projectionMessageReq { get; set; }

        /// <summary>
        /// 投票消息对象
        /// </summary>
        public Vote vote { get; set; }

        /// <summary>
        /// 课堂广播消息对象
        /// </summary>
        public ScreenBroadcast screenBroadcast { get; set; }

        /// <summary>
        /// Part of the request shape, so it is serialized with the request unless left null.
        /// </summary>
        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 课时id
        /// </summary>
        public string coursehourId { get; set; }

        /// <summary>
        ///微课和发布专题ID用
        /// </summary>
        public Publish publish { get; set; }

        /// <summary>
        /// 课堂活动发布ID
        /// </summary>
        public string pushActivityId { get; set; }


    }

    /// <summary>
    /// 资源推送消息结构体，当MessageType为 PushResource时，需要传递该参数
    /// </summary>
    public class sendResourceMessageReq {
        /// <summary>
        /// 资源id
        /// </summary>
        public string contentNo { get; set; }

        /// <summary>
        /// 文件id
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 资源类型 文件夹=F;视频文件=V,音频文件=A,图片文件=P,文档文件=D,课件文件=I,活动实录=R,绘本=B,动画文件=M,网页文件=W
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string contentName { get; set; }

        /// <summary>
        /// 资源存放访问url
        /// </summary>
        public string contentUrl { get; set;}

        /// <summary>
        /// 内容文件key
        /// </summary>
        public string contentKey { get; set;}

        /// <summary>
        /// 加密状态 1,不是加密文件  2，加密文件
        /// </summary>
        public string encryptStates { get; set;}

        /// <summary>
        /// 课程课表ID
        /// </summary>
        public string scheduleId { get; set;}

        /// <summary>
        /// 投票ID
        /// </summary>
        public string voteId { get; set;}

        /// <summary>
        /// 是否需要直播，1需要，2不需要(为空默认为需要)
        /// </summary>
        public string isLive { get; set;}

        /// <summary>
        /// 发布活动ID
        /// </summary>
        public string pushActivityId { get; set;}

        /// <summary>
        /// 文件大小（字节数）
        /// </summary>
        public string size { get; set;}

        /// <summary>
        /// 文件路径
        /// </summary>
        public string filePath { get; set;}


        /// <summary>
        /// 任务组：可否重做 1,可以重做 （不可重做不需要传值）
        /// </summary>
        public string canResubmit { get; set;}

        /// <summary>
        /// 任务组：是否限时  1,限时 （不限时不需要传值）
        /// </summary>
        public string isTimeLimit { get; set;}

        /// <summary>
        /// 任务组：限时时长（秒）
        /// </summary>
        public string finishTime { get; set;}
    }

    /// <summary>
    /// 投票结构体，当MessageType为 StartVote时，需要传递该参数
    /// </summary>
    public class Vote {
        /// <summary>
        /// 单选投票
        /// </summary>
        public const string SingleChoiceType = "0";

        /// <summary>
        /// 多选投票
        /// </summary>
        public const string MultipleChoiceType = "1";
        /// <summary>
        /// 问题ID格式：GUID
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 问题标题
        /// 
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 问题选项列表
        /// </summary>
        public List<Item> itemList { get; set;}

        /// <summary>
        /// 投票ID格式：GUID
        /// </summary>
        public string voteId { get; set;}

        /// <summary>
        /// 多选的最大值（不含）
        /// </summary>
        public string multipleChoice { get; set;}

        /// <summary>
        /// 接收投票学生id 逗号分隔， 为空为所有学生
        /// </summary>
        public string voteforWho { get; set;}

        /// <summary>
        /// 投票类型0 ：单选     1 ：多选
        /// </summary>
        public string voteType { get; set;}

        /// <summary>
        /// 问题允许结束时间（必须，投票持续时间，否则学生手机无法结束本次投票）
        /// </summary>
        public string finishTime { get; set;}

        /// <summary>
        /// 消息来源 （可为空）  0：互动组件   1：协作
        /// </summary>
        public string sourceType { get; set;}
    }

    /// <summary>
    /// 选项结构体
    /// </summary>
    public class Item {

        /// <summary>
        /// 选项顺序（必须，从 0 开始， 依次增加 ）
        /// </summary>
        public string sequenceNo { get; set;}

        /// <summary>
        /// 选项内容（可为空，答案可以为图片，那么本条不需要设置）
        /// </summary>
        public string content { get; set;}
        /// <summary>
        /// 选项附件列表（可为空）
        /// </summary>
        public List<FileInfo> fileList { get; set;}
    }

    /// <summary>
    /// 课堂广播结构体，当MessageType为 StartScreenbroadcast时，需要传递该参数
    /// </summary>
    public class ScreenBroadcast {

        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set;}

        /// <summary>
        /// IP地址
        /// </summary>
        public string ip { get; set;}

        /// <summary>
        /// 端口
        /// </summary>
        public string port { get; set;}

        /// <summary>
        /// 宽
        /// </summary>
        public string width { get; set;}

        /// <summary>
        /// 高
        /// </summary>
        public string height { get; set;}

        /// <summary>
        /// 传输特性 2：单播，3：多播
        /// </summary>
        public string screenTransWays { get; set;}

        /// <summary>
        /// 多播IP地址(选传)
        /// </summary>
        public string multicastIp { get; set;}

        /// <summary>
        /// 屏幕比例(选传)
        /// </summary>
        public string ppsInfo { get; set;}
    }

    /// <summary>
    /// 学生投屏消息结构体，当MessageType为 StartProjection时，需要传递该参数
    /// </summary>
    public class ProjectionMessageReq {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set;}

        /// <summary>
        /// 操作类型 1：接收投屏请求    0：拒绝投屏请求  2-其他用户已经接收投屏请求
        /// </summary>
        public string flag { get; set;}

        /// <summary>
        /// 右上角的投屏学生序列
        /// </summary>
        public string position { get; set;}

        /// <summary>
        /// flag为0时该参数可为空
        /// 平板设备识别码
        /// （平板为MD5后的mac）
        /// </summary>
        public string deviceId { get; set;}

        /// <summary>
        /// 消息的标志位
        /// 0代表单条消息
        /// 1代表关闭投屏操作
        /// </summary>
        public enum FlagEnum
        {
            /// <summary>
            /// Wire values: Close is "0", ClsoeAll is "1".
            /// </summary>
            [EnumDescription("0")]
            Close,
            [EnumDescription("1")]
            ClsoeAll,
            // One student's projection (taken or dropped) is a single message, all dropped closes
            // the projection.
            [EnumDescription("0")]
            ADD = Close,
            [EnumDescription("1")]
            DELETEALL = ClsoeAll
        }
    }

    /// <summary>
    ///微课和发布专题ID结构体
    /// </summary>
    public class Publish {
        /// <summary>
        /// 微课或者专题ID
        /// </summary>
        public string publishId { get; set;}

        /// <summary>
        /// 发布人员ID(教师ID)
        /// </summary>
        public List<User> userIdList { get; set;}
    }

    /// <summary>
    /// Publish结构体用到的的User属性定义
    /// 用户
    /// </summary>
    public class User {
        /// <summary>
        /// 微课和话题的教师ID
        /// </summary>
        public string userId { get; set;}
    }

    /// <summary>
    /// 发布班级结构体
    /// </summary>
    public class PublishClass {
         /// <summary>
         /// 班级ID
         /// </summary>
         public string classId;

         /// <summary>
         /// 是否定时释放
         /// </summary>
         public string isTimeRelease;

         /// <summary>
         /// 定时释放时间
         /// </summary>
         public string timeReleaseTime;

	     /// <summary>
         /// 是否限时
         /// </summary>
         public string isTimeLimit;

         /// <summary>
         /// 完成时间（秒）
         /// </summary>
         public string finishTime;

         /// <summary>
         /// 限时时长（秒）
         /// </summary>
         public string limitTime;

         /// <summary>
         /// 正确分组发布学生ID集合的逗号分隔
         /// </summary>
         public string groupIds;
    }


    /// <summary>
    /// A single student id wrapper; the serialized field name is studentId.
    /// </summary>
    public class Student {
        public string studentId {
            get;
            set;
        }
    }

    /// <summary>
    /// Raw message type strings; "21", "23" and "28" match the descriptions of StartVote,
    /// ConfirmGrouping and PushResource above.
    /// </summary>
    public class ControlMessageType {
        /// <summary>
        /// 推送投票
        /// </summary>
        public const string TypePushVote="21";

        /// <summary>
        /// 推送分组
        /// </summary>
        public const string TypeGroup="23";

        /// <summary>
        /// 释放预览
        /// </summary>
        public const string TypeReleasePreview="27";

        /// <summary>
        /// 推送资源
        /// </summary>
        public const string TypePushResource="28";
    }
    #endregion


    #region 响应
    /// <summary>
    /// serverResult is the only field read from the control message reply.
    /// </summary>
    [Portal (ProtalName = "sendControlMessage")]
    public class SendControlMessageResp: IRespBase {
        public ServerResult serverResult {
            get;
            set;
        }
    }
    #endregion
}
