namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using AddinService.Enum.Resource;

    /// <summary>
    /// Plain data record for one file attached to a student's result, held in
    /// TaskResultContentModel.FileList, and it raises no change notifications.
    /// </summary>
    public class TaskResultVoteFileInfo
    {
        public string StuID
        {
            get;
            set;
        }


        public string FileID
        {
            get;
            set;
        }


        public string FileType
        {
            get;
            set;
        }


        public string FileUrl
        {
            get;
            set;
        }


        public string SubContentType
        {
            get;
            set;
        }


        public string FileName
        {
            get;
            set;
        }


        /// <summary>
        ///   资源详细信息
        /// </summary>
        public object OriFileInfo
        {
            // Typed as object, so readers must cast it to whatever detail type was stored.
            get;
            set;
        }
    }
}
