/*
 * One vote option; FileInfo resolves to the type in RalmeNix.JsonModel.Vote, because System.IO is
 * not imported here.
 */
using RalmeNix.JsonModel.Vote;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Task.CommonModel
{
    public class TaskVoteItem
    {
        public string voteitemId { get; set; }
        public string content { get; set; }
        public string score { get; set; }
        public int sequenceNo { get; set; }
        public List<FileInfo> fileList { get; set; }
        
    }
}
