using System.Collections.Generic;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.TeachTask;
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Enums;
using Xunit;

namespace RalmeNix.Tests.BusinessCommon
{
    /// <summary>Resource types and icons as the resource screens ask BusinessFactory for them.</summary>
    public class ResourceServiceTests
    {
        [Fact]
        public void FilesAndCodesMapToTheirResourceTypes()
        {
            var types = BusinessFactory.GetInstance().GetResourceTypeService();

            Assert.Equal(FormatType.Ppt, types.GetFormatTypeByPath(@"D:\lessons\Unit 1.PPTX"));
            Assert.Equal(FormatType.Video, types.GetFormatTypeByExt("mp4"));
            Assert.Equal(FormatType.Unknown, types.GetFormatTypeByPath(@"D:\lessons\README"));
            Assert.Equal("17", types.SubContentTypeToResourceType("20003"));
            Assert.Equal("3", types.SubContentTypeToResourceType("99999"));
            Assert.Equal(HotType.Courseware, types.GetHotTypeBySubContentType("60005"));
            // The general type keeps the caller's own sub-content code.
            Assert.Equal("60001", types.ResourcesTypeToSubContentType("3", "60001"));
            // A task list without sections of its own shows the default set.
            var joint = types.GetResourceCenterJointByTaskType(new List<TeachTaskType>());
            Assert.True(joint.HasFlag(ResourceCenterJoint.Courseware) && joint.HasFlag(ResourceCenterJoint.LocalFile));
            Assert.Equal(ResourceCenterJoint.BackUpInfo, types.GetResourceCenterJointByTaskType(new List<TeachTaskType> { TeachTaskType.TopicDiscussion }));
        }

        [Fact]
        public void ResourcesGetTheIconOfTheirKindOrFormat()
        {
            var icons = BusinessFactory.GetInstance().GetResourceIconService();

            // A file's format is the one its extension names: a .docx is Word and gets the Word icon.
            Assert.Equal(IconTypes.doc32, icons.GetIconPathForCS(HotType.Resource, BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt("docx")));
            Assert.Equal(IconTypes.CoursewareResx, icons.GetIconPathForCS(HotType.Resource, FormatType.Unknown));
            Assert.Equal(IconTypes.vote32, icons.GetIconPathForCS(HotType.Vote, FormatType.Pdf));
            Assert.EndsWith("/Resources/Icons/ico/MindMap.ico", icons.GetImageIconByFormateType(FormatType.GSZ));
        }
    }
}
