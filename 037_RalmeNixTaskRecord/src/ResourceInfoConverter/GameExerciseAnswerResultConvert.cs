/*
 * Wraps a game exercise answer result, passed as a list of strings, into a ResourceInfo. It has
 * hot type AnswerGameResult, an empty URI, no decryption and link display, and the list's first
 * element is the Id.
 */
using System;
using System.Collections.Generic;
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
    class GameExerciseAnswerResultConvert : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            // Precondition: value must be a non-empty List<string>. answerResult[0] is read
            // without a null or count check, so other input throws instead of returning null.
            List<string> answerResult = value as List<string>;

            // TypeFile is left unset, so only the hot type identifies this resource.
            ResourceInfo resourceInfo = new ResourceInfo
            {
                AuthorId = "",
                EncryptInfo = new ResourceEncryptInfo { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                ResourceDetails = null,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = "",
                    TypeHot = HotType.AnswerGameResult
                },
                UriInfo = new ResourceUriInfo
                {
                    IsStream = false,
                    Uri = ""
                },
                Id = answerResult[0],
                ShowType = ResourceShowType.LinkShow
            };
            return resourceInfo;
        }

        public Type GetBeforeConvertType()
        {
            return typeof (List<string>);
        }

        public void Dispose()
        {
        }
    }
}
