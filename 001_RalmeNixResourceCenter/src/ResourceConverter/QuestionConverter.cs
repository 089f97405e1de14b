/*
 * Converts a platform question object into a ResourceInfo tagged as HotType.Questions. The result
 * has no file type, an empty URI, an empty content key and the not-decryption encrypt state. Input
 * that is not a question gives null.
 */
using System;
using System.CodeDom.Compiler;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;

namespace RalmeNix.ResourceCenter.ResourceConverter
{
    ///<summary>
    ///小题篮的平台与LS之间的转换器
    ///</summary>
    internal class QuestionConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            question question = value as question;
            if (question == null)
            {
                return null;
            }

            var addInfo = new ResourceAddInfo();
            // Only the id, author, code and title come from the question. Every other field is a
            // fixed value, so no type or URI service is called.
            return new ResourceInfo()
            {
                AuthorId = question.creator,
                Id = question.questionId,
                No = question.questionCode,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption(), ContentKey = "" },
                ResourceDetails = null,
                Title = question.title,
                TypeInfo = new ResourceTypeInfo() { TypeHot = HotType.Questions },
                UriInfo = new ResourceUriInfo() { IsStream = false, Uri = "" },

            };
        }

        public Type GetBeforeConvertType()
        {
            return typeof(question);
        }

        public void Dispose()
        {
        }
    }
}
