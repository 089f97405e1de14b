using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AddinService.Enum.ResourceUpload;
using AddinService.Interface.ResourceCenter;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.ResourceCenter.ViewModel.MaterialLibrary;
using RalmeNix.Tests.BusinessFramework;
using Xunit;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Tests.ResourceCenter
{
    // AddIn.Start merges its language dictionary through WPF before it registers the factory, so under
    // Mono the loader's start stops there: the tests register the factory class the add-in registers,
    // taken from the add-in the loader finds in bin/Addin, and leave out only that merge.
    // Not run here (their classes hold or call WPF types, which Mono lacks): the panel and its tabs by
    // scene, the resource lists (search, load more, collect, download, sync, delete: ResourceViewModelBase
    // holds a Visibility), the filters and chapter choice (DictInfoViewModel/BookNode read WPF texts and
    // Visibility), the cloud disk, the teaching resources, the batch upload (UpLoadTaskModel builds
    // ResourceInfo, which holds a Window) and the web search.
    public class ResourceCenterTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public ResourceCenterTests(PortalFixture portal)
        {
            this.portal = portal;
        }

        [Fact]
        public void LoaderFindsTheLazyAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IResourceCenterServiceFactory));

            Assert.Equal("RalmeNix.ResourceCenter", meta.Name);
            Assert.Equal(AssemblyLoadMode.Lazy, meta.LoadMode);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IResourceCenterServiceFactory)));
        }

        [Fact]
        public void UploadCheckRefusesMissingWrongTypeAndEmptyFilesAndReadsExcelThroughItsVisibleSheets()
        {
            var addin = Assembly.LoadFile(BuiltAddins.Scan(typeof(IResourceCenterServiceFactory)).FullPath);
            var factoryClass = BuiltAddins.FactoryClasses(addin, typeof(IResourceCenterServiceFactory)).Single();
            CoreFactory.GetInstance().RegisterServiceFactory(() => (IResourceCenterServiceFactory)Activator.CreateInstance(factoryClass));
            // The server's settings, as the launcher reads them at start, with the upload size limits
            // ("ext:MB,…"), which the stand-in's settings do not hold.
            var settings = Path.Combine(portal.Host.DataFolder, "getAppConfigInfo.json");
            File.WriteAllText(settings, File.ReadAllText(settings).Replace("\"configList\": [",
                "\"configList\": [ {\"keyId\": \"push_teaching_resource_upload\", \"keyValue\": \"xlsx:20,mp4:200\"},"));
            AppConfigBiz.InitServerConfig();
            try
            {
                var check = ResourceCenterFactory.GetUpLoadFileService();
                string newPath;
                using (var dir = new TempFolder())
                {
                    Assert.Equal(UpLoadStatus.FileNameError, check.CheckFileUpLoadStatus(Path.Combine(dir.Path, "gone.docx"), out newPath));
                    Assert.Equal(UpLoadStatus.TypeError, check.CheckFileUpLoadStatus(dir.Write("setup.exe", "MZ"), out newPath));
                    // The batch shows the empty-file tip for NullFile, queues Init and counts UploadSucceed as sent.
                    Assert.Equal(UpLoadStatus.NullFile, check.CheckFileUpLoadStatus(dir.Write("notes.txt", ""), out newPath));
                    Assert.Equal(UpLoadStatus.Init, check.CheckFileUpLoadStatus(dir.Write("plan.txt", "week 3"), out newPath));
                    // A workbook whose only value sits on a hidden sheet counts as blank.
                    Assert.Equal(UpLoadStatus.IsNullExcelFile, check.CheckFileUpLoadStatus(Workbook(dir, "hidden.xlsx", true), out newPath));
                    Assert.Equal(UpLoadStatus.Init, check.CheckFileUpLoadStatus(Workbook(dir, "scores.xlsx", false), out newPath));
                    Assert.NotEqual(UpLoadStatus.UploadSucceed, UpLoadStatus.Init);
                    Assert.Equal("", newPath);
                }
            }
            finally
            {
                CoreFactory.GetInstance().UnRegisterServiceFactory<IResourceCenterServiceFactory>();
            }
        }

        [Fact]
        public void ThematicLibraryAsksForTheCoursewaresThemesAndShowsThemAPageAtATime()
        {
            portal.Context.CurrentCourseware = new PrepareLogInfo { schoolSection = "2", subjectId = "sub07" };
            portal.Folder.Write("Data/getThemeList.json", "{\"themeInformationList\":[" +
                string.Join(",", Enumerable.Range(1, 25).Select(i => "{\"themeId\":\"t" + i + "\",\"themeName\":\"Theme " + i + "\"}")) + "]}");
            var themes = new SpecialPageViewModel();

            // Selecting the tab loads both lists; the full list's first page (20) is shown.
            themes.ItemSelected("2");
            for (var waited = 0; themes.AllThemeList.Count == 0 && waited < 100; waited++)
                Thread.Sleep(100);

            Assert.Equal(20, themes.AllThemeList.Count);
            var sent = portal.Host.Requests.Last(r => r.Path.EndsWith("/getThemeList"));
            Assert.Contains("\"schoolsection\":\"2\"", sent.Body);
            Assert.Contains("\"subjectid\":\"sub07\"", sent.Body);
            Assert.Contains("\"parentthemeid\":\"0\"", sent.Body);
            themes.ResourcePaperInfo.PageIndex = 2;
            themes.LoadMore();
            Assert.Equal(new[] { "t21", "t25" }, new[] { themes.AllThemeList[20].themeId, themes.AllThemeList.Last().themeId });
        }

        /// <summary>An empty visible sheet and a sheet holding one value, hidden or not.</summary>
        private static string Workbook(TempFolder dir, string name, bool valueSheetHidden)
        {
            var path = Path.Combine(dir.Path, name);
            using (var doc = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var book = doc.AddWorkbookPart();
                book.Workbook = new Workbook(new Sheets());
                var empty = book.AddNewPart<WorksheetPart>();
                empty.Worksheet = new Worksheet(new SheetData());
                var values = book.AddNewPart<WorksheetPart>();
                values.Worksheet = new Worksheet(new SheetData(new Row(new Cell
                {
                    CellReference = "B2", DataType = CellValues.InlineString, InlineString = new InlineString(new Text("92"))
                }) { RowIndex = 2 }));
                book.Workbook.Sheets.Append(new Sheet { Id = book.GetIdOfPart(empty), SheetId = 1, Name = "Sheet1" });
                book.Workbook.Sheets.Append(new Sheet
                {
                    Id = book.GetIdOfPart(values), SheetId = 2, Name = "Scores",
                    State = valueSheetHidden ? SheetStateValues.Hidden : (EnumValue<SheetStateValues>)null
                });
            }
            return path;
        }
    }
}
