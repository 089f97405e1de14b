/*
 * Turns an OutdatedCourseRecord into a ResourceInfo. courseRecordType selects the hot type through
 * GetHotType, and format gives the extension and format type. The encryption status and content
 * key are copied, and the record itself is stored in AddInfo.Reserve. Null or non-matching input
 * gives null, and a URI is set only when the record has a file path.
 */
using System;
using System.Reflection;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ResourceInfoConverter
{
    public class OutdatedCourseRecordConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            OutdatedCourseRecord outdatedCourseRecord = value as OutdatedCourseRecord;
            if (outdatedCourseRecord == null)
            {
                return null;
            }

            // GetFormatTypeByExt may be called twice. An ImageLink result becomes None and any
            // other result is kept, so a format mapping to ImageLink ends as TypeFile None while
            // FileExtension still holds the format string. Id and No both take contentId.
            ResourceInfo resource = new ResourceInfo
            {
                TypeInfo = new ResourceTypeInfo
                {
                    TypeHot = GetHotType(outdatedCourseRecord.courseRecordType),
                    FileExtension = outdatedCourseRecord.format,
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(outdatedCourseRecord.format) == FormatType.ImageLink ? FormatType.None : BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(outdatedCourseRecord.format)
                },
                AddInfo = new ResourceAddInfo { Reserve = outdatedCourseRecord },
                EncryptInfo = new ResourceEncryptInfo{ EncryptState = ResourceEncryptStatus.GetANewStatus(outdatedCourseRecord.encryptStatus), ContentKey = outdatedCourseRecord.contentKey },
                UriInfo = new ResourceUriInfo {IsStream = false},
                Id = outdatedCourseRecord.contentId,
                No = outdatedCourseRecord.contentId,
                Title = outdatedCourseRecord.courseRecordName,
            };
            // Without a file path UriInfo.Uri stays unset. No file id is passed, so the relative
            // path is the only source for the URI.
            if (!string.IsNullOrEmpty(outdatedCourseRecord.filePath))
            {
                resource.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(outdatedCourseRecord.filePath,null);
            }
            return resource;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(OutdatedCourseRecord);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Maps the parsed record type to a hot type with one case per listed RecordTypeEnum value,
        /// and unlisted values give HotType.None. Resource maps to FileAddthingsNolinkUrl, the
        /// value other converters here treat as having no file format.
        /// </summary>
        private HotType GetHotType(string courseRecordType)
        {
            RecordTypeEnum recordTypeEnum = EnumUtils.StringToEnum<RecordTypeEnum>(courseRecordType);
            switch (recordTypeEnum)
            {
                case RecordTypeEnum.ImageText:
                    return HotType.CourseRecordPage;//图文备课
                case RecordTypeEnum.Resource:
                    return HotType.FileAddthingsNolinkUrl;//链接
                case RecordTypeEnum.StudyCard:
                    return HotType.CourseRecordStudycard;//学习卡片
                case RecordTypeEnum.Micro:
                    return HotType.CourseRecordMicro;//微课
                case RecordTypeEnum.MindMap:
                    return HotType.Mindmap;//思维导图
                case RecordTypeEnum.Picture:
                    return HotType.PicBig;//图片
                case RecordTypeEnum.Test:
                    return HotType.CourseRecordQuestion;//自测题
                case RecordTypeEnum.Exercise:
                    return HotType.CourseRecordExercises;//练习题
                case RecordTypeEnum.Exam:
                    return HotType.CourseRecordTestpaper;//期末测试
                case RecordTypeEnum.Solution:
                    return HotType.CourseRecordSolution;//解决方案
                default:
                    return HotType.None;
            }
        }
    }
}
