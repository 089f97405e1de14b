/*
 * Converts a LessonResourceInfo into a ResourceInfo by deriving the file extension, server URI and
 * encryption state from the lesson data. Any other input yields null. GetBeforeConvertType reports
 * the accepted input type, and Dispose has nothing to release.
 */
using System;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using AddinService.Model.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum.Resource;

namespace RalmeNix.TeacherCenter.ResourceInfoConverter
{
    public class LessonResourceInfoConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            LessonResourceInfo lessonResourceInfo = value as LessonResourceInfo;
            // A null value or one that is not a LessonResourceInfo returns null instead of
            // throwing, so callers must handle a null result.
            if (lessonResourceInfo == null)
            {
                return null;
            }

            string tempExtNonePoint;
            // When isEncrypt is "4" and the path ends in ".dcf" (case-insensitive check), that
            // suffix is removed before the extension is read, so "a.mp4.dcf" gives the extension
            // of "a.mp4". Every other path is read as it stands.
            if (lessonResourceInfo.isEncrypt != "4")
            {
                tempExtNonePoint = FileUtils.GetFileExtNonePoint(lessonResourceInfo.file.filePath);
            }
            else
            {
                if (lessonResourceInfo.file.filePath.ToLower().EndsWith(".dcf"))
                {
                    tempExtNonePoint = FileUtils.GetFileExtNonePoint(lessonResourceInfo.file.filePath.Replace(".dcf", ""));
                }
                else
                {
                    tempExtNonePoint = FileUtils.GetFileExtNonePoint(lessonResourceInfo.file.filePath);
                }
            }

            ResourceInfo resourceInfo = new ResourceInfo()
            {
                Id = lessonResourceInfo.resourceId,
                No = lessonResourceInfo.resourceCode,
                ResourceDetails = null,
                Title = lessonResourceInfo.resourceName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = tempExtNonePoint,
                    TypeFile = FormatType.ResourcePackageFormat,
                    TypeHot = HotType.LessonFormat
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = ServerUriService.GetServerUriByRelativePathOrFileId(lessonResourceInfo.file.filePath, null)
                },
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetANewStatus(lessonResourceInfo.isEncrypt),
                    ContentKey = lessonResourceInfo.contentKey
                }
            };

            return resourceInfo;
        }

        public void Dispose()
        {

        }

        public Type GetBeforeConvertType()
        {
            return typeof(LessonResourceInfo);
        }
    }
}
