/*
 * TopicIco only loads its XAML; the logic here is TopicImgeShowConvert, a multi-value converter
 * that yields an image location for a topic. In offline runs it passes values[0] to the offline
 * picture provider and returns that result. Otherwise it reads values[1] as a List<FileList> and
 * returns the server URI of the first image-type entry that has a path or a fileId. Missing,
 * mistyped or unmatched input yields an empty string.
 */
namespace RalmeNix.CommonUIControl.ICO
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using RalmeNix.BusinessCommon.ServerConfig;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Topic;
    using MelroRex.LaunchUtils;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>TopicIco.xaml 的交互逻辑</summary>
    public partial class TopicIco
    {
        public TopicIco()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// 转换器
    /// </summary>
    internal class TopicImgeShowConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The length check comes before the offline branch, so fewer than two bound values
            // give an empty string in every run mode.
            if (values == null || values.Length < 2)
            {
                return string.Empty;
            }

            //从项目中获取资源地址
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                // values[0] is handed to the provider as is, without a null check.
                var filePath = values[0];
                return AddinService.Interface.CoreService.FlowFactory.GetOfflinePictureProvider().RunSync(filePath);
            }

            var obj = values[1];
            if (obj == null)
            {
                return string.Empty;
            }
            var listFileList = obj as List<FileList>;
            if (listFileList == null)
            {
                return string.Empty;
            }
            //取文件类型为图片类型的文件
            foreach (var itemFileList in listFileList)
            {
                if (itemFileList.type == FileTypeEnum.img.EnumToString())
                {
                    // fileUrl is preferred over localPath. An image entry with neither path nor
                    // fileId is skipped, and the loop moves on to later entries.
                    var path = !string.IsNullOrEmpty(itemFileList.fileUrl)
                                   ? itemFileList.fileUrl
                                   : itemFileList.localPath;
                    if (!string.IsNullOrEmpty(path) || !string.IsNullOrEmpty(itemFileList.fileId))
                    {
                        return ServerUriService.GetServerUriByRelativePathOrFileId(path, itemFileList.fileId);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// One-way only; ConvertBack returns null.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
