/*
 * Supplies question details for display as resource content. PaperDetials fetches a question's
 * detail by resource id through the launcher's JSON data service. QuestionDetailViewModel then
 * takes the fetched response from the resource info and keeps its question for binding. The
 * ResourceContract attributes tie both classes to the Questions hot type and to their display
 * positions.
 */
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.Question.ViewModel
{
    //详情菜单
    [ResourceContract(ShowType = ResourceShowType.ContentPart, TypeHot = HotType.Questions, UsageEnvironment = ResourceEnvironment.All)]
    public class QuestionDetailViewModel : ViewModelBase, IResourceViewModel
    {
        //详情数据
        public GetQuestionDetailResp.Question QuestionDetail = new GetQuestionDetailResp.Question();

        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            // Details of any other type leave QuestionDetail at its empty default instance, though
            // the title is still cleared below.
            if (resourceInfo.ResourceDetails is GetQuestionDetailResp)
            {
                GetQuestionDetailResp detailResp = resourceInfo.ResourceDetails as GetQuestionDetailResp;
                // An empty type-level label falls back to the type-level name, so the view always
                // has a label to bind to.
                if (string.IsNullOrEmpty(detailResp.question.typelevellabelname))
                {
                    detailResp.question.typelevellabelname = detailResp.question.typelevelname;
                }
                QuestionDetail = detailResp.question;
            }
            resourceInfo.Title = "";  //不显示标题
        }

        public bool IsNeedDownload()
        {
            // The detail data arrives already fetched through SetResourceInfo, so no download step
            // is requested.
            return false;
        }
    }

    //获取试题详情
    [ResourceContract(ShowType = ResourceShowType.ContentPart, TypeHot = HotType.Questions)]
    [ResourceContract(ShowType = ResourceShowType.ContentMain, TypeHot = HotType.Questions)]
    public class PaperDetials : IResourceDetails
    {

        public bool GetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            IService<GetQuestionDetailReq, GetQuestionDetailResp> server = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionDetailReq, GetQuestionDetailResp>();
            // The resource id is sent as the question id.
            GetQuestionDetailReq data = new GetQuestionDetailReq() { questionid = resourceInfo.Id };
            GetQuestionDetailResp respOut;
            bool isResult = server.GetJsonData(data, out respOut, out errorMessage,true);
            // The typed response is handed back as IRespBase, and the service's success flag and
            // error message pass straight through to the caller.
            resp = respOut;
            return isResult;
        }
    }
}
