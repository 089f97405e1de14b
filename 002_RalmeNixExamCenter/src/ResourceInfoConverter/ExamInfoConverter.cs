/*
 * Wraps an ExamInfo as a ResourceInfo so the resource framework can handle a published exam paper.
 * The paper id becomes the resource Id, and the ExamInfo object itself is carried in
 * AddInfo.Reserve. The type is marked as an exam paper that is not a stream and not decrypted, and
 * GetBeforeConvertType reports ExamInfo as the accepted input type.
 */
using System;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.ExamCenter.GetTeacherPublishedThemePaper;


namespace RalmeNix.ExamCenter.ResourceInfoConverter
{
    public class ExamInfoConverter : IResourceInfoConverter
    {
        public void Dispose()
        {
           
        }

        public ResourceInfo Convert(object value)
        {
            ExamInfo examInfo = value as ExamInfo;

            // Any other input type, or null, yields null instead of an exception.
            if (examInfo == null)
                return null;
            ResourceInfo resourceInfo = new ResourceInfo()
            {
                Id = examInfo.paperId,
                AddInfo = new ResourceAddInfo()
                {
                    Reserve = examInfo

                },
                TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = HotType.ExamPaper
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                },
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                }
            };
            return resourceInfo;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(ExamInfo);
        }
    }
}
