/*
 * Plain serializable record of a paper attached to a task: its ID, title and URL, plus the task,
 * publish and class IDs it belongs to. None of its properties notify bindings of changes.
 */
using System;
using System.Xml.Serialization;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    [Serializable]
    public class Paper
    {
        /// <summary>
        /// 试卷Id
        /// </summary>
        public String paperId { set; get; }
        /// <summary>
        /// 试卷标题
        /// </summary>
        public String paperTitle { set; get; }
        /// <summary>
        /// 试卷路径
        /// </summary>
        public String paperUrl { set; get; }
        public String taskId { get; set; }
        /// <summary>
        /// 教学任务题目Id
        /// </summary>
        public String publishId { set; get; }
        public String classId { get; set; }
    }
}
