/*
 * Builds a ResourceInfo from one student's micro-curriculum task result, using only the first
 * picture entry in its result list. That entry's resultPicType chooses the hot type through
 * GetHotType. Its fileType gives the extension and format type, and its publishId and
 * resultPicName become Id and Title. Null input, or a missing or empty result list, gives null.
 */
using System;
using System.Linq;
using System.Reflection;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.MicroCurriculum;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLesson;
using TaskResultStuInfo = RalmeNix.JsonModel.MicroCurriculum.TaskResultStuInfo;
using TaskResultInfo = RalmeNix.JsonModel.MicroCurriculum.TaskResultInfo;

namespace RalmeNix.TaskRecord.ResourceInfoConverter
{
    public class MicroCurriculumPaperResultConvert : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            TaskResultStuInfo taskResultStuInfo = value as TaskResultStuInfo;
            if (taskResultStuInfo == null)
            {
                return null;
            }

            TaskResultInfo taskResultInfoLLL = taskResultStuInfo.taskResult;
            // Any of these three conditions returns null, which keeps resultPicList[0] below from
            // being read on a null or empty list.
            if (taskResultInfoLLL == null || taskResultInfoLLL.resultPicList == null || !taskResultInfoLLL.resultPicList.Any())
            {
                return null;
            }

            // Only the first entry is described; any further entries are ignored.
            RalmeNix.JsonModel.MicroCurriculum.ResultPicList resultPicList = taskResultInfoLLL.resultPicList[0];
            HotType hotType = GetHotType(resultPicList.resultPicType);

            // The URI stays empty; no server path is built for this entry.
            string filePath = string.Empty;

            ResourceInfo resourceInfo = new ResourceInfo
            {
                AuthorId = taskResultInfoLLL.createUserId,
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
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
                    Uri = filePath
                },
                Id = resultPicList.publishId,
                ShowType = ResourceShowType.LinkShow,
                Title = resultPicList.resultPicName

            };
            
            // A no-link-URL hot type carries no file format, so TypeFile is reset to None.
            if (resourceInfo.TypeInfo.TypeHot == HotType.FileAddthingsNolinkUrl)
            {
                resourceInfo.TypeInfo.TypeFile = FormatType.None;
            }

            return resourceInfo;
        }

        /// <summary>
        /// MacroClass maps to MicroudyMcc and every other parsed value maps to FileAddthingsAttach.
        /// </summary>
        private HotType GetHotType(string resultPicType)
        {
            ResultPicTypeEnum resultPicTypeEnum = EnumUtils.StringToEnum<ResultPicTypeEnum>(resultPicType);

            if (resultPicTypeEnum == ResultPicTypeEnum.MacroClass)
            {
                return HotType.MicroudyMcc;
            }
            
            return HotType.FileAddthingsAttach;
        }

        public Type GetBeforeConvertType()
        {
            return typeof (TaskResultStuInfo);
        }

        
        public void Dispose()
        {
        }
    }
}
