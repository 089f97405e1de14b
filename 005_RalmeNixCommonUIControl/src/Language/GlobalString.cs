/*
 * Serves localized user-interface text to the rest of the control library. A single StringKey
 * instance, created lazily by LanguageFactory, exposes one read-only string property per text
 * entry, and each getter asks WPF resource lookup for a fixed key every time it is read. Nothing
 * is cached, so the text reflects whichever resource dictionaries are in scope at the moment of
 * the read. Bindings that read these properties do not refresh on their own, so a caller must
 * raise PropertyChanged through OnPropertyChanged after the dictionaries change. Every key read
 * here must be present in a reachable dictionary, because a missing key makes the getter throw.
 */
using System.Windows;
using System.ComponentModel;

namespace RalmeNix.CommonUIControl.Language
{
    /// <summary>
    /// Holds the one StringKey shared by all callers that go through LanguageKeys; there is no
    /// member to replace or reset that instance.
    /// </summary>
    static class LanguageFactory
    {
        /// <summary>
        /// Stays null until LanguageKeys is first read; after that it refers to the same object for
        /// the life of the process.
        /// </summary>
        static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get
            {
                // The null-coalescing assignment builds the instance on the first read and returns
                // the stored one afterwards, so every caller and binding shares one object and one
                // PropertyChanged event.
                return _languageKeys ?? (_languageKeys = new StringKey());
            }
        }
    }

    /// <summary>
    /// Derives from FrameworkElement to get TryFindResource. The factory creates it with no parent,
    /// so a lookup searches its own Resources, then the application's resources, then theme and
    /// system resources. INotifyPropertyChanged lets bindings to these properties be told to read
    /// again after a language switch.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// 首图
        /// </summary>
        public string CommonUIControl_thumbnails
        {
            get
            {
                // Looked up anew on each read, with no caching. TryFindResource returns null for
                // an unknown key, and calling ToString on that null throws NullReferenceException,
                // so this key must exist in some dictionary before any code or binding reads the
                // property.
                return TryFindResource("CommonUIControl_thumbnails").ToString();
            }
        }
       /// <summary>
       /// 暂无
       /// </summary>
        public string CommonUIControl_NotHave
        {
            get
            {
                // A resource that is not a string is still accepted; the getter returns whatever
                // that object's own ToString produces.
                return TryFindResource("CommonUIControl_NotHave").ToString();
            }
        }
       /// <summary>
       /// 改录
       /// </summary>
        public string CommonUIControl_ModifyTable
        {
            get
            {
                // The key literal is separate from the property name. Renaming the property leaves
                // the lookup unchanged, while changing only the literal changes which entry is
                // read.
                return TryFindResource("CommonUIControl_ModifyTable").ToString();
            }
        }
       /// <summary>
       /// 制表
       /// </summary>
        public string CommonUIControl_CreateTable
        {
            get
            {
                // String keys in a ResourceDictionary are matched case-sensitively, so this
                // literal must match the dictionary entry character for character.
                return TryFindResource("CommonUIControl_CreateTable").ToString();
            }
        }
       /// <summary>
       /// 插入表格
       /// </summary>
        public string CommonUIControl_InsertTable
        {
            get
            {
                // An entry with this key added to the StringKey's own Resources would shadow the
                // application-level entry, because the element's dictionary is searched first.
                return TryFindResource("CommonUIControl_InsertTable").ToString();
            }
        }
       /// <summary>
       /// 图片为空
       /// </summary>
        public string CommonUIControl_ImageEmpty
        {
            get
            {
                // The property has only a getter, so a TwoWay or OneWayToSource binding on it is
                // rejected; bindings can only read it.
                return TryFindResource("CommonUIControl_ImageEmpty").ToString();
            }
        }
       /// <summary>
       /// 删除连结
       /// </summary>
        public string CommonUIControl_DeleteConnection
        {
            get
            {
                return TryFindResource("CommonUIControl_DeleteConnection").ToString();
            }
        }
       /// <summary>
       /// 选择
       /// </summary>
        public string CommonUIControl_Choose
        {
            get
            {
                return TryFindResource("CommonUIControl_Choose").ToString();
            }
        }
       /// <summary>
       /// 解释图片为空
       /// </summary>
        public string CommonUIControl_AnalyticImageEmpty
        {
            get
            {
                // If Application.Current is null, as in a host that never created a WPF
                // Application, only theme and system dictionaries are searched, and an
                // application-defined key like this one is not found.
                return TryFindResource("CommonUIControl_AnalyticImageEmpty").ToString();
            }
        }
       /// <summary>
       /// 备注最多是10
       /// </summary>
        public string CommonUIControl_Note10
        {
            get
            {
                // Any count or limit in the displayed text comes from the dictionary value itself;
                // this getter does no formatting or number substitution.
                return TryFindResource("CommonUIControl_Note10").ToString();
            }
        }
       /// <summary>
       /// 解析失败
       /// </summary>
        public string CommonUIControl_TranslatFailed
        {
            get
            {
                return TryFindResource("CommonUIControl_TranslatFailed").ToString();
            }
        }
       /// <summary>
       /// 文档转换失败
       /// </summary>
        public string CommonUIControl_DocumentTransformationFails
        {
            get
            {
                return TryFindResource("CommonUIControl_DocumentTransformationFails").ToString();
            }
        }
       /// <summary>
       /// 空白超过30a
       /// </summary>
        public string CommonUIControl_BlankThan30
        {
            get
            {
                // The text is returned exactly as stored, so any placeholder it contains is left
                // for the caller to fill after reading.
                return TryFindResource("CommonUIControl_BlankThan30").ToString();
            }
        }
       /// <summary>
       /// 粘贴的内容不是表格
       /// </summary>
        public string CommonUIControl_PasteNotTable
        {
            get
            {
                return TryFindResource("CommonUIControl_PasteNotTable").ToString();
            }
        }
       /// <summary>
       /// 粘贴数量限制
       /// </summary>
        public string CommonUIControl_PasteLimit
        {
            get
            {
                return TryFindResource("CommonUIControl_PasteLimit").ToString();
            }
        }
       /// <summary>
       /// 解析出错
       /// </summary>
        public string CommonUIControl_PaseError
        {
            get
            {
                return TryFindResource("CommonUIControl_PaseError").ToString();
            }
        }
       /// <summary>
       /// 插入表格失败
       /// </summary>
        public string CommonUIControl_InsertTableFailed
        {
            get
            {
                return TryFindResource("CommonUIControl_InsertTableFailed").ToString();
            }
        }
       /// <summary>
       /// 图片数量保存在剪切板失败
       /// </summary>
        public string CommonUIControl_SaveClipboardData
        {
            get
            {
                return TryFindResource("CommonUIControl_SaveClipboardData").ToString();
            }
        }
       /// <summary>
       /// 图片格式转换失败
       /// </summary>
        public string CommonUIControl_PictureFormatFailed
        {
            get
            {
                return TryFindResource("CommonUIControl_PictureFormatFailed").ToString();
            }
        }
       /// <summary>
       /// 不能把创建文档中的文字背景复制到自定义题目中
       /// </summary>
        public string CommonUIControl_CustomQuestionBackground
        {
            get
            {
                return TryFindResource("CommonUIControl_CustomQuestionBackground").ToString();
            }
        }
       /// <summary>
       /// 输入不正确
       /// </summary>
        public string CommonUIControl_EnteredIncorrectly
        {
            get
            {
                return TryFindResource("CommonUIControl_EnteredIncorrectly").ToString();
            }
        }
       /// <summary>
       /// 列数20不能为空｜列数20必须为大于0的数
       /// </summary>
        public string CommonUIControl_ColumnsNumber20
        {
            get
            {
                // The getter returns the single value stored under this key; choosing between
                // wording variants, if any, is up to the dictionary text or the caller.
                return TryFindResource("CommonUIControl_ColumnsNumber20").ToString();
            }
        }
       /// <summary>
       /// ‘行数20’ 与 ‘额外添加的行数2’之和必须大于0
       /// </summary>
        public string CommonUIControl_RowNumber20
        {
            get
            {
                return TryFindResource("CommonUIControl_RowNumber20").ToString();
            }
        }
       /// <summary>
       /// ‘行数20
       /// </summary>
        public string CommonUIControl_Row20
        {
            get
            {
                return TryFindResource("CommonUIControl_Row20").ToString();
            }
        }
       /// <summary>
       /// 班级信息表为空
       /// </summary>
        public string CommonUIControl_ClasMsgEmpty
        {
            get
            {
                return TryFindResource("CommonUIControl_ClasMsgEmpty").ToString();
            }
        }
       /// <summary>
       /// 发布时间:
       /// </summary>
        public string CommonUIControl_ReleaseTime
        {
            get
            {
                // Label text like this is returned as stored, so any trailing colon or spacing
                // belongs to the dictionary value and is not added here.
                return TryFindResource("CommonUIControl_ReleaseTime").ToString();
            }
        }
       /// <summary>
       /// 结束时间:
       /// </summary>
        public string CommonUIControl_FinishTime
        {
            get
            {
                return TryFindResource("CommonUIControl_FinishTime").ToString();
            }
        }
       /// <summary>
       /// 答题时间:
       /// </summary>
        public string CommonUIControl_AnswerTime
        {
            get
            {
                return TryFindResource("CommonUIControl_AnswerTime").ToString();
            }
        }
       /// <summary>
       /// 分钟
       /// </summary>
        public string CommonUIControl_Min
        {
            get
            {
                // The unit word is looked up on its own; joining it to a number is left to the
                // caller.
                return TryFindResource("CommonUIControl_Min").ToString();
            }
        }
       /// <summary>
       /// 发布班级
       /// </summary>
        public string CommonUIControl_ReleaseClass
        {
            get
            {
                return TryFindResource("CommonUIControl_ReleaseClass").ToString();
            }
        }
       /// <summary>
       /// 允许提交答案后发言
       /// </summary>
        public string CommonUIControl_AllowSumbit
        {
            get
            {
                return TryFindResource("CommonUIControl_AllowSumbit").ToString();
            }
        }
       /// <summary>
       /// 没有可发布的班级，请先添加班级
       /// </summary>
        public string CommonUIControl_NoClassCanRelease
        {
            get
            {
                // Long messages are kept as one resource each; the getter does not split, trim or
                // join them.
                return TryFindResource("CommonUIControl_NoClassCanRelease").ToString();
            }
        }
       /// <summary>
       /// 所有班级
       /// </summary>
        public string CommonUIControl_AllClass
        {
            get
            {
                return TryFindResource("CommonUIControl_AllClass").ToString();
            }
        }
       /// <summary>
       /// 当前没有学生，不可以发布
       /// </summary>
        public string CommonUIControl_StuIsEmptyNotPush
        {
            get
            {
                return TryFindResource("CommonUIControl_StuIsEmptyNotPush").ToString();
            }
        }
       /// <summary>
       /// 请选择发布的学生
       /// </summary>
        public string CommonUIControl_SelectStuToRelease
        {
            get
            {
                return TryFindResource("CommonUIControl_SelectStuToRelease").ToString();
            }
        }
       /// <summary>
       /// 作答时间不能为空
       /// </summary>
        public string CommonUIControl_AnserTimeCanNotEmpty
        {
            get
            {
                return TryFindResource("CommonUIControl_AnserTimeCanNotEmpty").ToString();
            }
        }
       /// <summary>
       /// 结束时间不能小于现在
       /// </summary>
        public string CommonUIControl_FinTimeLessNow
        {
            get
            {
                return TryFindResource("CommonUIControl_FinTimeLessNow").ToString();
            }
        }
       /// <summary>
       /// 结束时间不能小于发布时间，请选择
       /// </summary>
        public string CommonUIControl_FinTimeLessReleaseTime
        {
            get
            {
                return TryFindResource("CommonUIControl_FinTimeLessReleaseTime").ToString();
            }
        }
       /// <summary>
       /// 留空为不限时
       /// </summary>
        public string CommonUIControl_AnswerTimeTips
        {
            get
            {
                return TryFindResource("CommonUIControl_AnswerTimeTips").ToString();
            }
        }
       /// <summary>
       /// 推荐
       /// </summary>
        public string CommonUIControl_recommendation
        {
            get
            {
                // The lower-case start of this key must be kept the same in every dictionary,
                // since the lookup is case-sensitive.
                return TryFindResource("CommonUIControl_recommendation").ToString();
            }
        }
       /// <summary>
       /// 不推荐
       /// </summary>
        public string CommonUIControl_unrecommendation
        {
            get
            {
                return TryFindResource("CommonUIControl_unrecommendation").ToString();
            }
        }
       /// <summary>
       /// 高⬆
       /// </summary>
        public string CommonUIControl_High
        {
            get
            {
                return TryFindResource("CommonUIControl_High").ToString();
            }
        }
       /// <summary>
       /// 低⬇
       /// </summary>
        public string CommonUIControl_Low
        {
            get
            {
                return TryFindResource("CommonUIControl_Low").ToString();
            }
        }
       /// <summary>
       /// 您当前未绑定班级，请联系管理员
       /// </summary>
        public string CommonUIControl_YouHaveNoClassTellAdmin
        {
            get
            {
                // Each read walks the resource lookup chain again, so reading these properties
                // repeatedly repeats that search every time.
                return TryFindResource("CommonUIControl_YouHaveNoClassTellAdmin").ToString();
            }
        }
       /// <summary>
       /// 当前没有正在直播的课堂，请选择
       /// </summary>
        public string CommonUIControl_OfflineNoStream
        {
            get
            {
                return TryFindResource("CommonUIControl_OfflineNoStream").ToString();
            }
        }
       /// <summary>
       /// 你还没有添加学科。不能进行同步
       /// </summary>
        public string CommonUIControl_FirstSubject
        {
            get
            {
                return TryFindResource("CommonUIControl_FirstSubject").ToString();
            }
        }
       /// <summary>
       /// 请重新自动获取知识点
       /// </summary>
        public string CommonUIControl_RestartToGetKnowledge
        {
            get
            {
                return TryFindResource("CommonUIControl_RestartToGetKnowledge").ToString();
            }
        }
       /// <summary>
       /// 无法识别，请重新自动获取知识点
       /// </summary>
        public string CommonUIControl_UnableRecognize
        {
            get
            {
                return TryFindResource("CommonUIControl_UnableRecognize").ToString();
            }
        }
       /// <summary>
       /// 知识点前不能有·
       /// </summary>
        public string CommonUIControl_KnowledgeNoDot
        {
            get
            {
                return TryFindResource("CommonUIControl_KnowledgeNoDot").ToString();
            }
        }
       /// <summary>
       /// 您未选择有效的根节点进行同步！
       /// </summary>
        public string CommonUIControl_NotSelectRootNode
        {
            get
            {
                return TryFindResource("CommonUIControl_NotSelectRootNode").ToString();
            }
        }
       /// <summary>
       /// 正在推送，请稍后发送
       /// </summary>
        public string CommonUIControl_Pushing
        {
            get
            {
                return TryFindResource("CommonUIControl_Pushing").ToString();
            }
        }
       /// <summary>
       /// 推送的学案资源为空
       /// </summary>
        public string CommonUIControl_ResourceIsNull
        {
            get
            {
                return TryFindResource("CommonUIControl_ResourceIsNull").ToString();
            }
        }
       /// <summary>
       /// 分数
       /// </summary>
        public string CommonUIControl_GetScore
        {
            get
            {
                return TryFindResource("CommonUIControl_GetScore").ToString();
            }
        }
       /// <summary>
       /// （分数
       /// </summary>
        public string CommonUIControl_Score1
        {
            get
            {
                return TryFindResource("CommonUIControl_Score1").ToString();
            }
        }
       /// <summary>
       /// 读取剪切板时出错
       /// </summary>
        public string CommonUIControl_ClipboardErrors
        {
            get
            {
                return TryFindResource("CommonUIControl_ClipboardErrors").ToString();
            }
        }
       /// <summary>
       /// 复制
       /// </summary>
        public string CommonUIControl_Copy
        {
            get
            {
                return TryFindResource("CommonUIControl_Copy").ToString();
            }
        }
       /// <summary>
       /// 剪切
       /// </summary>
        public string CommonUIControl_Cut
        {
            get
            {
                return TryFindResource("CommonUIControl_Cut").ToString();
            }
        }
       /// <summary>
       /// 粘贴
       /// </summary>
        public string CommonUIControl_paste
        {
            get
            {
                return TryFindResource("CommonUIControl_paste").ToString();
            }
        }
       /// <summary>
       /// 重做
       /// </summary>
        public string CommonUIControl_redo
        {
            get
            {
                return TryFindResource("CommonUIControl_redo").ToString();
            }
        }
       /// <summary>
       /// 美元$
       /// </summary>
        public string CommonUIControl_Dollar
        {
            get
            {
                // Symbol entries like this are ordinary resource strings, so a language dictionary
                // can supply a different glyph or label under the same key.
                return TryFindResource("CommonUIControl_Dollar").ToString();
            }
        }
       /// <summary>
       /// 平方m²
       /// </summary>
        public string CommonUIControl_Square
        {
            get
            {
                return TryFindResource("CommonUIControl_Square").ToString();
            }
        }
       /// <summary>
       /// 立方m³
       /// </summary>
        public string CommonUIControl_Cube
        {
            get
            {
                return TryFindResource("CommonUIControl_Cube").ToString();
            }
        }
       /// <summary>
       /// 全等≌
       /// </summary>
        public string CommonUIControl_Congruence
        {
            get
            {
                return TryFindResource("CommonUIControl_Congruence").ToString();
            }
        }
       /// <summary>
       /// 相似∽
       /// </summary>
        public string CommonUIControl_AboutEtc
        {
            get
            {
                return TryFindResource("CommonUIControl_AboutEtc").ToString();
            }
        }
       /// <summary>
       /// 小于≤
       /// </summary>
        public string CommonUIControl_LessThanEqual
        {
            get
            {
                return TryFindResource("CommonUIControl_LessThanEqual").ToString();
            }
        }
       /// <summary>
       /// 大于等于≥
       /// </summary>
        public string CommonUIControl_GreaterThanEqual
        {
            get
            {
                return TryFindResource("CommonUIControl_GreaterThanEqual").ToString();
            }
        }
       /// <summary>
       /// 不等于￠
       /// </summary>
        public string CommonUIControl_UnEqual
        {
            get
            {
                return TryFindResource("CommonUIControl_UnEqual").ToString();
            }
        }
       /// <summary>
       /// 交集n
       /// </summary>
        public string CommonUIControl_Intersection
        {
            get
            {
                return TryFindResource("CommonUIControl_Intersection").ToString();
            }
        }
       /// <summary>
       /// 总和∑
       /// </summary>
        public string CommonUIControl_SumAggregate
        {
            get
            {
                return TryFindResource("CommonUIControl_SumAggregate").ToString();
            }
        }
       /// <summary>
       /// 包含⊂
       /// </summary>
        public string CommonUIControl_Include
        {
            get
            {
                return TryFindResource("CommonUIControl_Include").ToString();
            }
        }
       /// <summary>
       /// 千分之n
       /// </summary>
        public string CommonUIControl_Millesimal
        {
            get
            {
                return TryFindResource("CommonUIControl_Millesimal").ToString();
            }
        }
       /// <summary>
       /// 正负±
       /// </summary>
        public string CommonUIControl_PlusOrMinu
        {
            get
            {
                return TryFindResource("CommonUIControl_PlusOrMinu").ToString();
            }
        }
       /// <summary>
       /// 所以∴
       /// </summary>
        public string CommonUIControl_Therefore
        {
            get
            {
                return TryFindResource("CommonUIControl_Therefore").ToString();
            }
        }
       /// <summary>
       /// 因为∵
       /// </summary>
        public string CommonUIControl_Because
        {
            get
            {
                return TryFindResource("CommonUIControl_Because").ToString();
            }
        }
       /// <summary>
       ///  摄氏度℃
       /// </summary>
        public string CommonUIControl_DegreeCelsius
        {
            get
            {
                return TryFindResource("CommonUIControl_DegreeCelsius").ToString();
            }
        }
       /// <summary>
       /// 华氏度℉
       /// </summary>
        public string CommonUIControl_Fahrenheit
        {
            get
            {
                return TryFindResource("CommonUIControl_Fahrenheit").ToString();
            }
        }
       /// <summary>
       /// 单向右箭头→
       /// </summary>
        public string CommonUIControl_LeftArrow
        {
            get
            {
                // Returns whatever the dictionary holds under the LeftArrow key; the glyph shown
                // depends on that entry, not on this property's name.
                return TryFindResource("CommonUIControl_LeftArrow").ToString();
            }
        }
       /// <summary>
       /// 单向左箭头←
       /// </summary>
        public string CommonUIControl_RightArrow
        {
            get
            {
                return TryFindResource("CommonUIControl_RightArrow").ToString();
            }
        }
       /// <summary>
       /// 正号＋
       /// </summary>
        public string CommonUIControl_PlusSign
        {
            get
            {
                return TryFindResource("CommonUIControl_PlusSign").ToString();
            }
        }
       /// <summary>
       /// 负号－
       /// </summary>
        public string CommonUIControl_MinusSign
        {
            get
            {
                return TryFindResource("CommonUIControl_MinusSign").ToString();
            }
        }
       /// <summary>
       /// 乘号×
       /// </summary>
        public string CommonUIControl_TimesSign
        {
            get
            {
                return TryFindResource("CommonUIControl_TimesSign").ToString();
            }
        }
       /// <summary>
       /// 除号÷
       /// </summary>
        public string CommonUIControl_DivisionSign
        {
            get
            {
                return TryFindResource("CommonUIControl_DivisionSign").ToString();
            }
        }
       /// <summary>
       /// 等于=
       /// </summary>
        public string CommonUIControl_BeEqualTo
        {
            get
            {
                return TryFindResource("CommonUIControl_BeEqualTo").ToString();
            }
        }
       /// <summary>
       /// 滑体
       /// </summary>
        public string CommonUIControl_Italic
        {
            get
            {
                return TryFindResource("CommonUIControl_Italic").ToString();
            }
        }
       /// <summary>
       /// 插入公式
       /// </summary>
        public string CommonUIControl_InsertFormula
        {
            get
            {
                return TryFindResource("CommonUIControl_InsertFormula").ToString();
            }
        }
       /// <summary>
       /// 插入手写公式
       /// </summary>
        public string CommonUIControl_InsertSWFormula
        {
            get
            {
                return TryFindResource("CommonUIControl_InsertSWFormula").ToString();
            }
        }
        public string CommonUIControl_CutImage
        {
            get
            {
                // This entry must be defined in every language dictionary that may be loaded,
                // because switching to a dictionary without it makes this getter throw on its next
                // read.
                return TryFindResource("CommonUIControl_CutImage").ToString();
            }
        }
       /// <summary>
       /// 插入填空
       /// </summary>
        public string CommonUIControl_InsertBlanks
        {
            get
            {
                return TryFindResource("CommonUIControl_InsertBlanks").ToString();
            }
        }
       /// <summary>
       /// 插入多选
       /// </summary>
        public string CommonUIControl_InsertMultipleAnswer
        {
            get
            {
                return TryFindResource("CommonUIControl_InsertMultipleAnswer").ToString();
            }
        }
       /// <summary>
       /// 选择章
       /// </summary>
        public string CommonUIControl_SelectChapter
        {
            get
            {
                return TryFindResource("CommonUIControl_SelectChapter").ToString();
            }
        }
       /// <summary>
       /// 填空
       /// </summary>
        public string CommonUIControl_Blank
        {
            get
            {
                return TryFindResource("CommonUIControl_Blank").ToString();
            }
        }
       /// <summary>
       /// 数据异常
       /// </summary>
        public string CommonUIControl_DataException
        {
            get
            {
                return TryFindResource("CommonUIControl_DataException").ToString();
            }
        }
       /// <summary>
       /// 解析
       /// </summary>
        public string CommonUIControl_Analysis
        {
            get
            {
                return TryFindResource("CommonUIControl_Analysis").ToString();
            }
        }
        /// <summary>
        /// 附件
        /// </summary>
        public string CommonUIControl_Attachment
        {
            get
            {
                return TryFindResource("CommonUIControl_Attachment").ToString();
            }
        }
       /// <summary>
       /// 答案
       /// </summary>
        public string CommonUIControl_Answer
        {
            get
            {
                // After a dictionary swap, this returns the new text on the next read, but bound
                // text updates only once OnPropertyChanged is raised for this property or for all
                // properties.
                return TryFindResource("CommonUIControl_Answer").ToString();
            }
        }


        /// <summary>
        /// No getter raises this event; OnPropertyChanged is the only place it is raised.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Forwards the given args to subscribers, with this instance as the sender, and does
        /// nothing when none are attached. Args whose PropertyName is null or empty tell WPF
        /// bindings that every property changed, which refreshes all the text above in one call.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
}
