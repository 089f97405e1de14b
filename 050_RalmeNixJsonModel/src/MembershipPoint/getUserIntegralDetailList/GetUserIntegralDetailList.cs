namespace RalmeNix.JsonModel.MembershipPoint.getUserIntegralDetailList
{
    #region 请求
    using global::System.Collections.Generic;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.LaunchMVVM.Model;

    /// <summary>
    /// Filters take the category codes listed below as strings; dates use yyyy-MM-dd.
    /// </summary>
    [Portal(ProtalName = "getUserIntegralDetailList")]
    public class GetUserIntegralDetailListReq : IReqBase
    {
        /// <summary>
        ///     	1：上课任务
        ///     2：积分兑换
        ///     3：作业练习
        ///     4：学习资源
        ///     5：课时评价
        ///     6：登录
        ///     7：推送资源
        ///     8：推送课时
        ///     9：系统消息
        ///     10：友邻
        ///     11：积分折算
        /// </summary>
        public List<string> categoryIdList { get; set; }
        /// <summary>
        ///     	自然日期-结束时间（yyyy-MM-dd）
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        ///     	zh-CN ：中文
        ///     en-US：英文
        ///     default:中文
        /// </summary>
        public string lang { get; set; }
        /// <summary>
        ///     	每页显示的数量 不指定 默认10条
        /// </summary>
        public string limit { get; set; }
        /// <summary>
        ///     	开始序列
        /// </summary>
        public string offset { get; set; }
        /// <summary>
        ///     	自然日期-开始时间（yyyy-MM-dd）
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        ///     	用户ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        ///     today:表示[今天]
        ///     week:表示[本周]
        ///     all:表示[所有]
        ///     
        ///     展示端和PC端有本周本月并且也有具体日期，传自然日期
        /// </summary>
        public string dateRange { get; set; }
    }

    #endregion

    #region 响应
    /// <summary>
    /// Paging counts are strings; callers must parse them before doing arithmetic.
    /// </summary>
    [Portal(ProtalName = "getUserIntegralDetailList")]
    public class GetUserIntegralDetailListResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
        /// <summary>
        ///     	当前页码
        /// </summary>
        public string currentPage { get; set; }
        /// <summary>
        ///     	每页显示的数量
        /// </summary>
        public string numberPerPage { get; set; }
        /// <summary>
        ///     	数据总的条数
        /// </summary>
        public string totalCount { get; set; }
        /// <summary>
        ///     	总的页数
        /// </summary>
        public string totalPageNum { get; set; }
        /// <summary>
        ///     	用户当前的积分
        /// </summary>
        public string userIntegralScore { get; set; }
        /// <summary>
        ///     	明细
        /// </summary>
        public List<IntegralDetail> integralDetailList { get; set; }
        /// <summary>
        ///     	积分类型
        /// </summary>
        public List<IntegralType> integralTypeList { get; set; }
    }
    #endregion

    #region
    /// <summary>
    ///     	integralDetailList
    /// </summary>
    public class IntegralDetail: ModelBase
    {
        /// <summary>
        /// Backing fields without change notification; only IntegralType raises PropertyChanged.
        /// </summary>
        private string _category;
        /// <summary>
        /// 	1：上课任务
        /// 2：积分兑换
        /// 3：作业练习
        /// 4：学习资源
        /// 5：课时评价
        /// 6：登录
        /// 7：推送资源
        /// 8：推送课时
        /// 9：系统消息
        /// 10：友邻
        /// 11：积分折算
        /// </summary>
        public string category
        {
            get { return _category; }
            set { _category = value; }
        }

        private string _categoryName;

        public string categoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }

        /// <summary>
        ///     	创建时间
        /// </summary>
        public string createTime { get; set; }
        /// <summary>
        ///     	详情描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        ///     	计分明细ID
        /// </summary>
        public string detailId { get; set; }
        /// <summary>
        ///     	计分项ID
        /// </summary>
        public string integraId { get; set; }
        /// <summary>
        ///     	 计分名称
        /// </summary>
        public string integraName { get; set; }
        /// <summary>
        ///     	计 分 值
        ///     可正负
        /// </summary>
        public string integraValue { get; set; }
        /// <summary>
        ///     	1:微课资源,2:学习任务,3:学习资源,4:课时,5:教学包
        /// </summary>
        public string module { get; set; }
        /// <summary>
        ///     	资源ID
        /// </summary>
        public string resourcesId { get; set; }
        /// <summary>
        ///     	资源名称
        /// </summary>
        public string resourcesName { get; set; }
        /// <summary>
        ///     	资源类型
        /// </summary>
        public string resourcesType { get; set; }
        /// <summary>
        ///     	学生ID
        /// </summary>
        public string userId { get; set; }
        /// <summary>
        ///     	学生姓名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// Nested type list on each detail, separate from the response-level integralTypeList.
        /// </summary>
        public List<IntegralType> integralTypeList { get; set; }
    }
    /// <summary>
    ///     	integralTypeList
    /// </summary>
    public class IntegralType: ModelBase
    {
        /// <summary>
        /// Value text may be negative, e.g. "-5"; it is kept as a string.
        /// </summary>
        private string _integraValue;
        /// <summary>
        ///     	计分项ID
        /// </summary>
        public string integraId { get; set; }
        /// <summary>
        ///     	计分项名称
        /// </summary>
        public string integraName { get; set; }

        /// <summary>
        ///     	计 分 值
        ///     可正负
        /// </summary>
        public string integraValue
        {
            get { return _integraValue; }
            set
            {
                _integraValue = value;
                // Notifies the view so bound point values refresh when they change.
                RaisePropertyChanged("integraValue");
            }
        }

        private bool _isChecked;

        /// <summary>
        /// UI selection state; it has no JsonIgnore, so Newtonsoft.Json serializes it with the
        /// rest.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }


    }
    #endregion



}
