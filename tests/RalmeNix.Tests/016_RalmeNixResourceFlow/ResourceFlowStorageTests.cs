using System;
using System.IO;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceFlow;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.WebSearch;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceFlow.Component;
using RalmeNix.ResourceFlow.Model;
using RalmeNix.Tests.Storages;
using Xunit;

namespace RalmeNix.Tests.ResourceFlow
{
    // A part's converter and details classes as 016 finds them: by interface name and contract.
    public class SampleSearchConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            return null;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(SearchApiResp);
        }

        public void Dispose()
        {
        }
    }

    [ResourceContract(TypeHot = HotType.MindMap, ShowType = ResourceShowType.Panel)]
    [ResourceContract(TypeHot = HotType.MindMap, ShowType = ResourceShowType.Summary)]
    public class SampleMindMapDetails : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            resp = null;
            errorMessage = null;
            return false;
        }
    }

    // The flow services read these caches back through ToResourceInfo and GetResourceInfo; both take
    // ResourceInfo (014), whose WeakReferencePlus<Window> field Mono cannot load: that half runs on
    // Windows only. Here: what 025 writes for the parts' classes, the table the storages read.
    [Collection("SampleAddIn")]
    public class ResourceFlowStorageTests
    {
        private const string Iface = "Test.ResourceFlow.ISampleResourceFactory";

        [Fact]
        public void HelperListsEachConverterByItsSourceTypeAndEachDetailsContractByItsKey()
        {
            using (var dir = new TempFolder())
            {
                var meta = SampleAddIn.Install(dir, "SampleResource", Iface);
                var converterCache = SystemConstValue.ResourcePlayerConfig + ResourceInfoConverterStorage.ResourceInfoConvertCacheFileName;
                var detailsCache = SystemConstValue.ResourcePlayerConfig + ResourceDetailsStorage.ResourceDetailsCacheFileName;
                try
                {
                    var helperList = SampleAddIn.AsHelperSeesIt(meta);
                    ResourceInfoConverterStorage.Cache(helperList);
                    ResourceDetailsStorage.Cache(helperList);

                    var converter = JsonConvertUtils.JsonFileToObject<ResourceConvertConfig>(converterCache).ResourceConverterList.Single(m => m.ServiceFactoryIntefaceName == Iface);
                    Assert.Equal(typeof(SearchApiResp).FullName, converter.BeforeConvertType);
                    Assert.Equal(typeof(SampleSearchConverter).FullName, converter.ConverterType);
                    var details = JsonConvertUtils.JsonFileToObject<ResourceDetailsConfig>(detailsCache).ResourceDetailList.Where(m => m.ServiceFactoryIntefaceName == Iface).ToList();
                    Assert.All(details, m => Assert.Equal(typeof(SampleMindMapDetails).FullName, m.ResourceDetailType));
                    Assert.Equal(new[]
                    {
                        ((int)HotType.MindMap << 16) | (int)ResourceShowType.Panel,
                        ((int)HotType.MindMap << 16) | (int)ResourceShowType.Summary
                    }, details.Select(m => m.Key).OrderBy(k => k));
                }
                finally
                {
                    File.Delete(converterCache);
                    File.Delete(detailsCache);
                }
            }
        }

        [Fact]
        public void FlowDownloadsThePortalFileKinds()
        {
            // 019 gives a portal record its hot type by sub-content code; the flow downloads by it.
            var types = BusinessFactory.GetInstance().GetResourceTypeService();
            foreach (var code in new[] { "20001", "20002", "20003", "20004", "20005", null })
            {
                Assert.True(EnumUtils.IsNeedDownload(types.GetHotTypeBySubContentType(code)), code);
            }
        }

        [Fact]
        public void EveryFlowACallerNamesRunsTheStepsItsResourceNeeds()
        {
            // Callers hand the flow a mask of their own (works, cloud disk, the factory's default
            // canAutoOpen|canEdit|canDrag|canClose...); the flow runs a step only where its bit is set.
            var steps = new[] { ResourceFlowEnum.None, ResourceFlowEnum.ResourceDetails, ResourceFlowEnum.ResourceDownload,
                ResourceFlowEnum.Decryption, ResourceFlowEnum.Unzip, ResourceFlowEnum.DownloadStream, ResourceFlowEnum.NonCacheFile };
            foreach (ResourceFlowEnum mask in Enum.GetValues(typeof(ResourceFlowEnum)))
            {
                if (Array.IndexOf(steps, mask) < 0)
                    Assert.True((mask & ResourceFlowEnum.All) == ResourceFlowEnum.All, mask.ToString());
            }
            Assert.NotEqual(ResourceFlowEnum.MicroClass, ResourceFlowEnum.TeachCourse);
        }
    }
}
