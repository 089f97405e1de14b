using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.Utils
{
    /// <summary>The file-open dialog.</summary>
    public static class CommonDlgUtils
    {
        /// <summary>A window handle as a WinForms owner (for a form shown over a WPF window).</summary>
        public class Win32WindowHelper : System.Windows.Forms.IWin32Window
        {
            public Win32WindowHelper(IntPtr handle)
            {
                Handle = handle;
            }

            public IntPtr Handle { get; private set; }
        }

        /// <summary>
        /// Lets the user pick files (several may be picked) and gives their full paths, none when
        /// the dialog is cancelled. <paramref name="filterIndex"/> is the 1-based filter shown
        /// first (0 or less: the first); <paramref name="documentPath"/> is the starting folder, a
        /// path or a special folder's name ("Desktop"); the owner window stays blocked meanwhile.
        /// </summary>
        public static List<string> SelectFile(string filter, string title = "", int filterIndex = -1, System.Windows.Window owner = null,
                                              string documentPath = "", bool checkFileExists = true)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = filter,
                Multiselect = true,
                CheckFileExists = checkFileExists,
                FilterIndex = filterIndex > 0 ? filterIndex : 1,
            };
            if (!string.IsNullOrEmpty(title))
            {
                dialog.Title = title;
            }
            var folder = StartFolder(documentPath);
            if (!string.IsNullOrEmpty(folder))
            {
                dialog.InitialDirectory = folder;
            }
            var picked = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            return picked == true ? dialog.FileNames.ToList() : new List<string>();
        }

        private static string StartFolder(string documentPath)
        {
            if (string.IsNullOrEmpty(documentPath))
            {
                return null;
            }
            Environment.SpecialFolder special;
            return Enum.TryParse(documentPath, out special) ? Environment.GetFolderPath(special) : documentPath;
        }
    }
}
