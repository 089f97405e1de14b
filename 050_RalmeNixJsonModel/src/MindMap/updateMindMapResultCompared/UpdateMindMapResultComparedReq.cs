/*
 * Request body for updateMindMapResultCompared. It sends one everCompared flag for a list of
 * students under one putId, using the same 0/1 values as Student.everCompared.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;

namespace RalmeNix.JsonModel.MindMap.updateMindMapResultCompared
{
    [Portal(ProtalName = "updateMindMapResultCompared")]
    public class UpdateMindMapResultComparedReq : IReqBase
    {
        public List<string> studentIdList { get; set; }
        public string putId { get; set; }
        /// <summary>
        /// 0为没有  1为已经
        /// </summary>
        public string everCompared { get; set; }
    }
}
