using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.ResourceFlow.Converter;
using Xunit;

namespace RalmeNix.Tests.ResourceFlow
{
    // 014's ResourceInfo holds a WeakReferencePlus<Window> field, and Mono has no PresentationFramework:
    // the converter runs in a domain of its own where an empty Window stands in for WPF's, over a copy of
    // the libraries (Mono shares the types it loads from one file between domains).
    public class BookHotConverterTests
    {
        [Fact]
        public void AHotSpotFromThePrepareLogCarriesItsFilesAddressAsItsUri()
        {
            using (var dir = new TempFolder())
            {
                foreach (var dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                    File.Copy(dll, Path.Combine(dir.Path, Path.GetFileName(dll)));
                var domain = AppDomain.CreateDomain("bookhot", null, new AppDomainSetup { ApplicationBase = dir.Path });
                try
                {
                    domain.DoCallBack(ConvertHots);
                    // 060 Epub2PrepareLogView: the hot's first attached file, a stream file played as a stream.
                    Assert.Equal("http://dls.test/res/a.mp4|False", domain.GetData("file"));
                    Assert.Equal("http://dls.test/res/b.mp4|True", domain.GetData("stream"));
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            }
        }

        private static void ConvertHots()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                if (!args.Name.StartsWith("PresentationFramework,", StringComparison.Ordinal))
                    return null;
                var wpf = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Run);
                wpf.DefineDynamicModule("PresentationFramework").DefineType("System.Windows.Window", TypeAttributes.Public).CreateType();
                return wpf;
            };
            Convert();
        }

        // Compiled only once the stand-in can be resolved.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Convert()
        {
            foreach (var hot in new[] { Tuple.Create("file", "a.mp4", "0"), Tuple.Create("stream", "b.mp4", "1") })
            {
                var info = new BookHotConverter().Convert(new BookHot
                {
                    subContentType = "20001", format = "mp4", title = hot.Item1,
                    courseWareFileList = new List<HotFile> { new HotFile { fileId = "f1", fileUrl = "http://dls.test/res/" + hot.Item2, isStreamFile = hot.Item3 } }
                });
                AppDomain.CurrentDomain.SetData(hot.Item1, info.UriInfo.Uri + "|" + info.UriInfo.IsStream);
            }
        }
    }
}
