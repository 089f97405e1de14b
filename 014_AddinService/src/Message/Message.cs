/*
 * Groups message-name strings by feature area in static classes. The areas are teaching plans, web
 * resources, teaching layers, topics, works library, cloud disk, the application window, mind
 * maps, resource search, system-wide events, and class start and finish. Every value is its own
 * field name written out as a string, and no two values are equal, so a key from one class never
 * equals a key from another. No field is const, so none can be a switch case label. Receivers must
 * compare with == or string.Equals, which are ordinal and case-sensitive.
 */
namespace AddinService.Message
{
    /// <summary>
    /// Fields here are static but not readonly, so each value is read from the field at run time
    /// rather than copied into callers at compile time as a const would be. An assignment anywhere
    /// in the program would change the key for every sender and receiver at once.
    /// </summary>
    public class TeacherPlanMsg
    {
        /// <summary>
        /// MSG_OPENTEACHERPLANWORD and MSG_OPENWORD further down are separate keys; a receiver
        /// registered for one is not told about the other.
        /// </summary>
        public static string MSG_OPENTEACHERPLANWORD = "MSG_OPENTEACHERPLANWORD";

        public static string MSG_NEWPLANSUCCESS = "MSG_NEWPLANSUCCESS";

        /// <summary>
        /// 打开资源列表
        /// </summary>
        public static string MSG_OPENRESOURCETEACHERPLAN = "MSG_OPENRESOURCETEACHERPLAN";
        /// <summary>
        /// 关闭资源列表
        /// </summary>
        public static string MSG_CLOSERESOURCETEACHERPLAN = "MSG_CLOSERESOURCETEACHERPLAN";

        /// <summary>
        /// Pairs by name with MSG_OPENTEACHERPLANWORD but is a separate value, so handling the open
        /// key does not handle this one.
        /// </summary>
        public static string MSG_CLOSETEACHERPLANWORD = "MSG_CLOSETEACHERPLANWORD";

        public static string MSG_DRAGRESOURCEDOWN = "MSG_DRAGRESOURCEDOWN";
        public static string MSG_OPENWORD = "MSG_OPENWORD";
        /// <summary>
        /// 复制文档之后广播事件给教案计划列表
        /// </summary>
        public static string MSG_COPYWORD = "MSG_COPYWORD";

        /// <summary>
        /// 储存教案路径
        /// </summary>
        public static string MSG_TEACHPLANPROPERTYCHANGED = "MSG_TEACHPLANPROPERTYCHANGED";
    }
    /// <summary>
    /// Holds a single key; as in the other classes, its value is exactly the field name.
    /// </summary>
    public class WebResourceMsg
    {
        /// <summary>
        /// 关闭ebookcontrol页面控件
        /// </summary>
        public static string MSG_CLOSEWEBRESCONTROL = "MSG_CLOSEWEBRESCONTROL";

    }

    public class TeachLayerMsg
    {
        public static string MSG_TOPLAYERCHANGED = "MSG_TOPLAYERCHANGED";

        /// <summary>
        /// MSG_TOPLAYERCHANGED and MSG_TOPLAYERITEMCHANGED share a prefix. Exact equality keeps
        /// them apart, but a StartsWith test on MSG_TOPLAYER would match both.
        /// </summary>
        public static string MSG_TOPLAYERITEMCHANGED = "MSG_TOPLAYERITEMCHANGED";

        /// <summary>
        /// MSG_TASKLISTEXPAND and MSG_TASKLISTCOLLAPSE are two keys, not one key with a parameter,
        /// so a listener that wants both states must register for each.
        /// </summary>
        public static string MSG_TASKLISTEXPAND = "MSG_TASKLISTEXPAND";

        public static string MSG_TASKLISTCOLLAPSE = "MSG_TASKLISTCOLLAPSE";
        /// <summary>
        /// The underscores are part of the value, so a receiver must match MSG_ANSWERLAYER_OPENED
        /// exactly as written.
        /// </summary>
        public static string MSG_ANSWERLAYER_OPENED = "MSG_ANSWERLAYER_OPENED";
    }

    public class TopicMsg
    {
        /// <summary>
        /// 教助页面加载测评pad学生列表
        /// </summary>
        public static string MSG_TOPIC_TEACHEVALUATE = "MSG_TOPIC_TEACHEVALUATE";
    }

    /// <summary>
    /// Unlike the other classes here, these fields are static readonly, so only their initializers
    /// set them. They are still read at run time, and still cannot be switch case labels.
    /// </summary>
    public class WorksLibraryMsg
    {
        public readonly static string MSG_CLOSECHILDRENLAYER = "MSG_CLOSECHILDRENLAYER";

        /// <summary>
        /// MSG_REFRESHDATETYPECLASS and MSG_REFRESHDATETYPEPERSONL differ only after their shared
        /// prefix, and each is matched on its own.
        /// </summary>
        public readonly static string MSG_REFRESHDATETYPECLASS = "MSG_REFRESHDATETYPECLASS";
        public readonly static string MSG_REFRESHDATETYPEPERSONL = "MSG_REFRESHDATETYPEPERSONL";
        /// <summary>
        /// The value is mixed case, MSG_RefleshMsg. An ordinal comparison would not match an
        /// all-caps spelling such as MSG_REFLESHMSG.
        /// </summary>
        public readonly static string MSG_RefleshMsg = "MSG_RefleshMsg";
        /// <summary>
        /// 修改作品word
        /// </summary>
        public readonly static string MSG_MODIFYWORKSWORD = "MSG_MODIFYWORKSWORD";

        public readonly static string MSG_DELETEWORK = "MSG_DELETEWORK";

        public readonly static string MSG_EDITWORKNAME = "MSG_EDITWORKNAME";

        public readonly static string MSG_RESULT_PICTURE_TOGGLE = "MSG_RESULT_PICTURE_TOGGLE";
    }

    /// <summary>
    /// MSG_REFCLOUDDISKFILE here and SystemMsg.MSG_REFERENCE carry similar summaries but different
    /// values, so a listener for one is not called for the other.
    /// </summary>
    public class CloudDiskMsg
    {
        /// <summary>
        /// 刷新教学云盘文件
        /// </summary>
        public static string MSG_REFCLOUDDISKFILE = "MSG_REFCLOUDDISKFILE";
        /// <summary>
        /// 刷新教学云盘页面（备课包数据）
        /// </summary>
        public static string MSG_CLOUDDISKFILEDOREF = "MSG_CLOUDDISKFILEDOREF";
        /// <summary>
        /// 刷新搜索页面
        /// </summary>
        public static string MSG_SEARCHINGRESOURCE = "MSG_SEARCHINGRESOURCE";
        /// <summary>
        /// 返回教学云盘资源页面
        /// </summary>
        public static string MSG_SEARCHEDRESOURCE = "MSG_SEARCHEDRESOURCE";
        /// <summary>
        /// 切换教学云盘资源类型
        /// </summary>
        public static string MSG_CHANAGERESOURCE = "MSG_CHANAGERESOURCE";

        /// <summary>
        /// Distinct from MSG_CHANAGERESOURCE above and from ResourceSearchMsg.MSG_CHANAGERANGE.
        /// Each of the three must be spelled exactly as written.
        /// </summary>
        public static string MSG_CHANAGETYPE = "MSG_CHANAGETYPE";
        /// <summary>
        /// 刷新我的教学云盘
        /// </summary>
        public static string MSG_REFRESHMYCLOUDDISK = "MSG_REFRESHMYCLOUDDISK";
        /// <summary>
        /// 加载我的教学云盘更多
        /// </summary>
        public static string MSG_REFRESHMYCLOUDDISKMORE = "MSG_REFRESHMYCLOUDDISKMORE";
        /// <summary>
        /// 资源集合
        /// </summary>
        public static string MSG_RESOURCELIST = "MSG_RESOURCELIST";
        /// <summary>
        /// 关闭文件夹刷新
        /// </summary>
        public static string MSG_CLOSEANDREFRESHFOLDER = "MSG_CLOSEANDREFRESHFOLDER";
        /// <summary>
        /// 刷新文件夹
        /// </summary>
        public static string MSG_REFRESHFOLDERRESOURCE = "MSG_REFRESHFOLDERRESOURCE";
    }

    /// <summary>
    /// These two values lack the MSG_ prefix used everywhere else, so code that filters keys by
    /// that prefix would skip them.
    /// </summary>
    public class CurrentApplicationMsg
    {
        public static string MAINWINDOWCLOSING = "MAINWINDOWCLOSING";

        /// <summary>
        /// A separate value from MAINWINDOWCLOSING; a receiver handling one does not receive the
        /// other.
        /// </summary>
        public static string MAINWINDOWENDCLOSING = "MAINWINDOWENDCLOSING";
    }
    public class MindMapMsg
    {
        public static string MSG_DELETESUBJECT = "MSG_DELETESUBJECT";
        /// <summary>
        /// MSG_ANSWERRESULTREFRESH is a third key, distinct from both the start and stop refresh
        /// keys below it.
        /// </summary>
        public static string MSG_ANSWERRESULTREFRESH = "MSG_ANSWERRESULTREFRESH";

        /// <summary>
        /// 开始定时刷新答题结果
        /// </summary>
        public static string MSG_STARTREFRESHANSWERRESULT = "MSG_STARTREFRESHANSWERRESULT";

        /// <summary>
        /// 停止定时刷新答题结果
        /// </summary>
        public static string MSG_STOPREFRESHANSWERRESULT = "MSG_STOPREFRESHANSWERRESULT";

        /// <summary>
        /// Lives in MindMapMsg. WorksLibraryMsg has no key with this value, so a works-library
        /// receiver must register for this field by its MindMapMsg name.
        /// </summary>
        public static string MSG_MINDMAP_ADDTOWORKSLIBRARY = "MSG_MINDMAP_ADDTOWORKSLIBRARY";
    }
    /// <summary>
    /// MSG_SELECTQUESTION and MSG_SELECTEDQUESTIONES below are separate values despite their
    /// similar names, and each must be handled on its own.
    /// </summary>
    public class ResourceSearchMsg
    {
        /// <summary>
        /// 选中资源
        /// </summary>
        public static string MSG_SELECTQUESTION = "MSG_SELECTQUESTION";
        /// <summary>
        /// 切换游戏模板
        /// </summary>
        public static string MSG_GAMETEMPLATECHANAGE = "MSG_GAMETEMPLATECHANAGE";
        /// <summary>
        /// 清空已选题
        /// </summary>
        public static string MSG_CLEARSELECTEDQUESTION = "MSG_CLEARSELECTEDQUESTION";
        /// <summary>
        /// 已选题库里面的资源被勾选
        /// </summary>
        public static string MSG_PAPERUNSELECTEDQUESTION = "MSG_PAPERUNSELECTEDQUESTION";
        /// <summary>
        /// 资源库发起发布
        /// </summary>
        public static string MSG_PUBLISHQUESTION = "MSG_PUBLISHQUESTION";
        /// <summary>
        /// 打开试卷
        /// </summary>
        public static string MSG_OPENEDPAPER = "MSG_OPENEDPAPER";
        /// <summary>
        /// 新建试卷
        /// </summary>
        public static string MSG_CHECKCREATEQUESTION = "MSG_CHECKCREATEQUESTION";
        /// <summary>
        /// 切换资源库资源类型
        /// </summary>
        public static string MSG_CHANAGERANGE = "MSG_CHANAGERANGE";
        /// <summary>
        /// 发起发布之前刷新资源库
        /// </summary>
        public static string MSG_REFUSHQUESTION = "MSG_REFUSHQUESTION";
        /// <summary>
        /// 更新当前选择的题目
        /// </summary>
        public static string MSG_SELECTEDQUESTIONES = "MSG_SELECTEDQUESTIONES";
        /// <summary>
        /// 资源库主页面（上传本地资源页面）（隐藏转圈）
        /// </summary>
        public static string MSG_UPLOADVIEWHIDDEN = "MSG_UPLOADVIEWHIDDEN";
    }
    /// <summary>
    /// The largest group, with keys for many unrelated screens. MSG_RESETRESOURCELISTWIN and
    /// MSG_RESTORERESOURCEPANEL share the same summary text, yet their values differ, so they are
    /// two separate messages. A new key added here must not reuse any value already listed in these
    /// classes.
    /// </summary>
    public class SystemMsg
    {
        /// <summary>
        /// 刷新预备课
        /// </summary>
        public static string MSG_REFRESHPRESTUTASK = "MSG_REFRESHPRESTUTASK";
        /// <summary>
        /// 修改备课包名字刷新备课包列表
        /// </summary>
        public static string MSG_REFUSHREPACKAGE = "MSG_REFUSHREPACKAGE";

        public static string MSG_SETGEOPANELRELEASEFLAG = "MSG_SETGEOPANELRELEASEFLAG";
        /// <summary>
        /// 刷新头像
        /// </summary>
        public static string MSG_REFRESHUSERHEAD = "MSG_REFRESHUSERHEAD";
        /// <summary>
        /// 编辑区右键选中的时候也取消工具栏的选中状态
        /// </summary>
        public static string MSG_APPMOUSEUP = "MSG_APPMOUSEUP";
        /// <summary>
        /// 刷新我的教学云盘文件
        /// </summary>
        public static string MSG_REFERENCE = "MSG_REFERENCE";
        /// <summary>
        /// 开始拖动资源
        /// </summary>
        public static string MSG_APPDragStart = "MSG_APPDragStart";
        /// <summary>
        /// 关闭加载详情
        /// </summary>
        public static string MSG_HIDELOADING = "MSG_HIDELOADING";
        /// <summary>
        /// 备课包图片
        /// </summary>
        public static string MSG_GROUPCOMPLETED = "MSG_GROUPCOMPLETED";

        /// <summary>
        /// Matched by exact value, so the spelling as written is the key.
        /// </summary>
        public static string MSG_TASKRECORDREFRSH = "MSG_TASKRECORDREFRSH";
        /// <summary>
        /// 刷新我的教学云盘资源列表
        /// </summary>
        public static string MSG_RESOURCEREF = "MSG_RESOURCEREF";

        /// <summary>
        /// 保存成功成功更新最近使用添加资源选中时使用
        /// </summary>
        public static string MSG_ADDRESOURCE = "MSG_ADDRESOURCE";

        public static string MSG_TOPICFILTERPERSON = "MSG_TOPICFILTERPERSON";

        /// <summary>
        /// MSG_RESOURCESCENE_CHANGE and MSG_RESOURCESCENE_CLOSE share a prefix but are distinct
        /// keys.
        /// </summary>
        public static string MSG_RESOURCESCENE_CHANGE = "MSG_RESOURCESCENE_CHANGE";

        public static string MSG_RESOURCESCENE_CLOSE = "MSG_RESOURCESCENE_CLOSE";
        /// <summary>
        /// MSG_REFUSHRESOURCE, MSG_QUOTEREFUSHRESOURCE and MSG_REFUSHRESOURCEINFO overlap as
        /// substrings. Equality keeps them apart, but a Contains test on MSG_REFUSHRESOURCE would
        /// match all three.
        /// </summary>
        public static string MSG_REFUSHRESOURCE = "MSG_REFUSHRESOURCE";

        public static string MSG_QUOTEREFUSHRESOURCE = "MSG_QUOTEREFUSHRESOURCE";

        public static string MSG_REFUSHRESOURCEINFO = "MSG_REFUSHRESOURCEINFO";

        /// <summary>        
        /// 更新资源通知
        /// </summary>
        public static string MSG_RESOURCENOTICE = "MSG_RESOURCENOTICE";

        /// <summary>
        /// MSG_REFUSHREGUIDSOURCE and MSG_REFUSHREGUIDRECORD differ only in their last word, and a
        /// listener for one is not called for the other.
        /// </summary>
        public static string MSG_REFUSHREGUIDSOURCE = "MSG_REFUSHREGUIDSOURCE";

        public static string MSG_REFUSHREGUIDRECORD = "MSG_REFUSHREGUIDRECORD";


        public static string MSG_REFUSHREBOOKTREE = "MSG_REFUSHREBOOKTREE";

        public static string MSG_REFUSHRECATALOG = "MSG_REFUSHRECATALOG";

        /// <summary>
        /// MSG_RESTOREUPLOADBTN, MSG_REFLUSHUPLOADBTN, MSG_UPLOADERROR and MSG_UPLOADBOOKBTNCLOSE
        /// are four separate keys; handling one covers none of the others.
        /// </summary>
        public static string MSG_RESTOREUPLOADBTN = "MSG_RESTOREUPLOADBTN";

        public static string MSG_REFLUSHUPLOADBTN = "MSG_REFLUSHUPLOADBTN";

        public static string MSG_UPLOADERROR = "MSG_UPLOADERROR";

        public static string MSG_UPLOADBOOKBTNCLOSE = "MSG_UPLOADBOOKBTNCLOSE";

        /// <summary>
        /// 编辑资源
        /// </summary>
        public static string MSG_EDITRESOURCE = "MSG_EDITRESOURCE";

        /// <summary>
        /// MSG_DELETERESOURCE and MSG_RESOURCEDELETE further down hold different values, so a
        /// listener for one is not called for the other.
        /// </summary>
        public static string MSG_DELETERESOURCE = "MSG_DELETERESOURCE";

        public static string MSG_CHANAGECOURSEWARE = "MSG_CHANAGECOURSEWARE";

        public static string MSG_CHANAGETEXTBOOK = "MSG_CHANAGETEXTBOOK";

        public static string MSG_REFUSHRECOURSEWARE = "MSG_REFUSHRECOURSEWARE";

        public static string MSG_RELOADCOURSEWARELIST = "MSG_RELOADCOURSEWARELIST";

        public static string MSG_RESOURCEDELETE = "MSG_RESOURCEDELETE";

        public static string MSG_SERVERCONFIGCHANGED = "MSG_SERVERCONFIGCHANGED";

        /// <summary>
        /// 教学模式正在改变
        /// </summary>
        public static string MSG_RUNTYPE_CHANGING = "MSG_RUNTYPE_CHANGING";

        /// <summary>
        /// 教学模式改变完成
        /// </summary>
        public static string MSG_RUNTYPE_CHANGED = "MSG_RUNTYPE_CHANGED";

        /// <summary>
        /// Matched by exact value, so the key must be spelled exactly as written.
        /// </summary>
        public static string MSG_SYNC_FAILD = "MSG_SYNC_FAILD";

        public static string MSG_DISPOSEICON = "MSG_DISPOSEICON";

        /// <summary>
        /// 展开隐藏资源列表区域
        /// </summary>
        public static string MSG_SHOWHIDE_RESOURCELIST = "MSG_SHOWHIDE_RESOURCELIST";



        /// <summary>
        /// 展示资源列表区域
        /// </summary>
        public static string MSG_SHOWRESOURCEPANEL = "MSG_SHOWRESOURCEPANEL";

        /// <summary>
        /// 恢复资源列表
        /// </summary>
        public static string MSG_RESTORERESOURCEPANEL = "MSG_RESTORERESOURCEPANEL";

        public static string MSG_SHOWMEMORYWARNING = "MSG_SHOWMEMORYWARNING";
        /// <summary>
        /// 恢复资源列表
        /// </summary>
        public static string MSG_RESETRESOURCELISTWIN = "MSG_RESETRESOURCELISTWIN";

        /// <summary>
        /// 编辑资源完成
        /// </summary>
        public static string MSG_EDITCOMPLETE = "MSG_EDITCOMPLETE";

        /// <summary>
        /// 发送关闭打开的试卷界面事件
        /// </summary>
        public static string MSG_CLOSEPAPERWINAFTERDELETED = "MSG_CLOSEPAPERWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的思维导图界面事件
        /// </summary>
        public static string MSG_CLOSEMINDMAPWINAFTERDELETED = "MSG_CLOSEMINDMAPWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的备课课件界面事件
        /// </summary>
        public static string MSG_CLOSEPREPARELESSONWINAFTERDELETED = "MSG_CLOSEPREPARELESSONWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的话题讨论界面事件
        /// </summary>
        public static string MSG_CLOSETOPICWINAFTERDELETED = "MSG_CLOSETOPICWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的投票调查界面事件
        /// </summary>
        public static string MSG_CLOSEVOTEWINAFTERDELETED = "MSG_CLOSEVOTEWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的资源互动界面事件
        /// </summary>
        public static string MSG_CLOSERESOURCEWINAFTERDELETED = "MSG_CLOSERESOURCEWINAFTERDELETED";
        /// <summary>
        /// 发送关闭打开的微课界面事件
        /// </summary>
        public static string MSG_CLOSEMICROCOURSEWINAFTERDELETED = "MSG_CLOSEMICROCOURSEWINAFTERDELETED";

        /// <summary>
        /// 刷新进行中的文档list
        /// </summary>
        public static string MSG_REFUSHTASKESINPROGRESS = "MSG_REFUSHTASKESINPROGRESS";

        /// <summary>
        /// 刷新个人空间界面上传资源的左侧筛选相关信息
        /// </summary>
        public static string MSG_UPLOADRESOURCE_FINISH = "MSG_UPLOADRESOURCE_FINISH";
        /// <summary>
        /// 修改字体大小
        /// </summary>
        public static string MSG_FONTSIZECHANGED = "MSG_FONTSIZECHANGED";

        public static string MSG_MODIFYSUCCESS = "MSG_MODIFYSUCCESS";
        /// <summary>
        /// 重绘柱状图
        /// </summary>
        public static string MSG_RESETBARCAHART = "MSG_RESETBARCAHART";
        /// <summary>
        /// 给缺陷管理人员、一级支持人员发送网络授权信息
        /// </summary>
        public static string MSG_SHOWLIENCSEWARNP = "MSG_SHOWLIENCSEWARNP";
        /// <summary>
        /// 给教师发送网络授权信息
        /// </summary>
        public static string MSG_SHOWLIENCSEWARNT = "MSG_SHOWLIENCSEWARNT";
        /// <summary>
        /// 用于刷新用户的成长值
        /// </summary>
        public static string MSG_REFRESH_USER_SCORE = "MSG_REFRESH_USER_SCORE";     
    }
    /// <summary>
    /// MSG_STARTCLASS_PREPARE, MSG_FINISHCLASS_START___ and MSG_FINISHCLASS_COMPLETED are three
    /// separate keys; nothing in this class links them.
    /// </summary>
    public class SystemProcessMsg
    {

        /// <summary>
        /// 发送教学桥初始化完成消息
        /// </summary>
        public static string MSG_STARTTEACHBRIDGE = "MSG_STARTTEACHBRIDGE";

        public static string MSG_FINISHCLASS_COMPLETED = "MSG_FINISHCLASS_COMPLETED";
        public static string MSG_STARTCLASS_PREPARE = "MSG_STARTCLASS_PREPARE";
        /// <summary>
        /// The value carries the three trailing underscores of the field name, so
        /// MSG_FINISHCLASS_START without them would be a different key that never matches.
        /// </summary>
        public static string MSG_FINISHCLASS_START___ = "MSG_FINISHCLASS_START___";

    }
}
