/*
 * Registers, through ResourceContract, a resource-details provider for HotType.Pagequestioninfo
 * shown in Single mode. Its GetResourceInfo ignores the resource it is given and always succeeds,
 * handing back an empty error message and a new, unfilled GetQuestionDetailResp.
 */
using System;
using System.Linq;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;

namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    /// <summary>
    /// 自定义查看某个试卷的试题详细内容
    /// </summary>
    [ResourceContract(TypeHot = HotType.Pagequestioninfo, ShowType = ResourceShowType.Single)]
    public class GetQuestionDetials : IResourceDetails
    {
        /// <summary>
        /// 获取资源的详细信息
        /// </summary>
        /// <param name="resourceInfo">资源对象</param>
        /// <param name="resp">返回对象</param>
        /// <param name="errorMessage">反馈的报错信息对象</param>
        /// <returns>操作是否成功</returns>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            errorMessage = string.Empty;
            // A new response is built on every call, and nothing from resourceInfo is put into it.
            resp = new GetQuestionDetailResp();
            return true;
        }
    }
}
