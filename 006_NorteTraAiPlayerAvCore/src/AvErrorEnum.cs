/*
 * Result codes for opening media, returned by AvImpl.Open: zero is success, and a negative value
 * reports a failed step such as reading the source or allocating a player, source or renderer.
 */
namespace NorteTra.Aiplayer.Avcore
{
    public enum AvErrorEnum
    {
        Success = 0,
        ErrorPlayerOrSourceNotClose=-1,
        ErrorReadSource=-2,
        ErrorAllocPlayer=-3,
        ErrorAllocSource =-4,
        ErrorInitPlayer=-5,
        ErrorAllocAudioRender=-6,
        ErrorAllocVideoRender=-7,
        ErrorAudioDevice=-8,
        ErrorOffline = -9,
        err_other_media_source_is_null_or_empty = -10,
        err_http_media_load_failed = -11,
        E_TEACHER_URI_CAN_NOT_USER = -12
    }
}
