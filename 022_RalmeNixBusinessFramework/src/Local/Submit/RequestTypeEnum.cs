namespace RalmeNix.BusinessFramework.Local.Submit
{
    /// <summary>
    /// The kinds of queued task (SyncTask.ReqType): the submit queue sends type 0 and uploads the
    /// files of type 1 itself.
    /// </summary>
    internal static class RequestTypeEnum
    {
        public const int Save = 0;
    }
}
