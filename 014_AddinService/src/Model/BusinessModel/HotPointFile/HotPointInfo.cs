using AddinService.Enum.Resource;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;
using System.Collections.Generic;
using System.Windows;

namespace AddinService.Model.BusinessModel.HotPointFile
{
    /// <summary>
    /// 热点实体
    /// </summary>
    public class HotPointInfo : ModelBase
    {
        /// <summary>
        /// 热点编号
        /// </summary>
        public string HotID { get; set; }
        /// <summary>
        /// 热点区域
        /// </summary>
        public IconTypes ImagePath { get; set; }

        /// <summary>
        /// 热点区域
        /// </summary>
        public Rect Rect { get; set; }

        /// <summary>
        /// 热点区域-凸字
        /// </summary>
        public List<Zone> Zones { get; set; }
        /// <summary>
        /// 热点类型
        /// </summary>
        public HotType Type { get; set; }

        /// <summary>
        /// 热点所在课件的页码
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 热点音频开始时间
        /// </summary>
        public double StartTime { get; set; }

        /// <summary>
        /// 热点音频结束时间
        /// </summary>
        public double EndTime { get; set; }

        /// <summary>
        /// 当热点类型为课件热点时不为NULL
        /// 课件信息
        /// </summary>
        public CoursewareInfo CoursewareInfo { get; set; }

        /// <summary>
        /// 当热点类型为资源热点时不为NULL
        /// 热点文件列表
        /// </summary>
        public List<HotFileInfo> FileList { get; set; }

        /// <summary>
        /// 热点排序编码+加密其他属性
        /// </summary>
        public int OrderID { get; set; }

        /// <summary>
        /// 当热点类型为试卷热点时不为NULL
        /// 试卷编码
        /// </summary>
        public string PaperID { get; set; }

        /// <summary>
        /// 当热点类型为练习热点时不为NULL
        /// 练习ID
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 当热点类型为游戏热点时不为NULL
        /// 游戏ID
        /// </summary>
        public string gameId { get; set; }

        /// <summary>
        /// 当热点类型为课件热点时不为NULL
        /// 投票ID
        /// </summary>
        public string voteId { get; set; }

        /// <summary>
        /// 热点标题
        /// </summary>
        private string _title;

        /// <summary>
        /// 热点标题
        /// </summary>
        public string Title
        {
            // Title is the only property here that raises change notice. Changes to the other
            // properties do not reach bound views.
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 备课ID
        /// </summary>
        public string PrepareLogID { get; set; }

        /// <summary>
        /// 专题文件ID
        /// </summary>
        public string topicId { get; set; }

        /// <summary>
        /// 热点是否已推送
        /// </summary>
        public bool IsPushed { get; set; }

        /// <summary>
        /// 二级内容类型（课件类型、文件类型、课例、应用指导）
        /// </summary>
        public string SubContentType { get; set; }

        /// <summary>
        /// 热点所在文件的格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 根据热点类型获取相应的存储字段值
        /// </summary>
        /// <param name="hotPointInfo"></param>
        /// <returns></returns>
        public static string GetResourceId(HotPointInfo hotPointInfo)
        {
            // Returns the id that matches the hot spot type. Question hot spots are not handled
            // here, and any type without a case returns null.
            string resourceId = null;
            switch (hotPointInfo.Type)
            {
                case HotType.TestPaper:
                    resourceId = hotPointInfo.PaperID;
                    break;
                case HotType.Vote:
                    resourceId = hotPointInfo.voteId;
                    break;
                case HotType.TopicGroup:
                    resourceId = hotPointInfo.topicId;
                    break;
                // Resource, Discuss and MindMap all take the courseware id. The result is null
                // when CoursewareInfo is null.
                case HotType.Resource:
                case HotType.Discuss:
                case HotType.MindMap:
                    if (hotPointInfo.CoursewareInfo != null)
                    {
                        resourceId = hotPointInfo.CoursewareInfo.CoursewareID;
                    }
                    break;
                case HotType.GameExercise:
                    resourceId = hotPointInfo.gameId;
                    break;
            }

            return resourceId;
        }

        /// <summary>
        /// 资源热点文件类型
        /// </summary>
        public FormatType FileFormat { get; set; }
    }
}
