using System;
using System.IO;
using CliperService.Utils;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;


namespace CliperService
{
    public class HelpUtils
    {

        /// <summary>
        /// Folder of the running assembly, always ending in a backslash when not empty so a file
        /// name can be appended directly.
        /// </summary>
        public static string CURRENT_PATH
        {
            get
            {
                var directory =
                    Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                if (!string.IsNullOrEmpty(directory) && !directory.EndsWith("\\"))
                {
                    directory += "\\";
                }

                return directory;
            }
        }


        /// <summary>
        /// Always returns null; the directory and the math code are not read.
        /// </summary>
        public static string GetImage(string dir, ref string mathCode)
        {
            var path = "";
            return null;
        }


    }
}
