/*
 * Turns a ZipNodeInfo into a ResourceInfo for the resource flow. Any other input, or null, is
 * logged with a stack trace and gives null. The result takes its title from the node name and its
 * extension and file type from the node path. Its hot type is ZipPackage. Its URI is the node
 * path, and it is not a stream. The encryption state comes from
 * ResourceEncryptStatus.GetNotDecryption(). GetBeforeConvertType reports ZipNodeInfo, the only
 * input type Convert accepts.
 */
using System;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.GeneralFile.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.GeneralFile.ResourceInfoConverter
{
    public class ZipInfoConverter : AddinService.Interface.ResourceFlow.Component.IResourceInfoConverter
    {
        #region IResourceInfoConverter 成员

        public void Dispose()
        { 
            
        }

        public ResourceInfo Convert(object value)
        {
            // The as-cast yields null both for null input and for any object that is not a
            // ZipNodeInfo, so one check covers both cases.
            var zipNodeInfo = value as ZipNodeInfo;
            if (zipNodeInfo == null)
            {
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), "resource is null or not ZipNodeInfo", "");
                return null;
            }
            // Both the extension and the file type are derived from zipNodeInfo.Path, so a node
            // with a null or empty path passes that value straight to those helpers.
            return new ResourceInfo
                               {
                                   EncryptInfo =
                                       new ResourceEncryptInfo
                                           {
                                               EncryptState = ResourceEncryptStatus.GetNotDecryption()
                                           },
                                   Title = zipNodeInfo.Name,
                                   TypeInfo =
                                       new ResourceTypeInfo
                                           {
                                               FileExtension = FileUtils.GetFileExtNonePoint(zipNodeInfo.Path),
                                               TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(zipNodeInfo.Path),
                                               TypeHot = AddinService.Enum.Resource.HotType.ZipPackage
                                           },
                                   UriInfo =
                                       new ResourceUriInfo
                                           {
                                               IsStream = false,
                                               Uri = zipNodeInfo.Path
                                           }
                               };
        }

        public Type GetBeforeConvertType()
        {
            // Must name the same type that Convert casts to; otherwise matching inputs would be
            // rejected and logged.
            return typeof (ZipNodeInfo);
        }
        #endregion
    }
}
