using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.BusinessModel.HotPointFile;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>Teaching records (TeachService) against the portal stand-in: progress and class notes.</summary>
    [Collection("UserDB")]
    public class TeachServiceTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public TeachServiceTests(PortalFixture portal)
        {
            this.portal = portal;
            portal.Context.RunType = RunType.IntranetOnline;
            portal.Context.VncInfo = new ObjVNC { classId = "class7" };
            portal.Context.CurrentLoginUser.UserInfo.scheduleId = "S9";
            ServerLinkHelper.CanLinkToService = true;
            AppConfigBiz.InitServerConfig();
            UserDataBaseBiz.InitUserDB(Path.Combine(portal.Folder.Path, "db", "UserDB_" + Guid.NewGuid().ToString("N") + ".db"), "1");
        }

        [Fact]
        public void ProgressIsSubmittedOnlyWhenPreviewingInTheClassroom()
        {
            var teach = BusinessFactory.GetInstance().GeTeachService();
            portal.Context.Environment = ResourceEnvironment.TeachCenter;

            teach.SubmitTeachingProcess(5, "book1", "Algebra", TeachModel.Normal, null);
            teach.SubmitTeachingProcess(6, "book1", "Algebra", TeachModel.Preview, null);
            portal.Context.Environment = ResourceEnvironment.PrepareCenter;
            teach.SubmitTeachingProcess(7, "book1", "Algebra", TeachModel.Preview, new PrepareLogInfo { preparelogId = "PL1" });

            var sent = portal.Host.Requests.Where(r => r.Path.EndsWith("/submitTeachingProcess")).ToList();
            Assert.Single(sent);
            Assert.Contains("\"markPage\":6", sent[0].Body);
            Assert.Contains("\"classId\":\"class7\"", sent[0].Body);
            Assert.Contains("\"scheduleId\":\"S9\"", sent[0].Body);
            Assert.Contains("\"prepareLogId\":\"-1\"", sent[0].Body);
        }

        [Fact]
        public void AHotPointFileIsRecordedUnderTheDeclaredNameOfItsFormat()
        {
            var swf = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt("swf");
            var hot = new HotPointInfo { PrepareLogID = "PL1", Type = HotType.OpenFile, FileList = new List<HotFileInfo> { new HotFileInfo { FileFormat = swf } } };

            Assert.Equal("flash", BusinessFactory.GetInstance().GeTeachService().GainResourceRecord(hot).format);
        }

        [Fact]
        public void ClassNotesComeDownFromTheirUrlAndGoUpAsAFileAndAMark()
        {
            var teach = BusinessFactory.GetInstance().GeTeachService();
            var notes = Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray();
            Directory.CreateDirectory(Path.Combine(portal.Host.FilesFolder, "marks"));
            File.WriteAllBytes(Path.Combine(portal.Host.FilesFolder, "marks", "cw1.dat"), notes);
            portal.Folder.Write("Data/getMarkList.json", "{\"contenturl\":\"marks/cw1.dat\",\"pagenum\":\"3\",\"screenresolutionheight\":\"1080\",\"screenresolutionwidth\":\"1920\"}");
            string file = null;
            int page = 0;
            double height = 0, width = 0;

            Assert.True(teach.GetMarkList("cw1", ref file, ref page, ref height, ref width));

            Assert.Equal(3, page);
            Assert.Equal(1920, width);
            Assert.Equal(notes, File.ReadAllBytes(file));
            Assert.Contains("\"coursewareid\":\"cw1\"", portal.Host.Requests.Last(r => r.Path.EndsWith("/getMarkList")).Body);

            // Saved again after the lesson: the file is uploaded, then its stored path is sent as the mark.
            teach.SubmitMarks("cw1", file, 4, 768, 1024.5);
            var deadline = DateTime.Now.AddSeconds(30);
            while (!portal.Host.Requests.Any(r => r.Path.EndsWith("/submitMarks")) && DateTime.Now < deadline)
                Thread.Sleep(100);
            var mark = portal.Host.Requests.Single(r => r.Path.EndsWith("/submitMarks")).Body;
            var stored = portal.Host.Requests.Single(r => r.Form != null).Form["filemd5"] + "/" + Path.GetFileName(file);
            Assert.Contains("\"contenturl\":\"" + stored + "\"", mark);
            Assert.Contains("\"pagenum\":\"4\"", mark);
            Assert.Contains("\"screenresolutionwidth\":\"1024.5\"", mark);
            Assert.Contains("\"type\":\"4\"", mark);
            Assert.Equal(notes, File.ReadAllBytes(Path.Combine(portal.Host.FilesFolder, stored)));

            // A reply without the notes' address is no mark list.
            portal.Folder.Write("Data/getMarkList.json", "{\"pagenum\":\"3\"}");
            Assert.False(teach.GetMarkList("cw2", ref file, ref page, ref height, ref width));
        }
    }
}
