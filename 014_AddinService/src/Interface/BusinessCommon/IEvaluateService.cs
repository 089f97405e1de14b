using RalmeNix.JsonModel.PrepareLesson;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 评价服务
    /// </summary>
    public interface IEvaluateService
    {   
        /// <summary>
        /// 预习资源评价模式
        /// 1.实心星星
        /// 2.空心星星
        /// </summary>
        string PrepareLessonEvaluateMode { get; set; }
        /// <summary>
        /// 试卷评价模式
        /// </summary>
        string PaperEvaluateMode { get; set; }
        /// <summary>
        /// 讨论评价模式
        /// </summary>
        string TopicEvaluateMode { get; set; }
        /// <summary>
        /// 获取评价类型
        /// </summary>
        /// <param name="screentype">屏幕类型</param>
        string GetEvaluateType(string screentype);
        /// <summary>
        /// 得到评语列表
        /// </summary>
        GetEvaluateItemListResp EvaluateItemList { get; }
        /// <summary>
        /// 刷新评语列表
        /// </summary>
        void RefreshEvaluateItemList( );
    }
}
