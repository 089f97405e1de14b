namespace AddinService.Interface.BusinessCommon
{
    using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;

    /// <summary>
    /// 使用记录通用服务
    /// </summary>
    public interface IRecordCommonService
    {
        /// <summary>
        /// 获取使用记录通用请求参数
        /// </summary>
        /// <param name="recordType">使用记录类型</param>
        /// <returns>请求记录通用信息</returns>
        SubmitUseRecordCommonReq GetReq(RecordCommonType recordType);

        /// <summary>
        /// 提交使用记录通用
        /// </summary>
        /// <param name="recordType">使用记录类型</param>
        /// <param name="req">请求记录通用信息</param>
        void SubmitRecordCommon(RecordCommonType recordType, SubmitUseRecordCommonReq req = null);
    }
}
