/*
 * Describes the reply to the getIntelligenceLearnTestList portal: a page of ThemeInformation
 * entries, a total count carried as a string, and the server result. ThemeInformation keeps the
 * server's lowercase fields. Its PascalCase properties implement IBookShowInfo by reading and
 * writing those same fields, and they raise change notifications through ModelBase's
 * RaisePropertyChanged. Assigning a lowercase field directly raises no notification, so UI-bound
 * updates should go through the PascalCase wrappers. Selection is the only state kept apart from
 * the wire fields, while CanBeSelected and IsRegionalSynced are fixed values that ignore
 * assignment.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList
{
    /// <summary>
    /// 获取智能学习测试列表响应
    /// </summary>
    [Portal(ProtalName = "getIntelligenceLearnTestList")]
    public class GetIntelligenceLearnTestListResp : IRespBase
    {
        /// <summary>
        /// 专题列表
        /// </summary>
        public List<ThemeInformation> themeInformationList { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public string totalNum { get; set; }

        /// <summary>
        /// 响应体序列
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// 专题信息
    /// </summary>
    public class ThemeInformation : ModelBase, RalmeNix.JsonModel.PublicInterface.IBookShowInfo
    {
        /// <summary>
        /// 智能教辅id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 专题封面图1（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage1 { get; set; }

        /// <summary>
        /// 专题封面图1尺寸（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage1Size { get; set; }

        /// <summary>
        /// 专题封面图2（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage2 { get; set; }

        /// <summary>
        /// 专题封面图2尺寸（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage2Size { get; set; }

        /// <summary>
        /// 专题封面图3（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage3 { get; set; }

        /// <summary>
        /// 专题封面图3尺寸（预留位，便于后期专题专面规则修改）
        /// </summary>
        public string bookImage3Size { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime { get; set; }

        /// <summary>
        /// 智能教辅创建者id
        /// </summary>
        public string creator { get; set; }

        /// <summary>
        /// 智能教辅创建者姓名
        /// </summary>
        public string creatorName { get; set; }

        /// <summary>
        /// logo路径
        /// </summary>
        public string logoPath { get; set; }

        /// <summary>
        /// 专题id
        /// </summary>
        public string themeId { get; set; }

        /// <summary>
        /// 专题名称
        /// </summary>
        public string themeName { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 学段
        /// </summary>
        public string paragraphId { get; set; }

        /// <summary>
        /// 学段名称
        /// </summary>
        public string paragraphName { get; set; }

        /// <summary>
        /// 学期
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 学期
        /// </summary>
        public string termName { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string grade { get; set; }

        /// <summary>
        /// 年级
        /// </summary>
        public string gradeName { get; set; }


        /// <summary>
        /// 智能教辅id
        /// </summary>
        public string BookId
        {
            // The interface's book id is served from themeId, not from the bookId field, so for a
            // theme such as themeId "T1" with bookId "B9", BookId returns "T1".
            get
            {
                return themeId;
            }
            set
            {
                // Writing BookId overwrites themeId and leaves bookId unchanged, so the two can
                // drift apart.
                themeId = value;
                // The notification carries the name "BookId", so a binding that targets themeId
                // itself is not refreshed by this setter.
                RaisePropertyChanged("BookId");
            }
        }

        /// <summary>
        /// 智能教辅名称
        /// </summary>
        public string BookName
        {
            // BookName is an alias of themeName, so renaming the book renames the theme.
            get
            {
                return themeName;
            }
            set
            {
                themeName = value;
                RaisePropertyChanged("BookName");
            }
        }

        /// <summary>
        /// 智能教辅封面图
        /// </summary>
        public string BookCoverUri
        {
            // The cover shown through the interface is the second image slot (bookImage2),
            // whatever bookImage1 and bookImage3 hold.
            get
            {
                return bookImage2;
            }
            // Assigning a cover writes bookImage2 but leaves bookImage2Size as it was.
            set
            {
                bookImage2 = value;
                RaisePropertyChanged("BookCoverUri");
            }
        }

        /// <summary>
        /// 创建者id
        /// </summary>
        public string CreatorId
        {
            // CreatorId is backed by the server's creator field, which holds the creator's id; the
            // creator's name comes from creatorName.
            get
            {
                return creator;
            }
            set
            {
                creator = value;
                RaisePropertyChanged("CreatorId");
            }
        }

        /// <summary>
        /// 创建者姓名
        /// </summary>
        public string CreatorName
        {
            get
            {
                return creatorName;
            }
            set
            {
                creatorName = value;
                RaisePropertyChanged("CreatorName");
            }
        }

        /// <summary>
        /// 学科id
        /// </summary>
        public string SubjectId
        {
            // SubjectId shares its value with subjectId. The two names differ only in letter case,
            // and only this wrapper raises a notification.
            get
            {
                return subjectId;
            }
            set
            {
                subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        /// <summary>
        /// Selection state is held only in this field, starts unselected, and comes from no server
        /// field.
        /// </summary>
        bool _isSelected = false;

        /// <summary>
        /// 当前智能教辅对象是否可被选中
        /// </summary>
        public bool CanBeSelected
        {
            // Always reports false, so every theme in this list presents itself as not selectable.
            get
            {
                return false;
            }
            // The setter discards the value and raises no notification, so CanBeSelected cannot be
            // changed by assignment.
            set
            {
                
            }
        }

        /// <summary>
        /// 当前智能教辅是否被选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            // Any assignment raises IsSelected, even when the value is unchanged, and nothing
            // checks CanBeSelected first.
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 是否同步地方库
        /// </summary>
        public bool IsRegionalSynced { get { return true; } set {  } }
    }
}
