using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.TeachPlanIn.Export;
using RalmeNix.TeachPlanIn.ViewModel;
using RalmeNix.Tests.BusinessLaunchCommon;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.TeachPlanIn
{
    // The teaching-plan add-in's jobs that run without WPF. Its list of my plans (MyTechPlanViewModel),
    // the Word editor (TeachPlanControlViewModel: import, generate from template.docx, save) and the
    // structured editor's save (TeachPlanEditViewModel, which makes the plan picker, a UserControl)
    // hold or make WPF types, and a Word plan's save (WordHelper) titles the plan with 057's
    // StringKey, a FrameworkElement: read, not run here.
    public class TeachPlanTests
    {
        [Fact]
        public void ExportWritesTheSectionsAsATableOfADocxUnderTheTitle()
        {
            using (new PortalFixture())
            using (var folder = new TempFolder())
            {
                var file = Path.Combine(folder.Path, "plan.docx");
                new Wpf2Docx(file, "Plan-Unit 3").Convert2Docx(new List<TeachingPlanLink>
                {
                    new TeachingPlanLink { linkType = "01", linkValue = "Unit <3>" },
                    new TeachingPlanLink { linkType = "03", linkName = "Subject", linkValue = "Maths" },
                    new TeachingPlanLink { linkType = "28", linkName = "Aims", linkValue = "<p>Read <b>aloud</b></p>" },
                    new TeachingPlanLink { linkType = "05", linkName = "Resources", linkValue = "{\"StorageResourcesList\":[{\"storageResourceName\":\"Poem.mp3\"},{\"storageResourceName\":\"Map.png\"}]}" },
                });

                using (var doc = WordprocessingDocument.Open(file, false))
                {
                    var body = doc.MainDocumentPart.Document.Body;
                    Assert.Equal("Plan-Unit 3", body.ChildElements[0].InnerText);
                    var table = (Table)body.ChildElements[1];
                    Assert.NotNull(table.GetFirstChild<TableProperties>().GetFirstChild<TableLayout>());
                    var rows = table.Elements<TableRow>().Select(r => r.Elements<TableCell>().Select(c => c.InnerText).ToArray()).ToArray();
                    Assert.Equal(new[] { "Unit <3>" }, rows[0]);
                    Assert.Equal(new[] { "Subject", "Maths" }, rows[1]);
                    Assert.Equal(new[] { "Aims", "Read aloud" }, rows[2]);
                    Assert.Equal(new[] { "1. Poem.mp32. Map.png" }, rows[3]);
                    var bold = table.Descendants<Run>().Single(r => r.InnerText == "aloud");
                    Assert.NotNull(bold.RunProperties.Bold);
                }
            }
        }

        // Loading, moving, deleting and saving sections. A rich-text section's HTML is turned into the
        // editor's XAML on load; on save it goes through 019's image upload, which names 057's StringKey
        // (a FrameworkElement), so the sections saved here are plain ones.
        [Fact]
        public void TheStructuredEditorShowsSectionsInOrderAndGivesThemBackAsTheLinksASaveSends()
        {
            using (new PortalFixture())
            {
                var vm = new TeachPlanEditContentViewModel();
                vm.SetTeachPlanInfo(new TeachingPlanInfo
                {
                    title = "Plan",
                    teachingPlanLinkList = new List<TeachingPlanLink>
                    {
                        new TeachingPlanLink { orderNo = 3, linkType = "01", linkName = "Layer", linkValue = "Intro", isEdit = "1", fixflag = "1" },
                        new TeachingPlanLink { orderNo = 0, linkType = "28", linkName = "Aims", linkValue = "Read <b>aloud</b>", isEdit = "1" },
                        new TeachingPlanLink { orderNo = 2, linkType = "99", linkName = "Hours", linkValue = "2", isEdit = "0", fixflag = "2" },
                        new TeachingPlanLink { orderNo = 1, linkType = "03", linkName = "Subject", linkValue = "Maths", isEdit = "1" },
                    }
                });
                var items = vm.TeachPlanItemCollection;
                Assert.Equal(new[] { "Aims", "Subject", "Hours", "Layer" }, items.Select(i => i.ItemName));
                Assert.Contains("<Bold>aloud</Bold>", items[0].ItemContent);
                Assert.True(vm.IsModified);

                vm.DelTeachPlanItem(items[0]);
                vm.MoveDownTeachPlanItem(items[0]);
                var links = vm.GetTeachPlanInfo().teachingPlanLinkList;

                Assert.Equal(new[] { "Hours", "Subject", "Layer" }, links.Select(l => l.linkName));
                Assert.Equal(new[] { 0, 1, 2 }, links.Select(l => l.orderNo));
                // A generic section saves the code of its item type; a typed one keeps its own.
                Assert.Equal(new[] { "99", "03", "01" }, links.Select(l => l.linkType));
                Assert.Equal(new[] { "2", "Maths", "Intro" }, links.Select(l => l.linkValue));
                Assert.Equal(new[] { "0", "1", "1" }, links.Select(l => l.isEdit));
                Assert.Equal(new[] { "2", null, "1" }, links.Select(l => l.fixflag));
                vm.Dispose();
            }
        }

        // The stand-in has no hot list for the book, so the sync gets no data and the plan's
        // resources stay as they were. The hot list is a cached reply, which meets a 050 model with
        // a WPF field, so the test runs in a copy.
        [Fact]
        public void ASyncThatGetsNoHotListKeepsThePlansResources() => LaunchDomain.RunInCopy(() =>
        {
            using (new PortalFixture())
            {
                var vm = new TeachPlanEditContentViewModel();
                vm.SetTeachPlanInfo(new TeachingPlanInfo
                {
                    title = "Plan",
                    teachingPlanLinkList = new List<TeachingPlanLink>
                    {
                        new TeachingPlanLink { linkType = "05", linkName = "Resources", linkValue = "{\"StorageResourcesList\":[{\"storageResourceName\":\"Poem.mp3\"}]}", isEdit = "1" },
                    }
                });

                vm.SyncResources("book01", "lesson01", "log01");

                Assert.Contains("Poem.mp3", vm.GetTeachPlanInfo().teachingPlanLinkList.Single().linkValue);
                vm.Dispose();
            }
        });
    }
}
