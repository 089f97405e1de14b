/*
 * Gives the upload size limit for a file extension, with 20 as the default. Two lazily built
 * tables drive the lookup: one for works uploads and one for resource uploads. Each is read once
 * from its app-config key, in the form "ext:size,ext:size". A single instance is created on the
 * first GetInstance call and then reused, so the tables last for the life of the process.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.ServerConfig
{
    class UploadFileSizeConfigService : AddinService.Interface.BusinessCommon.IUploadFileSizeConfigService
    {
        private static UploadFileSizeConfigService _instance;
        /// <summary>
        /// Returned for an empty extension, an unlisted extension, or a config entry whose size
        /// does not parse.
        /// </summary>
        private const int DefaultSize = 20;

        public static UploadFileSizeConfigService GetInstance()
        {
            return _instance ?? (_instance = new UploadFileSizeConfigService());
        }

        /// <summary>
        /// Resource-upload limits keyed by extension exactly as written in the config.
        /// </summary>
        private readonly Dictionary<string, int> FileSectionDic = new Dictionary<string, int>();
        /// <summary>
        /// Works-upload limits, filled from a separate key the same way.
        /// </summary>
        private readonly Dictionary<string, int> WorksFileSectionDic = new Dictionary<string, int>();

        private UploadFileSizeConfigService()
        {
        }

        /// <summary>
        /// The isWorks flag picks the table and its config key. The incoming name or extension is
        /// reduced to a lowercase extension without its dot. Config keys are stored untrimmed and
        /// unlowered, so only entries written as, say, "pdf" with no spaces can match.
        /// </summary>
        public int GetLimitedSize(string fileExt, bool isWorks = false)
        {
            if (string.IsNullOrEmpty(fileExt))
            {
                return DefaultSize;
            }

            fileExt = FileUtils.GetFileExtNonePoint(fileExt).ToLower();
            var config = String.Empty;

            if (isWorks)
            {
                int size;
                // The table is loaded only while empty. A missing config, or one with no valid
                // pair, leaves it empty, so the config is read again on every call.
                if (WorksFileSectionDic.Count == 0)
                {
                    const ConfigKeyEnum key = ConfigKeyEnum.PushTeachingMediaUpload;
                    config = AppConfigBiz.GetAppConfigValue(key, false);
                    if (config != null)
                    {
                        var list = config.Split(',');
                        foreach (var v in list)
                        {
                            var prefix = v.Split(':');
                            // Entries that do not split into exactly two parts, such as "mp4" or
                            // "a:b:c", are skipped.
                            if (prefix.Length == 2)
                            {
                                int inte;
                                // For example, "mp4:200,pdf:x" stores mp4 as 200 and pdf as 20. A
                                // duplicate extension makes Add throw ArgumentException.
                                WorksFileSectionDic.Add(prefix[0], int.TryParse(prefix[1], out inte) ? inte : DefaultSize);
                            }
                        }
                    }
                }
                if (WorksFileSectionDic.TryGetValue(fileExt, out size))
                {
                    return size;
                }
            }
            else
            {
                int size;
                // Same lazy load as the works table, using the resource-upload key, which
                // PushResourceService relies on.
                if (FileSectionDic.Count == 0)
                {
                    const ConfigKeyEnum key = ConfigKeyEnum.PushTeachingResourceUpload;
                    config = AppConfigBiz.GetAppConfigValue(key, false);
                    if (config != null)
                    {
                        var list = config.Split(',');
                        foreach (var v in list)
                        {
                            var prefix = v.Split(':');
                            if (prefix.Length == 2)
                            {
                                int inte;
                                // Same parsing rule: an unparsable size stores DefaultSize for
                                // that extension, and a repeated extension throws on Add.
                                FileSectionDic.Add(prefix[0], int.TryParse(prefix[1], out inte) ? inte : DefaultSize);
                            }
                        }
                    }
                }
                if (FileSectionDic.TryGetValue(fileExt, out size))
                {
                    return size;
                }
            }

            return DefaultSize;
        }
    }
}
