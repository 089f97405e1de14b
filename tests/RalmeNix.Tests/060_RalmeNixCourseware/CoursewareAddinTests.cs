using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AddinService.Interface.Courseware;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.Courseware
{
    // Not reachable here: the courseware and book services the factory hands out (ICourcewareService and
    // IBookService name Window and UserControl: Mono cannot make CourcewareService or BookService, so
    // opening a courseware, the book hot list, page paths and book/catalogue loading are read, not run),
    // the catalogue and page models (050's GetAllBookList.CatalogInfo holds a Visibility), the upload of an
    // epub and the eBook maker (EpubAnalysisViewModel and UcUploadBookViewModel hold WPF fields), the epub's
    // unpacking (022's extract service drives 7-Zip's Windows library). What runs: the loader and the
    // factory registration, and the analysis of an unpacked epub (EpubBookModel, as AnalysisData calls it).
    public class CoursewareAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndTheProgramGetsItsFactoryOnceRegistered() => LaunchDomain.Run(() =>
        {
            var meta = BuiltAddins.Scan(typeof(ICourcewareServiceFactory));

            Assert.Equal("Courseware", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            var factoryClass = BuiltAddins.FactoryClasses(assembly, typeof(ICourcewareServiceFactory)).Single();
            CoreFactory.GetInstance().RegisterServiceFactory(() => (ICourcewareServiceFactory)Activator.CreateInstance(factoryClass));
            Assert.IsType(factoryClass, CourcewareFactory);
        });

        [Fact]
        public void AnUnpackedTextbookGivesItsDataPagesAndCatalogueTreeWithPageNumbers()
        {
            using (var book = UnpackedTextbook())
            {
                var model = new EpubBookModel(book.Path + "\\");

                var info = model.GetBookInfo();

                Assert.False(model.GetIsEncryption());
                Assert.Equal("1", model.epubType);
                Assert.True(info.isteachingmaterial);
                Assert.Equal(new[] { "Maths 7", "Li", "1024", "768", "cover.jpg" }, new[] { info.title, info.author, info.bookWidth, info.bookHeight, info.CoverImg });
                Assert.Equal(new[] { "META-INF/html/chap1.html", "META-INF/html/chap2.html" }, info.htmlfile);
                Assert.Equal(Enumerable.Range(1, 5).Select(i => "META-INF/img/p" + i + ".jpg"), info.imgfile);
                var tree = model.GetChapterTreeT();
                Assert.Equal(new[] { "Unit 1:1", "Unit 2:3" }, tree.Select(c => c.catalogname + ":" + c.pagenum));
                Assert.Equal("Lesson 1.2:2", tree[0].childteachmaterialcataloglist.Select(c => c.catalogname + ":" + c.pagenum).Single());
                Assert.Empty(tree[1].childteachmaterialcataloglist);
            }
        }

        [Fact]
        public void AnEncryptedBookIsFlaggedWithItsContentKeySoTheUploadRefusesIt()
        {
            using (var book = UnpackedTextbook())
            {
                book.Write("META-INF/Rights.xml", "<info><contentid>K-42</contentid></info>");
                var model = new EpubBookModel(book.Path + "\\");

                model.GetBookInfo();

                Assert.True(model.GetIsEncryption());
                Assert.True(model.isEncryption);
                Assert.Equal("K-42", model.contentkey);
            }
        }

        [Fact]
        public void ATextbookWithoutChapterListGivesItsPagesAndImagesUnderThePackageFolder()
        {
            using (var book = UnpackedTextbook())
            {
                File.Delete(Path.Combine(book.Path, "META-INF", "chapter.xml"));
                book.Write("OEBPS/toc.ncx", "<ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\"><navMap><navPoint><content src=\"Text/p1.html\"/></navPoint></navMap></ncx>");
                book.Write("OEBPS/Text/p1.html", "<html><body><img src=\"../Images/p1.jpg\"/></body></html>");

                var info = new EpubBookModel(book.Path + "\\").GetBookInfo();

                Assert.Equal(new[] { "OEBPS/Text/p1.html" }, info.htmlfile);
                Assert.Equal(new[] { "OEBPS/Images/p1.jpg" }, info.imgfile);
            }
        }

        /// <summary>A 1.0 textbook as the upload unpacks it: chapter.xml lists each chapter's pages, catalog.xml its titles.</summary>
        private static TempFolder UnpackedTextbook()
        {
            var book = new TempFolder();
            book.Write("META-INF/container.xml", "<?xml version=\"1.0\"?><container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles><rootfile full-path=\"OEBPS/content.opf\"/></rootfiles></container>");
            book.Write("OEBPS/content.opf", "<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"2.0\"><metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\">" +
                "<dc:title>Maths 7</dc:title><dc:creator>Li</dc:creator><meta name=\"bookwidth\" content=\"1024\"/><meta name=\"bookheight\" content=\"768\"/><meta name=\"p2maga\" content=\"1\"/></metadata>" +
                "<manifest><item id=\"ncx\" href=\"toc.ncx\"/><item id=\"cover-image\" href=\"cover.jpg\"/></manifest><spine toc=\"ncx\"/></package>");
            book.Write("OEBPS/toc.ncx", "<ncx xmlns=\"http://www.daisy.org/z3986/2005/ncx/\"><navMap/></ncx>");
            book.Write("META-INF/chapter.xml", "<chaplist><chap src=\"html/chap1.html\"><page src=\"img/p1.jpg\"/><page src=\"img/p2.jpg\"/></chap>" +
                "<chap src=\"html/chap2.html\"><page src=\"img/p3.jpg\"/><page src=\"img/p4.jpg\"/><page src=\"img/p5.jpg\"/></chap></chaplist>");
            book.Write("META-INF/catalog.xml", "<titlelist><title level=\"1\" src=\"html/chap1.html\">Unit 1</title>" +
                "<title level=\"2\" src=\"html/chap1#2.html\">Lesson 1.2</title><title level=\"1\" src=\"html/chap2#1.html\">Unit 2</title></titlelist>");
            return book;
        }
    }
}
