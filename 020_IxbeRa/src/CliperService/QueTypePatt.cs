namespace IxbeRa.CliperService
{
    /// <summary>
    /// 题型规则对象
    /// </summary>
    public class QueTypePatt
    {
        /// <summary>
        /// 题型对象
        /// </summary>
        public QueTypePatt()
        {
        }

        /// <summary>
        /// 题型对象
        /// </summary>
        /// <param name="queType"></param>
        /// <param name="queTitle"></param>
        /// <param name="right"></param>
        /// <param name="wrong"></param>
        public QueTypePatt(string queType, string queTitle, string right, string wrong)
        {
            // The values are raw XML text. Keyword fields hold one keyword per line.
            _queType = queType;
            _queTitle = queTitle;
            _right = right;
            _wrong = wrong;
        }

        private string _queType;

        /// <summary>
        /// 题型名字
        /// </summary>
        public string QueType
        {
            get { return _queType; }
            set { _queType = value; }
        }

        private string _queTitle;

        /// <summary>
        /// 填空题的正则字符串
        /// </summary>
        public string QueTitle
        {
            get { return _queTitle; }
            set { _queTitle = value; }
        }

        private string _right;

        /// <summary>
        /// 判断题的分割正则
        /// </summary>
        public string Right
        {
            get { return _right; }
            set { _right = value; }
        }

        private string _wrong;
        /// <summary>
        /// 判断题的分割正则
        /// </summary>
        public string Wrong
        {
            get { return _wrong; }
            set { _wrong = value; }
        }

    }
}
