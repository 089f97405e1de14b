/*
 * Decides whether a file can be pushed to the pad by checking its extension against a fixed list
 * of formats and its size against a per-extension limit. The size limits come from
 * UploadFileSizeConfigService's resource-upload table, reached through PushResourceLimitedSize.
 * The two IsPadSupportFormat overloads work from the same lowercased extension, so matching
 * ignores case. The overload without a size checks only the format.
 */
using System.Linq;
using AddinService.Enum.Business;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessFramework.RemoteHelps;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.PushResourceServices
{
    class PushResourceService : IPushResourceService
    {
        #region Field

        /// <summary>
        /// Left null until PadSupportFormats is first read, then holds the extension list for the
        /// life of the instance.
        /// </summary>
        private string[] _padSupportFormats;

        private const int DefaultSize = 20;

        #endregion
        #region Property

        internal string[] PadSupportFormats
        {
            get
            {
                // Entries are lowercase and have no leading dot, because every lookup compares
                // them with exact Equals against the lowercased extension.
                return _padSupportFormats
                    ?? (_padSupportFormats = new[]{"mp3", "mp4", "3gp", "swf", "doc", "docx", "pdf", "ppt", "pptx", "xls", "xlsx", "bmp", "gif", "jpeg", "jpg", "png", "zip", "txt", "gsp","zhtml" });
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Accepts a full name such as "Lesson.PDF" or a bare extension; both reduce to "pdf"
        /// before the lookup. Without the works flag, the limit comes from the resource-upload
        /// table, or from its default when the extension is not configured.
        /// </summary>
        public int PushResourceLimitedSize(string fileNameOrExt)
        {
            var extLower = FileUtils.GetFileExtNonePoint(fileNameOrExt).ToLower();//上传文件大小
            return UploadFileSizeConfigService.GetInstance().GetLimitedSize(extLower);
        }

        /// <summary>
        /// Checks run in a fixed order, and the first failure decides the result. An empty name or
        /// a size below 1 gives FormatNotSupport. A size over the limit gives SizeExceed, even for
        /// an unsupported extension. Only then is the format list consulted.
        /// </summary>
        public PushSupport IsPadSupportFormat(string fileNameOrExt, long size)
        {
            if (string.IsNullOrEmpty(fileNameOrExt))
            {
                return PushSupport.FormatNotSupport;//无文件名
            }
            if (size < 1)
            {
                return PushSupport.FormatNotSupport;//file size不正确
            }
            var extLower = FileUtils.GetFileExtNonePoint(fileNameOrExt).ToLower();
            // The limit is compared with the value FileUtils.FileSizeMBbyB derives from size, not
            // with size itself.
            if (FileUtils.FileSizeMBbyB(size) > PushResourceLimitedSize(extLower))
            {
                return PushSupport.SizeExceed;//上传文件大小
            }

            return !PadSupportFormats.Any(extLower.Equals) ? PushSupport.FormatNotSupport : PushSupport.Ok;
        }


        /// <summary>
        /// 是否是平板支持的文件类型（不比较文件大小）
        /// </summary>
        /// <param name="fileNameOrExt">文件名或是后缀</param>
        /// <returns></returns>
        public bool IsPadSupportFormat(string fileNameOrExt)
        {
            // A null or empty argument returns false before any extension is extracted.
            if (string.IsNullOrEmpty(fileNameOrExt))
            {
                return false;
            }
            var extLower = FileUtils.GetFileExtNonePoint(fileNameOrExt).ToLower();
            return PadSupportFormats.Any(extLower.Equals);
        }




        /// <summary>
        /// Reads the system configuration held on the shared current context, so it reflects
        /// whatever that context holds at call time.
        /// </summary>
        public SystemConfigModel GetSystemConfig()
        {
            return CurrentContext.Value.SystemConfig;
        }

        #endregion
    }
}
