/*
 * Request for redirectStreamMedia, under the default module: a stream file name or ID plus its
 * type.
 */
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia
{
    /// <summary>
    /// 通过资源ID或文件名，实现流媒体系统跳转到视频播放地址
    /// </summary>
    [Portal(ProtalName = "redirectStreamMedia", Module = ModuleEnum.Default)]
    public class GetRedirectStreamMediaReq : IReqBase
    {
        /// <summary>
        /// 流媒体文件名/ID
        /// </summary>
        public string fileUrl { get; set; }

        /// <summary>
        /// 文件类型(FILEID|FILEPATH)
        /// </summary>
        public string fileType { get; set; }
        /// <summary>
        /// 文件类型
        /// </summary>
        public enum RedirectFileTypeEnum
        {
            /// <summary>
            /// Each member carries its upper-case text through EnumDescription, even where the
            /// member name is mixed or lower case, such as File, other, stream and wav. fileType
            /// itself stays a plain string.
            /// </summary>
            [EnumDescription("FILEID")]
            FILEID,
            [EnumDescription("FILEPATH")]
            FILEPATH,
            [EnumDescription("FILE")]
            File,
            [EnumDescription("OTHER")]
            other,
            [EnumDescription("STREAM")]
            stream,
            [EnumDescription("WAV")]
            wav
        }
    }
}
