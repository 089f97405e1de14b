using System.IO;
using System.Linq;
using BusinessModel;
using BusinessServer;
using Xunit;

namespace RalmeNix.Tests.BusinessServer
{
    public class CreateFileListServerTests
    {
        [Fact]
        public void FileListOfAFolderTreeRollsUpSizesAndHashesAndReadsBack()
        {
            using (var tree = new TempFolder())
            {
                tree.Write("app/a.txt", "abc");
                tree.Write("app/sub/b.txt", "hello");
                var root = Path.Combine(tree.Path, "app");

                var dir = CreateFileListServer.GetDirInfor(root);
                var listPath = Path.Combine(tree.Path, "FileList.xml");
                CreateFileListServer.CreateFileList(listPath, new DirRoot { Version = "2.1.0", dirInfors = dir });
                var read = CreateFileListServer.ReadFileList(listPath);

                Assert.Equal(8, dir.dirSize);
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", dir.FileInfors.Single().fileHash);
                Assert.Equal("2.1.0", read.Version);
                Assert.Equal("app", read.dirInfors.dirName);
                Assert.Equal(dir.dirHash, read.dirInfors.dirHash);
                Assert.Equal(8, read.dirInfors.dirSize);
                var sub = read.dirInfors.DirInfors.Single();
                Assert.Equal("sub", sub.dirName);
                Assert.Equal(5, sub.dirSize);
                Assert.Equal(5, sub.FileInfors.Single().fileSize);
                Assert.Equal("b.txt", sub.FileInfors.Single().fileName);
            }
        }

        [Fact]
        public void MissingFolderOrFileListYieldsNull()
        {
            using (var tree = new TempFolder())
            {
                Assert.Null(CreateFileListServer.GetDirInfor(Path.Combine(tree.Path, "none")));
                Assert.Null(CreateFileListServer.ReadFileList(Path.Combine(tree.Path, "FileList.xml")));
            }
        }
    }
}
