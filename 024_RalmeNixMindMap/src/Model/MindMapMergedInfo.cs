using System.Collections.Generic;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// Parameters for merging student mind maps into one, keyed by subject.
    /// </summary>
    public class MindMapMergedInfo:ModelBase
    {
        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectId { get; set; }
        /// <summary>
        /// 是否删除重复
        /// </summary>
        public bool IsDelRepeat { get; set; }
        /// <summary>
        /// 文件集合,key：本地路径，value：remotePath
        /// </summary>
        public Dictionary<string, string> ImportFiles { get; set; }
        /// <summary>
        /// 导入成功的学生
        /// </summary>
        public List<string> importedStudents { get; set; }
    }
}
