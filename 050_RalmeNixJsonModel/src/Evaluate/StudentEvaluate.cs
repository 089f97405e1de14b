/*
 * Models one student's evaluation entry for bound views. Counts are stored as strings: empty ones
 * read back as "0", the minus count is shown with a leading "-", and rank_int parses the like
 * count for ordering. PinYin and Visible stay on the client, excluded from JSON by JsonIgnore.
 */
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Windows;

namespace RalmeNix.JsonModel.Evaluate
{
    /// <summary>
    /// 学生评价信息，继承ModelBase，包含点赞数、批评数、表扬数、名称、头像等属性。
    /// </summary>
    public class StudentEvaluate : ModelBase
    {
        /// <summary>
        /// 点赞数
        /// </summary>
        private string _evaluateNum;
        /// <summary>
        /// 批评数
        /// </summary>
        private string _minusNum;
        /// <summary>
        /// 表扬数
        /// </summary>
        private string _plusNum;
        /// <summary>
        /// 点赞数：为空时返回"0"
        /// </summary>
        public string evaluateNum
        {
            get
            {
                // Reading writes "0" into the field when it is null or empty, without a change
                // notification.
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
        /// <summary>
        /// 批评数
        /// </summary>
        public string minusNum
        {
            get
            {
                if (string.IsNullOrEmpty(_minusNum))
                {
                    _minusNum = "0";
                }
                if ("0" == _minusNum)
                {
                    return "0";
                }
                else
                {
                    // A sign is added only when it is missing: "3" reads as "-3", "-3" stays "-3",
                    // and null or "" read as "0".
                    if (!_minusNum.StartsWith("-"))
                    {
                        return "-" + _minusNum;
                    }
                    return _minusNum;
                }
            }
            set
            {
                _minusNum = value;
                RaisePropertyChanged("minusNum");
            }
        }
        /// <summary>
        /// 表扬数
        /// </summary>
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
        /// rank is an unparsed string; numeric ordering comes from rank_int, which reads
        /// evaluateNum instead.
        /// </summary>
        public string rank
        {
            get;
            set;
        }
        /// <summary>
        /// 点赞数（int形式）
        /// </summary>
        public int rank_int
        {
            get
            {
                if (string.IsNullOrEmpty(evaluateNum))
                {
                    return 0;
                }
                int result;
                // Parses evaluateNum, which is never empty once its getter has run; text that is
                // not a valid int, such as "1.5" or a value past int.MaxValue, gives 0.
                if (int.TryParse(evaluateNum, out result))
                {
                    return result;
                }
                return 0;
            }
        }
        public string studentId
        {
            get;
            set;
        }
        public string studentFileImgs
        {
            get;
            set;
        }
        public string studentName
        {
            get;
            set;
        }
        public string recordId
        {
            get;
            set;
        }
        /// <summary>
        /// 姓名拼音
        /// </summary>
        [JsonIgnore]
        public string PinYin
        {
            get;
            set;
        }
        [JsonIgnore]
        public Visibility Visible
        {
            get
            {
                return this._visible;
            }
            set
            {
                this._visible = value;
                base.RaisePropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Left unassigned, the field holds the enum's default value, Visibility.Visible, so every
        /// new entry starts visible.
        /// </summary>
        private Visibility _visible;
    }
}
