/*
 * Converts one ResultPicList entry, a result file, into a ResourceInfo. resultPicType picks the
 * hot type, and fileUrl or fileId gives the server URI. A local download path is formed from the
 * resource folder, fileId and fileType. JPG results are then retyped as ImageResult while other
 * results get a title, and the raw fileUrl is kept in AddInfo.Reserve. Null or non-matching input
 * gives null.
 */
using System;
using System.Reflection;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ResourceInfoConverter
{
    public class ResultPicListConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            ResultPicList resultPicList = value as ResultPicList;

            if (resultPicList == null)
            {
                return null;
            }

            HotType hotType = GetHotType(resultPicList.resultPicType);

            string filePath = string.Empty;
            // The server URI is requested when either fileUrl or fileId is present; if both are
            // empty the URI stays an empty string.
            if (!string.IsNullOrEmpty(resultPicList.fileUrl) || !string.IsNullOrEmpty(resultPicList.fileId))
            {
                filePath = ServerUriService.GetServerUriByRelativePathOrFileId(resultPicList.fileUrl, resultPicList.fileId);
            }

            
            
            // LocalDownloadPath is built unconditionally: fileId "abc" with fileType "pdf" gives
            // ResourcePath\abc.pdf, and empty values still produce a path such as ResourcePath\.
            // with both empty.
            ResourceInfo resourceInfo = new ResourceInfo
            {
                AuthorId = resultPicList.createUserId,
                AuthorName = resultPicList.createUserName,
                EncryptInfo = new ResourceEncryptInfo{ EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = resultPicList.fileType,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resultPicList.fileType),
                    TypeHot = hotType
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = filePath,
                    LocalDownloadPath = RalmeNix.BusinessCommon.ConstValue.SystemConstValue.ResourcePath + "\\" + resultPicList.fileId + "." + resultPicList.fileType
                },
                Id = resultPicList.fileId,
                ShowType = ResourceShowType.LinkShow,
                SecondTitle = resultPicList.resultPicName
            };


            // Order matters. The no-link case sets TypeFile to None first, so it can never match
            // the JPG check below and keeps its hot type.
            if (resourceInfo.TypeInfo.TypeHot == HotType.FileAddthingsNolinkUrl)
            {
                resourceInfo.TypeInfo.TypeFile = FormatType.None;
            }
            // JPG results get the ImageResult hot type and only the SecondTitle set above; every
            // other result also gets resultPicName as Title.
            if (resourceInfo.TypeInfo.TypeFile == FormatType.JPG)
            {
                resourceInfo.TypeInfo.TypeHot = HotType.ImageResult;
            }
            else
            {
                resourceInfo.Title = resultPicList.resultPicName;
            }

            resourceInfo.AddInfo = new ResourceAddInfo();
            resourceInfo.AddInfo.Reserve = resultPicList.fileUrl;

            return resourceInfo;
        }

        /// <summary>
        /// MacroClass maps to BookOfMasterResult here, unlike MicroCurriculumPaperResultConvert,
        /// and unlisted values fall back to FileAddthingsAttach.
        /// </summary>
        private HotType GetHotType(string resultPicType)
        {
            ResultPicTypeEnum resultPicTypeEnum = EnumUtils.StringToEnum<ResultPicTypeEnum>(resultPicType);
            switch (resultPicTypeEnum)
            {
                case ResultPicTypeEnum.MacroClass:
                    return HotType.BookOfMasterResult;
                case ResultPicTypeEnum.MicroCourse:
                    return HotType.FileAddthingsNolinkUrl;
                case ResultPicTypeEnum.Classroom:
                    return HotType.ChineseRecordColorNote;
                case ResultPicTypeEnum.Paper:
                    return HotType.ResourcesResultPaper;
                default:
                    return HotType.FileAddthingsAttach;
            }
        }

        public Type GetBeforeConvertType()
        {
            return typeof (ResultPicList);
        }

        public void Dispose()
        {
        }
    }
}
