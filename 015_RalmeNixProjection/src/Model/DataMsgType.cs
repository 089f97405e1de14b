/*
 * Names the data-connection message types as four-byte arrays and matching int constants;
 * DataSession switches on the int forms to drive its setup sequence and H264 decoding.
 */
namespace RalmeNix.Projection.Model
{
    public class DataMsgType
    {
        public static readonly byte[] DeviceWidth = { 0x05, 0x01, 0x00, 0x00 };
        public static readonly byte[] DeviceHeight = { 0x05, 0x01, 0x00, 0x01 };
        public static readonly byte[] ImageWidth = { 0x05, 0x01, 0x00, 0x02 };
        public static readonly byte[] ImageHeight = { 0x05, 0x01, 0x00, 0x03 };
        public static readonly byte[] ImageBitDeep = { 0x05, 0x01, 0x00, 0x04 };
        public static readonly byte[] H264Data = { 0x05, 0x01, 0x00, 0x05 };
        public static readonly byte[] UserInfo = { 0x05, 0x01, 0x00, 0x06 };
        public static readonly byte[] QuitProjection = { 0x05, 0x01, 0x00, 0x07 };
        public static readonly byte[] RotateProjection = { 0x05, 0x01, 0x00, 0x08 };

        /// <summary>
        /// As with the control types, each constant is its array read little-endian:
        /// {0x05,0x01,0x00,0x05} yields 0x05000105, the H264Data value.
        /// </summary>
        public const int DeviceWidthInt32 = 0x00000105;
        public const int DeviceHeightInt32 = 0x01000105;
        public const int ImageWidthInt32 = 0x02000105;
        public const int ImageHeightInt32 = 0x03000105;
        public const int ImageBitDeepInt32 = 0x04000105;
        public const int H264DataInt32 = 0x05000105;
        public const int UserInfoInt32 = 0x06000105;
        public const int QuitProjectionInt32 = 0x07000105;
        public const int RotateProjectionInt32 = 0x08000105;
    }
}
