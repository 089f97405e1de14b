using System;
using System.Collections.Generic;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Formula;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.Formula
{
    /// <summary>
    /// A saved formula's details: its drawing board (title, creator, properties, image and source
    /// file), looked up by the board id the resource carries.
    /// </summary>
    [ResourceContract(TypeHot = HotType.FormulaEditor)]
    [ResourceContract(TypeHot = HotType.FormulaEditor, ShowType = ResourceShowType.Default)]
    public class FormulaDetials : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var req = new getGeometricDrawingBoardListReq
            {
                searchConditionList = new List<SearchCondition>
                {
                    new SearchCondition { key = "boardId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal), value = resourceInfo.Id }
                }
            };
            getGeometricDrawingBoardListRes res;
            var ok = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getGeometricDrawingBoardListReq, getGeometricDrawingBoardListRes>().GetJsonData(req, out res);
            resp = res;
            errorMessage = !ok && res != null && res.serverResult != null ? res.serverResult.resultMessage : string.Empty;
            return ok;
        }
    }

    /// <summary>
    /// A formula's details as the resource 016's flow downloads: the source file of the board's
    /// first image, which FormulaEditView loads. A reply without one leaves the resource as it was.
    /// </summary>
    public class FormulaDetailConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            var res = value as getGeometricDrawingBoardListRes;
            if (res == null || res.geometricDrawingBoardList == null || res.geometricDrawingBoardList.Count == 0)
                return null;
            var board = res.geometricDrawingBoardList[0];
            var image = board.geometricImageList != null && board.geometricImageList.Count > 0 ? board.geometricImageList[0] : null;
            if (image == null || string.IsNullOrEmpty(image.sourceFilePath))
                return null;
            return new ResourceInfo
            {
                Id = board.boardId,
                AuthorId = board.creatorId,
                Title = board.boardName,
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                TypeInfo = new ResourceTypeInfo
                {
                    TypeHot = HotType.FormulaEditor,
                    FileExtension = FileUtils.GetFileExtNonePoint2(image.sourceFilePath),
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(image.sourceFilePath)
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = ServerUriService.GetServerUriByRelativePathOrFileId(image.sourceFilePath),
                    NeedReDownLoad = true
                }
            };
        }

        public Type GetBeforeConvertType()
        {
            return typeof(getGeometricDrawingBoardListRes);
        }

        public void Dispose()
        {
        }
    }
}
