/*
 * Loads a vote's details for display and prepares them for the view. GetResourceInfo requests the
 * vote by id and sub-content type. On success it turns on the vote-type selector when score voting
 * is loaded, and pushes the parent vote type down to each child vote and its items while giving
 * each child a numbered title.
 */
using RalmeNix.Vote.Service;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Vote.GetVoteInfo;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Vote;
using AddinService.Model.Resource;
using AddinService.Model.SystemConfig;

namespace RalmeNix.Vote.ViewModel
{
    /// <summary>
    /// Registered for vote resources in both the complete and summary show types.
    /// </summary>
    [ResourceContract(TypeHot = HotType.Vote, ShowType = ResourceShowType.Complete)]
    [ResourceContract(TypeHot = HotType.Vote, ShowType = ResourceShowType.Summary)]
    public class VoteDetials : IResourceDetails
    {
        /// <summary>
        /// 获取投票详情
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="resp"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var votePreviewService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetVoteInfoReq, GetVoteInfoResp>();
            // The sub-content type is derived from the resource's hot type rather than passed in.
            var subContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetSubContentTypeByHotType(resourceInfo.TypeInfo.TypeHot);
            var req = new GetVoteInfoReq()
            {
                voteId = resourceInfo.Id,
                subContentType = subContentType
            };

            GetVoteInfoResp voteResp;
            var success = votePreviewService.GetJsonData(req, out voteResp, out errorMessage, resourceInfo.IsSynced);
            resp = voteResp;
            // A failed call returns false. A successful call with no response returns true with
            // resp null, so callers must check resp.
            if (!success || voteResp == null)
            {
                return success;
            }

            var allSetting = ContextService.AddInDataCtx.SystemConfig.PreparationConfig.ModuleSettings;
            // The vote type selector (choice or score vote) is shown only when the vote module's
            // score vote function is loaded.
            if (voteResp.vote != null && allSetting[ModuleKey.A_Vote] != null && allSetting[ModuleKey.A_Vote].FunctionSettings[AddinService.Model.SystemConfig.FunctionKey.ScoreVote].IsLoad)
            {
                voteResp.vote.CanSelectVoteType = System.Windows.Visibility.Visible;
            }
            if (voteResp.vote != null && voteResp.vote.childVoteList != null && voteResp.vote.childVoteList.Count > 0)
            {
                foreach (var questionvote in voteResp.vote.childVoteList)
                {
                    questionvote.voteType = voteResp.vote.voteType;
                    // If the localized topic label reads Topic and sequenceno is 3, the title
                    // becomes "Topic 3: " with a trailing space.
                    questionvote.VoteTitle = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Topic + " " + questionvote.sequenceno + ": ";

                    if (questionvote.itemList != null)
                    {
                        foreach (VoteItem voteText in questionvote.itemList)
                        {
                            voteText.voteType = questionvote.voteType;
                        }
                        // A maxVotes of 0 or less leaves the limit unchecked, while 3 sets it;
                        // children without an itemList keep their existing value.
                        questionvote.maxVotesChecked = questionvote.maxVotes > 0 ;
                    }
                }
            }
            return true;
        }
    }
}
