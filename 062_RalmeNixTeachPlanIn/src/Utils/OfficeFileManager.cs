using System;
using System.Collections.Generic;
using System.IO;

namespace RalmeNix.TeachPlanIn
{
    /// <summary>
    /// Local copies of plan documents opened in the embedded Word editor, to be deleted once the
    /// program ends (the editor may still hold them open before that).
    /// </summary>
    public static class OfficeFileManager
    {
        public static readonly List<string> NeedDeleteFileList = new List<string>();

        static OfficeFileManager()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) =>
            {
                foreach (var file in NeedDeleteFileList.ToArray())
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(file) && File.Exists(file))
                            File.Delete(file);
                    }
                    catch (IOException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }
            };
        }
    }
}
