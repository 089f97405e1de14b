using System.Collections.Generic;
using RalmeNix.CommonUIControl.UpLoadResourceModel;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.CommonUIControl
{
    /// <summary>
    /// Batch upload (001, 018) asks the portal which of the chosen files it already holds, by MD5,
    /// before uploading the rest.
    /// </summary>
    [Collection("UserDB")]
    public class ResourceRequestTests
    {
        [Fact]
        public void FilesTheServerHoldsAreFoundByTheirMd5AndARefusalFailsTheCheck() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                var req = new GetFileInfoByMd5ListReq { fileType = "1", fileMd5List = new List<string> { "d41d8cd98f00b204e9800998ecf8427e" } };
                portal.Reply("getFileInfoByMd5List", "{\"fileInfoList\":[{\"fileId\":\"f1\",\"fileMd5\":\"d41d8cd98f00b204e9800998ecf8427e\",\"filename\":\"a.mp4\"}]}");
                GetFileInfoByMd5ListRsp resp;

                Assert.True(new ResourceRequest().GetFileInfoByMd5List(req, out resp));

                Assert.Equal("f1", Assert.Single(resp.fileInfoList).fileId);
                Assert.Contains("\"fileMd5List\":[\"d41d8cd98f00b204e9800998ecf8427e\"]", Assert.Single(portal.Calls("getFileInfoByMd5List")).Body);

                portal.Reply("getFileInfoByMd5List", "{\"serverResult\":{\"resultCode\":20001,\"resultMessage\":\"busy\"}}");
                Assert.False(new ResourceRequest().GetFileInfoByMd5List(req, out resp));
            }
        });
    }
}
