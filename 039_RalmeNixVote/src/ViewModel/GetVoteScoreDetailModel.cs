/*
 * Holds a vote result's total score, average score and list of votes for binding. Each setter
 * stores the value and then raises PropertyChanged with the property's own name, so bound views
 * refresh.
 */
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.JsonModel.Vote;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.Vote.Service;
using RalmeNix.JsonModel.Message.SendControlMessage;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using MelroRex.LaunchUtils;
using RalmeNix.Vote.Language;
using RalmeNix.JsonModel.Vote.AddVote;

namespace RalmeNix.Vote.ViewModel
{
    /// <summary>
    /// 投票结果
    /// </summary>
    public class GetVoteScoreDetailModel : ViewModelBase
    {
        private double _totalScore;
        private double _average;
        private ObservableCollection<VoteModel> _taskVoteModelList;

        /// <summary>
        /// 总分
        /// </summary>
        public double ToTalScore
        {
            get { return _totalScore; }
            set
            {
                _totalScore = value;
                // The name string must match the property name exactly, or the binding will not
                // refresh.
                RaisePropertyChanged("ToTalScore");
            }
        }

        /// <summary>
        /// 平均分
        /// </summary>
        public double Average
        {
            get { return _average; }
            set
            {
                _average = value;
                RaisePropertyChanged("Average");
            }
        }


        /// <summary>
        /// 投票列表
        /// </summary>
        public ObservableCollection<VoteModel> TaskVoteModelList
        {
            get { return _taskVoteModelList; }
            set
            {
                // Assigning a new collection raises a change for the property itself. Adding or
                // removing items notifies through ObservableCollection instead.
                _taskVoteModelList = value;
                RaisePropertyChanged("TaskVoteModelList");
            }
        }
    }
}
