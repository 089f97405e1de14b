/*
 * Reply to getPushMindMapResultList. It derives from ModelBase so that resultTotal can notify
 * bound views when it changes.
 */
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.MindMap.getPushMindMapResultList
{
    [Portal(ProtalName = "getPushMindMapResultList", IsFilterJsonLog = true)]
    public class GetPushMindMapResultListResp : ModelBase, IRespBase
    {
        private int _resultTotal;
        /// <summary>
        /// 结果总数
        /// </summary>
        public int resultTotal
        {
            get
            {
                return _resultTotal;
            }
            set
            {
                _resultTotal = value;
                // Only resultTotal notifies. Replacing pushResultList or PushId raises nothing,
                // although the collection still reports its own item changes.
                this.RaisePropertyChanged("resultTotal");
            }
        }
        public ObservableCollection<PushResultRsp> pushResultList { get; set; }
        public ServerResult serverResult { get; set; }
        public string PushId { get; set; }
    }
}
