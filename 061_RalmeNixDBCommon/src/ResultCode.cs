namespace RalmeNix.DBCommon
{
    /// <summary>
    /// serverResult.resultCode of an answer made from the local database; 0 is success, as the
    /// server's own answers have it.
    /// </summary>
    internal enum ResultCode
    {
        success = 0
    }
}
