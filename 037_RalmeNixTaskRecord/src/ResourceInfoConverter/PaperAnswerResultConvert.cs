/*
 * Wraps a paper answer result identifier into a ResourceInfo with hot type AnswerResult, an empty
 * URI, no decryption and link display; the value's ToString() becomes the Id.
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
using RalmeNix.LaunchMVVM;
using RalmeNix.TaskRecord.View.Papper.TeachCenter;
using MelroRex.LaunchUtils;

namespace RalmeNix.TaskRecord.ResourceInfoConverter
{
    public class PaperAnswerResultConvert : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            // value must be non-null because ToString is called on it directly. For the declared
            // string input, ToString returns the same text.
            var answerResult = value.ToString();

            ResourceInfo resourceInfo = new ResourceInfo
            {
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = HotType.AnswerResult
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = ""
                },
                Id = answerResult,
                ShowType = ResourceShowType.LinkShow
            };
            return resourceInfo;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(string);
        }

        public void Dispose()
        {
        }
    }
}
