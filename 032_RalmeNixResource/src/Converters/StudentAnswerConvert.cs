/*
 * Turns one ContentAnswerInfo into a ResourceInfo that points at the student's answer file,
 * through the IResourceInfoConverter interface. The answer's userAnswer is used as a relative path
 * or file id for the server URI and as the source of the file extension and type. When no Title is
 * set, userAnswer also supplies the display title. Answers with no userAnswer or with answerType
 * "2" give null, and any exception during the build is logged and also gives null.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PushResource.getContentTaskAnswer;
using System;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Interface.ResourceFlow.Component;


namespace RalmeNix.Resource.Converters
{
    /// <summary>
    /// StudentAnswerConvert
    /// </summary>
    public class StudentAnswerConvert : IResourceInfoConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public ResourceInfo Convert(object value)
        {
            // Failures in the resource type and server URI lookups end here as a logged null and
            // do not reach the caller.
            try
            {
                var getUserAnswerInfo = value as ContentAnswerInfo;

                // Null, empty-answer and answerType "2" inputs are filtered before any service
                // call, so they return null without a log entry.
                if (getUserAnswerInfo == null || string.IsNullOrEmpty(getUserAnswerInfo.userAnswer)
                    || getUserAnswerInfo.answerType == "2") return null;
                string ext = FileUtils.GetFileExtNonePoint(getUserAnswerInfo.userAnswer);
                //文件热度
                var hotType = HotType.User;
                //非加密
                bool isPwd = false;
                string uri = ServerUriService.GetServerUriByRelativePathOrFileId(getUserAnswerInfo.userAnswer, null);

                #region 加密处理

                // Marked as not needing decryption, in line with the false isPwd used for IsStream
                // below.
                var encrypt = new ResourceEncryptInfo();
                encrypt.EncryptState = ResourceEncryptStatus.GetNotDecryption();

                #endregion 加密处理

                // Id comes from putId, and the resource type service maps the extension to
                // TypeFile.
                ResourceInfo resourceInfo = new ResourceInfo
                {
                    Id = getUserAnswerInfo.putId,
                    TypeInfo = new ResourceTypeInfo
                    {
                        TypeHot = hotType,
                        FileExtension = ext,
                        TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext)
                    },
                    //加密信息
                    EncryptInfo = encrypt,
                    Title = string.IsNullOrEmpty(getUserAnswerInfo.Title) ? (FileHelper.GetFileNameNoneExt(getUserAnswerInfo.userAnswer)) : getUserAnswerInfo.Title,
                    UriInfo = new ResourceUriInfo
                    {
                        IsStream = isPwd,
                        Uri = uri
                    }


                };
                return resourceInfo;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "文件转换异常", "");
                return null;
            }


        }

        /// <summary>
        /// GetBeforeConvertType
        /// </summary>
        /// <returns></returns>
        public Type GetBeforeConvertType()
        {
            // Reports ContentAnswerInfo as the accepted input, the same type Convert casts to.
            // Other inputs give null there.
            return typeof(ContentAnswerInfo);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
        }

    }
}
