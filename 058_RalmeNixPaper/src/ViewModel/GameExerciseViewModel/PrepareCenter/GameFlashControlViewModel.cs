/*
 * Supplies the paper and game identifiers for a game-exercise resource in the student center
 * (Flash), the prepare center (Default and Edit) and prepare (Video), as declared by its
 * ResourceContract attributes. SetResourceInfo copies paperId, gamePath and gameId from the first
 * paper of a GetPaperInfoResp into public fields. IsNeedDownload reports that nothing has to be
 * downloaded.
 */
namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using AddinService.Model.Resource;
    using RalmeNix.JsonModel.Paper.GetPaperInfo;
    using RalmeNix.LaunchMVVM.ViewModel;
    using System;

    [ResourceContract(UsageEnvironment = ResourceEnvironment.StudentCenter, ShowType = ResourceShowType.Flash, TypeHot = HotType.GameExercise)]
    [ResourceContract(UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default, TypeHot = HotType.GameExercise)]
    [ResourceContract(UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video, TypeHot = HotType.GameExercise)]
    [ResourceContract(UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Edit, TypeHot = HotType.GameExercise)]
    public class GameFlashControlViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable
    {
        public string paperID;
        public string TemplateSwfPath;
        public string GameId;

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo">游戏资源信息</param>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            // When the details are not a GetPaperInfoResp or hold no papers, the fields keep their
            // previous values; only the first paper in the list is ever read.
            var paperInfo = resourceInfo.ResourceDetails as GetPaperInfoResp;
            if (paperInfo != null && paperInfo.paperList != null && paperInfo.paperList.Count > 0)
            {
                this.paperID = paperInfo.paperList[0].paperId;
                this.TemplateSwfPath = paperInfo.paperList[0].gamePath;
                this.GameId = paperInfo.paperList[0].gameId;
            }
        }

        public bool IsNeedDownload()
        {
            return false;
        }
    }
}
