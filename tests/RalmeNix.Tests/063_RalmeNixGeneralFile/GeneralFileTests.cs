using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using AddinService.Interface.GeneralFile;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.GeneralFile.Model;
using RalmeNix.GeneralFile.ViewModel.TeachCenter;
using Xunit;

namespace RalmeNix.Tests.GeneralFile
{
    // The general-file add-in's jobs that run without WPF. Its players and editors (pdf, office, audio,
    // video, flash, text, image, zip browser) are views and view models on PubViewModeBase, whose
    // WPF members Mono cannot load; the zip browsers read their texts through 057's LanguageFactory
    // (WPF resources); a zip entry's conversion gives 014's ResourceInfo (a WPF field); and the
    // player's [ResourceContract] scan of the add-in needs all its types: those are read, not run
    // here. What runs: the add-in as the loader finds it, the text reader's encodings (TextViewModel's
    // rule) and the photo projection's pictures.
    public class GeneralFileTests
    {
        [Fact]
        public void LoaderFindsTheAddinWhoseFactoryHandsOutTheHandwritingCheck()
        {
            var meta = BuiltAddins.Scan(typeof(IGeneralFileServiceFactory));

            Assert.Equal("GeneralFile", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            var factory = (IGeneralFileServiceFactory)System.Activator.CreateInstance(
                BuiltAddins.FactoryClasses(assembly, typeof(IGeneralFileServiceFactory)).Single(), true);
            // This machine has no Windows speech service registered, so handwriting is not offered.
            Assert.False(factory.GetHandWriteCheck().Check());
        }

        [Fact]
        public void TextFilesAreReadInTheirEncodingAndCopiedAsUtf8()
        {
            using (var dir = new TempFolder())
            {
                const string text = "静夜思 床前明月光";
                var gbk = Path.Combine(dir.Path, "gbk.txt");
                File.WriteAllBytes(gbk, Encoding.GetEncoding(936).GetBytes(text));
                var utf8 = Path.Combine(dir.Path, "utf8.txt");
                File.WriteAllBytes(utf8, new UTF8Encoding(false).GetBytes(text));
                var copy = Path.Combine(dir.Path, "copy.txt");

                ReadText.FileToUTF8(gbk, copy);

                Assert.Equal(text, File.ReadAllText(copy, Encoding.UTF8));
                Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, File.ReadAllBytes(copy).Take(3));
                Assert.Equal(text, ReadText.Open(utf8));
            }
        }

        [Fact]
        public void ProjectedPhotosAreSizedToTheViewByTheirCount()
        {
            var viewModel = new PhotoProjectionViewModel { ViewSize = new System.Windows.Size(1000, 800) };

            viewModel.UpdateSources(new List<string> { "http://server/a.jpg", "http://server/b.jpg" });

            Assert.Equal(new[] { "http://server/a.jpg", "http://server/b.jpg" }, viewModel.PictureInfos.Select(p => p.PictureUri));
            Assert.Equal(470, viewModel.PicMaxWidth);
            Assert.All(viewModel.PictureInfos, p => Assert.Equal(760, p.DecodeHeight));

            viewModel.UpdateSources(new List<string> { "http://server/a.jpg", "http://server/b.jpg", "http://server/c.jpg" });

            Assert.Equal(3, viewModel.PictureInfos.Count);
            Assert.All(viewModel.PictureInfos, p => Assert.Equal(370, p.DecodeHeight));
        }
    }
}
