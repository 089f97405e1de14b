using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.GeneralFile.Model
{
    /// <summary>
    /// One folder or file of an unpacked zip package as the zip browser lists it: in the path bar
    /// (HasNext when another folder follows) or in the folder's list (its size and change time).
    /// </summary>
    public class ZipNodeInfo : ModelBase
    {
        private bool _hasNext;

        public ZipNodeInfo()
        {
        }

        public ZipNodeInfo(string name, string path, bool isDirctory, string size, string changeTime, bool hasNext)
        {
            Name = name;
            Path = path;
            IsDirctory = isDirctory;
            Size = size;
            ChangeTime = changeTime;
            _hasNext = hasNext;
        }

        public string Name { get; set; }

        /// <summary>
        /// The folder's or file's full path on disk.
        /// </summary>
        public string Path { get; set; }

        public bool IsDirctory { get; set; }

        public string Size { get; set; }

        public string ChangeTime { get; set; }

        public bool HasNext
        {
            get { return _hasNext; }
            set
            {
                _hasNext = value;
                RaisePropertyChanged("HasNext");
            }
        }
    }
}
