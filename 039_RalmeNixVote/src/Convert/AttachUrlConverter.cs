/*
 * Resolves the picture source for a topic attachment in a WPF multi-binding. In offline mode it
 * passes the first bound value to the offline picture provider and returns that provider's
 * synchronous result. Online, it scans the second bound value, a list of FileList entries, for the
 * first type "1" entry that has a path or file id, and builds a server URI from it. When inputs
 * are missing or no entry qualifies it returns an empty string, and ConvertBack yields null, so
 * the binding only works one way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using RalmeNix.JsonModel.Topic;
using RalmeNix.GlobalLanguage;
using RalmeNix.Utils;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Vote.Service;
using AddinService.Enum;

namespace RalmeNix.Vote.Convert
{
    public class AttachUrlConverter : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Two values are required even in offline mode, where only the first one is read.
            if (values == null || values.Length < 2)
                return string.Empty;
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //获取图片
                var filepath = values[0];
                var picProvider = FlowFactory.GetOfflinePictureProvider();
                return picProvider.RunSync(filepath);
            }
            else
            {
                List<FileList> fileList = values[1] as List<FileList>;
                if (fileList == null)
                    return string.Empty;
                // The first qualifying entry wins and later entries are ignored; type "1" entries
                // with neither a path nor an id are skipped.
                foreach (FileList file in fileList)
                {
                    if (file.type == "1")
                    {
                        // The server URL is preferred over the local path, but an entry is
                        // accepted if only its fileId is set, so the path passed on may be empty.
                        string fileUrl = !string.IsNullOrEmpty(file.fileUrl) ? file.fileUrl : file.localPath;
                        if (!string.IsNullOrEmpty(fileUrl) || !string.IsNullOrEmpty(file.fileId))
                        {
                            return ServerUriService.GetServerUriByRelativePathOrFileId(fileUrl, file.fileId);
                        }
                    }
                }
                return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
