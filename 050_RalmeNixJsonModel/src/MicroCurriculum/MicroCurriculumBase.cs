/*
 * Base for micro course models that holds the course ID and its order as strings. Both are plain
 * properties without change notification.
 */
using System;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.MicroCurriculum
{
    public class MicroCurriculumBase : ModelBase
    {
        /// <summary>
        /// 微课Id
        /// </summary>
        public String microCourseId { get; set; }
        /// <summary>
        /// 微课课程顺序
        /// </summary>
        public String microCourseOrder { get; set; }
    }
}
