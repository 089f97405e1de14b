using System;
using System.IO;
using BusinessModel;
using BusinessServer;

namespace FileList
{
    /// <summary>Writes FileList.xml into the folder given on the command line and prints its root's size and hash.</summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: FileList.exe <folder> [version]");
                return 2;
            }
            var folder = Path.GetFullPath(args[0]);
            var dir = CreateFileListServer.GetDirInfor(folder);
            if (dir == null)
            {
                Console.Error.WriteLine("no such folder: " + folder);
                return 1;
            }
            var listPath = Path.Combine(folder, "FileList.xml");
            CreateFileListServer.CreateFileList(listPath, new DirRoot { Version = args.Length > 1 ? args[1] : "1.0.0", dirInfors = dir });
            Console.WriteLine(listPath);
            Console.WriteLine("size " + dir.dirSize + " hash " + dir.dirHash);
            return 0;
        }
    }
}
