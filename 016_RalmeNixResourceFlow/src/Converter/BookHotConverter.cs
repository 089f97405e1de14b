using System;
using System.Globalization;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.Utils;

namespace RalmeNix.ResourceFlow.Converter
{
    /// <summary>
    /// Maps a hot-list book entry to a ResourceInfo with an empty Uri, so a later step must fill in
    /// the location before download.
    /// </summary>
    public class BookHotConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            // Any other input type yields null rather than an exception, so callers must handle
            // null.
            var bookHot = value as BookHot;
            if (bookHot == null)
            {
                return null;
            }

            // The sub content type number is passed as an invariant-culture string, so the lookup
            // does not depend on the current culture.
            HotType hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(bookHot.subContentType.ToString(CultureInfo.InvariantCulture));
          
            var resourceAddInfo = new ResourceAddInfo();

            return new ResourceInfo
                       {
                           AuthorId = bookHot.createrId,
                           Id = bookHot.courseWareId,
                           No = bookHot.resourceCode,
                           AddInfo = resourceAddInfo,
                           EncryptInfo = new ResourceEncryptInfo{EncryptState = ResourceEncryptStatus.GetANewStatus(bookHot.encryptStates),ContentKey = bookHot.contentKey},
                           ResourceDetails = null,
                           Title = bookHot.title,
                           TypeInfo = new ResourceTypeInfo
                           {
                               FileExtension = bookHot.format,
                               TypeFile = string.IsNullOrEmpty(bookHot.format) ? FormatType.Other : BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(bookHot.format),
                               TypeHot = hotType
                           },
                           UriInfo = new ResourceUriInfo{IsStream = false,Uri = ""},
                           SubContentType = bookHot.subContentType
                       };
        }

        public Type GetBeforeConvertType()
        {
            return typeof(BookHot);
        }

        public void Dispose()
        {
        }
    }
}
