/*
 * One submitted result in the getPushMindMapResultList reply, together with client-side state kept
 * beside it. Server fields such as snapshotPath and resultFilePath come from the JSON.
 * SnapshotLocalPath, ResultLocalPath and IsChecked are JsonIgnore and exist only on the client.
 * Properties backed by a private field raise a change notification named after themselves from
 * their setters.
 */
using System.Collections.Generic;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.MindMap.getPushMindMapResultList
{
    /// <summary>
    /// Derives from ModelBase for RaisePropertyChanged. pushResultId, createUserId, snapshotPath,
    /// subjectList and resultFilePath are plain auto-properties and raise nothing.
    /// </summary>
    public class PushResultRsp : ModelBase
    {
        /// <summary>
        /// 答案主键
        /// </summary>
        public string pushResultId { get; set; }
        /// <summary>
        /// 提交答题代码
        /// </summary>
        public string createUserId { get; set; }
        private string _createUserName;
        /// <summary>
        /// 提交答题人名称
        /// </summary>
        public string createUserName
        {
            get
            {
                return _createUserName;
            }
            set
            {
                _createUserName = value;
                // The string passed to RaisePropertyChanged must match the property name exactly;
                // renaming the property without updating the string leaves bindings stale.
                this.RaisePropertyChanged("createUserName");
            }
        }

        /// <summary>
        /// 提交时间
        /// </summary>
        private string _submitTime;

        public string submitTime
        {
            set {
                this._submitTime = value;
                this.RaisePropertyChanged("submitTime");
            }
            get {

                return this._submitTime;
            }
        }
        private string _resultName;
        /// <summary>
        /// 结果文件名
        /// </summary>
        public string resultName
        {
            set
            {
                this._resultName = value;
                this.RaisePropertyChanged("resultName");
            }
            get
            {

                return this._resultName;
            }
        }
        /// <summary>
        /// 快照在服务器上的路径
        /// </summary>
        public string snapshotPath { get; set; }
        /// <summary>
        /// Holds the local location matching snapshotPath; setting it notifies under
        /// SnapshotLocalPath.
        /// </summary>
        private string _snapshotLoacalPath;
        /// <summary>
        /// 快照在本地的路径
        /// </summary>
        [JsonIgnore]
        public string SnapshotLocalPath
        {
            get
            {
                return this._snapshotLoacalPath;
            }
            set
            {
                this._snapshotLoacalPath = value;
                this.RaisePropertyChanged("SnapshotLocalPath");
            }
        }
        /// <summary>
        /// 结果文件关联的科目列表
        /// </summary>
        public List<string> subjectList { get; set; }
        /// <summary>
        /// 结果文件在手机上的相对路径
        /// </summary>
        public string resultFilePath { get; set; }
        /// <summary>
        /// Local counterpart to resultFilePath, filled on the client and never written to the JSON.
        /// </summary>
        private string _resultLocalPath;
        /// <summary>
        /// 结果文件在本地上的绝对路径
        /// </summary>
        [JsonIgnore]
        public string ResultLocalPath
        {
            get
            {
                return _resultLocalPath;
            }
            set
            {
                _resultLocalPath = value;
                this.RaisePropertyChanged("ResultLocalPath");
            }
        }
        /// <summary>
        /// Selection state for the view only; it starts false and is never serialized.
        /// </summary>
        private bool _isChecked;
        /// <summary>
        /// 结果文件是否被选中
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }
    }
}
