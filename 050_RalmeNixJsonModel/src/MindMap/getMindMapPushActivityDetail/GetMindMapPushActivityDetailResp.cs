/*
 * Shapes the getMindMapPushActivityDetail reply as nested levels. The reply holds pushMindMapList,
 * each mindMapPushRsp holds its mindMapList, and each mindMapRsp holds a subjectList of
 * PlatformSubject pairs. The two upper levels use ObservableCollection, so items added or removed
 * after loading are announced to bound views; subjectList is a plain List and announces nothing.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.getMindMapPushActivityDetail
{
    [Portal(ProtalName = "getMindMapPushActivityDetail")]
    public class GetMindMapPushActivityDetailResp : IRespBase
    {
        public int totalNum { get; set; }
        public string pushActivityName { get; set; }
        public string pushActivityTime { get; set; }
        public string pushActivityId { get; set; }
        public string pushMindMapId { get; set; }
        public ObservableCollection<mindMapPushRsp> pushMindMapList { get; set; }
        public ServerResult serverResult { get; set; }
    }
    public class mindMapPushRsp
    {
        public string pushId { get; set; }
        public string pushName { get; set; }
        public string pushTime { get; set; }
        public ObservableCollection<mindMapRsp> mindMapList { get; set; }
    }
    public class mindMapRsp
    {
        public string mindMapId { get; set; }
        public string mindMapName { get; set; }
        public string sourceFilePath { get; set; }
        public string lastModifyTime { get; set; }
        public string lastUpdateTime { get; set; }
        public string creatorId { get; set; }
        public string pushFlag { get; set; }
        public string referenceFlag { get; set; }
        public string snapshotPath { get; set; }
        public string scheduleId { get; set; }
        public List<PlatformSubject> subjectList { get; set; }//被关联的科目
    }
    /// <summary>
    /// Pairs a subjectId with a studentId, both kept as strings.
    /// </summary>
    public class PlatformSubject
    {
        public string subjectId { get; set; }
        public string studentId { get; set; }
    }
}
