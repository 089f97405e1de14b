/*
 * Holds one group's evaluation counts as strings and shapes them for display: empty counts read as
 * "0", the minus count gains a leading "-", and rank_int turns evaluateNum into an int.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Evaluate.GetEvaluateRankList
{
    /// <summary>
    /// 小组评价信息
    /// </summary>
    public class GroupEvaluate:ModelBase
    {
        private string _evaluateNum;
        private string _minusNum;
        private string _plusNum;
        public string evaluateNum
        {
            get
            {
                // The getter writes "0" back into the field without raising a change notification,
                // so later reads see the stored "0".
                if (string.IsNullOrEmpty(_evaluateNum))
                {
                    _evaluateNum = "0";
                }
                return _evaluateNum;
            }
            set
            {
                _evaluateNum = value;
                RaisePropertyChanged("evaluateNum");
            }
        }
        public string groupId { get; set; }
        public string groupName { get; set; }
        public string Pinyin { get; set; }
        public string minusNum
        {
            get
            {
                if (string.IsNullOrEmpty(_minusNum))
                {
                    _minusNum = "0";
                }
                // Any stored value other than "0" comes back with a "-" prefix added, for example
                // "3" reads as "-3"; the setter stores whatever it is given.
                if ("0" == _minusNum)
                {
                    return "0";
                }
                return "-" + _minusNum;
            }
            set
            {
                _minusNum = value;
                RaisePropertyChanged("minusNum");
            }
        }
        public string plusNum
        {
            get
            {
                if (string.IsNullOrEmpty(_plusNum))
                {
                    _plusNum = "0";
                }
                return _plusNum;
            }
            set
            {
                _plusNum = value;
                RaisePropertyChanged("plusNum");
            }
        }
        /// <summary>
        /// rank is passed through as text; rank_int is computed from evaluateNum, not from rank.
        /// </summary>
        public string rank { get; set; }
        public int rank_int
        {
            get
            {
                if (string.IsNullOrEmpty(evaluateNum))
                {
                    return 0;
                }
                int result;
                // int.TryParse yields 0 for non-numeric or out-of-range text, for example "12"
                // gives 12 and "abc" gives 0.
                if (int.TryParse(evaluateNum, out result))
                {
                    return result;
                }
                return 0;
            }
        }
        public string stuNum { get; set; }
    }
}
