using AddinService.Enum.Resource;

namespace AddinService.Model.Resource
{
    public class ResourceTypeInfo
    {
        /// <summary>
        /// COURSE_MT:教学活动;COMMON_RS:教学资料;COURSE_MS:教学素材;COURSE_MJ:教学作业;COMMON_EL:电子教材;COMMON_TB:教学工具条;EQUIPMENT:设备
        /// </summary>
        public HotType TypeHot { get; set; }

        /// <summary>
        /// Plain backing field with no notification; TypeFile is read by key building and layer
        /// checks.
        /// </summary>
        FormatType _type;

        /// <summary>
        /// TYPE_PPT : PPT;TYPE_WORD : WORD;TYPE_TXT : TXT;TYPE_EXCEL : EXCEL; TYPE_IMAGE: 图片;TYPE_AUDIO: 音频;TYPE_VIDEO: 视频;TYPE_FLASH : FLASH;TYPE_SHARE_DESKTOP: 桌面直播;TYPE_SHARE_APPLICATION: 应用共享;TYPE_STREAM_MEDIA: 流媒体;TYPE_MICROPHONE: 麦克风;TYPE_WEBCAM: 摄像头;
        /// TYPE_OPERATION ：操作步骤;TYPE_WEB 测试扫描（火星）
        /// </summary>
        public FormatType TypeFile
        {
            get { return _type; }
            set { _type = value; }
        }

        public string FileExtension { get; set; }
    }
}
