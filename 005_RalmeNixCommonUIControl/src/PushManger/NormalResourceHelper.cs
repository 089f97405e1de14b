/*
 * Decides whether a resource must have repeated submission turned off, returning true for these
 * cases: a HotType.微课推送 type, an extension that FileUtils.IsOnline accepts, or a URI that
 * FileUtils classes as audio, video, flash, zip or zhtml. The string overload applies the same
 * media and online checks directly to a format string. PushService uses the ResourceInfo overload
 * to force AllowRepeatSumbitEnable off in the push configuration.
 */
using System;
using AddinService.Enum.Resource;
using static AddinService.Interface.CoreService;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Interface.Context;
using AddinService.Model.Resource;
using System.Windows;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.CommonUIControl.ReleaseControl;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic.GetClassStudents;
using RalmeNix.JsonModel.Task.AddTask;
using RalmeNix.JsonModel.Task.CommonModel;

namespace RalmeNix.CommonUIControl.PushManger
{
    public class NormalResourceHelper
    {
        /// <summary>
        /// Suffix removed from the end of a URI before its media type is tested, so "clip.mp4.dcf"
        /// is checked as "clip.mp4".
        /// </summary>
        public const string ResourceDcfsuffix = ".dcf";
        public static bool CanNotRepeatSubmit(ResourceInfo resource)
        {
            // Type information is checked first, so a matching TypeInfo returns true even when
            // UriInfo is null or empty.
            if (resource.TypeInfo != null && (resource.TypeInfo.TypeHot == HotType.微课推送||FileUtils.IsOnline(resource.TypeInfo.FileExtension)))
            {
                return true;
            }
            // A null UriInfo or an empty Uri skips the media checks and ends in false.
            if (resource.UriInfo != null && !string.IsNullOrEmpty(resource.UriInfo.Uri))
            {
                var uri = resource.UriInfo.Uri;
                // Only one trailing suffix is stripped, so "a.dcf.dcf" is tested as "a.dcf".
                if (uri.EndsWith(ResourceDcfsuffix))
                {
                    uri = uri.Substring(0, uri.Length - ResourceDcfsuffix.Length);
                }

                if (FileUtils.IsAudio(uri) || FileUtils.IsVideo(uri) || FileUtils.IsFlash(uri) || FileUtils.IsZip(uri) || FileUtils.IsZhtml(uri))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Unlike the ResourceInfo overload, no ".dcf" suffix is removed here, and HotType is not
        /// consulted.
        /// </summary>
        public static bool CanNotRepeatSubmit(string format)
        {
            if (FileUtils.IsAudio(format) || FileUtils.IsFlash(format) || FileUtils.IsVideo(format)
                || FileUtils.IsZip(format) || FileUtils.IsZhtml(format)||FileUtils.IsOnline(format))
                return true;
            return false;
        }
    }
}
