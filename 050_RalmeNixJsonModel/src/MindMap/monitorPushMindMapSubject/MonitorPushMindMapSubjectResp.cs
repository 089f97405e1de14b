/*
 * Reply to monitorPushMindMapSubject. It keeps its counts as strings and holds group entries, the
 * Student list, and totalRow and totalColumn as ints beside each Student's rowNum and columnNum.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

using Newtonsoft.Json;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.MindMap.monitorPushMindMap;

namespace RalmeNix.JsonModel.MindMap.monitorPushMindMapSubject
{
    [Portal(ProtalName = "monitorPushMindMapSubject")]
    public class MonitorPushMindMapSubjectResp : IRespBase
    {
        public string studentNum { get; set; }
        public string publishOkNum { get; set; }
        public List<groupInfo> groupsListOfStu { get; set; }
        public List<Student> studentList { get; set; }
        public int totalColumn { get; set; }
        public int totalRow { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
