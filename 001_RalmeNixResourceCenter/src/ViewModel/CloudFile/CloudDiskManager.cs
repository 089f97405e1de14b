/*
 * Keeps one shared list of the file extensions the cloud disk handles, plus a check for which
 * extensions are streamed media. The list is built on the first read of Formats and stored in a
 * static field, so later reads return that same instance. IsStreamFile does not consult that list.
 */
using RalmeNix.LaunchMVVM.ViewModel;
using System;
using System.Collections.Generic;

namespace RalmeNix.ResourceCenter.ViewModel.CloudFile
{
    public class CloudDiskManager : ViewModelBase
    {
        private static List<string> _formats;

        public static List<string> Formats
        {
            get
            {
                // This local shadows the static field and holds the cached list. On first access
                // it is null, so both the local and the field are set to the newly built list
                // below.
                List<string> _formats = CloudDiskManager._formats;
                if (_formats == null)
                {
                    List<string> strs = new List<string>()
                    {
                        "txt",
                        "doc",
                        "docx",
                        "jpg",
                        "png",
                        "swf",
                        "mp3",
                        "mp4",
                        "flv",
                        "ppt",
                        "pptx",
                        "xls",
                        "xlsx",
                        "zip",
                        "gif"
                    };
                    _formats = strs;
                    CloudDiskManager._formats = strs;
                }
                return _formats;
            }
        }

        public static bool IsStreamFile(string format)
        {
            if (!string.IsNullOrEmpty(format))
            {
                // The match is exact and case-sensitive, with no leading dot. For example, "mp4"
                // returns true, while "MP4" or ".mp4" return false.
                if (format.Equals("swf") || format.Equals("mp3") || format.Equals("mp4") || format.Equals("flv"))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
