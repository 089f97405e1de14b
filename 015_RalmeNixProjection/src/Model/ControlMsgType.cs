/*
 * Names the control message types twice: as four-byte arrays and as int constants. The shown code
 * puts the int forms into SocketMsg.Type.
 */
namespace RalmeNix.Projection.Model
{
    public class ControlMsgType
    {
        public static readonly byte[] SyncUserList = { 0x05, 0x00, 0x00, 0x00 };
        public static readonly byte[] PrepareProjection = { 0x05, 0x00, 0x00, 0x01 };
        public static readonly byte[] ProjectionZoomIn = { 0x05, 0x00, 0x00, 0x02 };
        public static readonly byte[] ProjectionZoomOut = { 0x05, 0x00, 0x00, 0x03 };
        public static readonly byte[] ShutdownProjection = { 0x05, 0x00, 0x00, 0x04 };
        public static readonly byte[] ShutdownAllProjection = { 0x05, 0x00, 0x00, 0x05 };
        public static readonly byte[] NoSuchUserInfo = { 0x05, 0x00, 0x00, 0x06 };
        public static readonly byte[] HeartBeat = { 0x05, 0x00, 0x00, 0x07 };
        public static readonly byte[] UserName = { 0x05, 0x00, 0x00, 0x09 };
        public static readonly byte[] HideProjection = { 0x05, 0x00, 0x01, 0x00 };
        public static readonly byte[] ShowProjection = { 0x05, 0x00, 0x01, 0x01 };
        public static readonly byte[] UserId = { 0x05, 0x00, 0x01, 0x02 };
        public static readonly byte[] FinishClass = { 0x05, 0x00, 0x01, 0x03 };

        /// <summary>
        /// Each Int32 constant is its array's bytes read little-endian: {0x05,0x00,0x00,0x01} gives
        /// 0x01000005. An array and its constant must therefore change together.
        /// </summary>
        public const int SyncUserListInt32 = 0x00000005;
        public const int PrepareProjectionInt32 = 0x01000005;
        public const int ProjectionZoomInInt32 = 0x02000005;
        public const int ProjectionZoomOutInt32 = 0x03000005;
        public const int ShutdownProjectionInt32 = 0x04000005;
        public const int ShutdownAllProjectionInt32 = 0x05000005;
        public const int NoSuchUserInfoInt32 = 0x06000005;
        public const int HeartBeatInt32 = 0x07000005;
        public const int UserNameInt32 = 0x09000005;

        /// <summary>
        /// This group has 0x01 in the third byte and uses an Int suffix rather than Int32, but
        /// follows the same little-endian rule: {0x05,0x00,0x01,0x01} gives 0x01010005.
        /// </summary>
        public const int HideProjectionInt = 0x00010005;
        public const int ShowProjectionInt = 0x01010005;
        public const int UserIdInt = 0x02010005;
        public const int FinishClassdInt = 0x03010005;
    }
}
