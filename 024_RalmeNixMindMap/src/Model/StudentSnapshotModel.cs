namespace RalmeNix.MindMap.Model
{
    /// <summary>
    /// Paths of one student snapshot, on the server and locally.
    /// </summary>
    public class StudentSnapshotModel
    {
        /// <summary>
        /// 快照服务器路径
        /// </summary>
        public string SnapshotPath { get; set; }
        /// <summary>
        /// 快照本地路径
        /// </summary>
        public string SnapshotLocalpath { get; set; }
    }
}
