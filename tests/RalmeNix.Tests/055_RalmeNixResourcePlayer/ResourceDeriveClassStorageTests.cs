using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Model.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Core.Model.Addin;
using RalmeNix.ResourcePlayer.Component;
using RalmeNix.ResourcePlayer.Model;
using RalmeNix.Tests.Storages;
using ResourcePlayHelper.Competent;
using Xunit;

namespace RalmeNix.Tests.ResourcePlayer
{
    // Parts of another add-in as the player finds them: by their contract and the part interfaces they
    // implement. A contract without a format covers every format; IResourceView itself names WPF types,
    // which Mono cannot load, so the view model and close parts stand for it here.
    [ResourceContract(TypeHot = HotType.Vote, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Summary)]
    public class SampleVoteViewModel : IResourceViewModel, IResourceClose
    {
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
        }

        public bool IsNeedDownload()
        {
            return false;
        }

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        public void Dispose()
        {
        }
    }

    [ResourceContract(TypeHot = HotType.Vote, TypeFile = FormatType.MP3, UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Summary)]
    [ResourceContract(TypeHot = HotType.Vote, TypeFile = FormatType.Pdf, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Summary)]
    public class SampleVoteAudioViewModel : IResourceViewModel
    {
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
        }

        public bool IsNeedDownload()
        {
            return true;
        }

        public void Dispose()
        {
        }
    }

    [ResourceContract(TypeHot = HotType.Vote, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Summary)]
    public abstract class SampleAbstractVoteViewModel : IResourceViewModel
    {
        public abstract void SetResourceInfo(ResourceInfo resourceInfo);

        public abstract bool IsNeedDownload();

        public abstract void Dispose();
    }

    [Collection("SampleAddIn")]
    public class ResourceDeriveClassStorageTests
    {
        private const string Iface = "Test.ResourcePlayer.ISamplePlayerFactory";
        private const string RulesIface = "Test.ResourcePlayer.ISampleRulesFactory";

        private static string CachePath
        {
            get { return SystemConstValue.ResourcePlayerConfig + ResourceDeriveClassStorage.ResourceDeriveClassCacheFileName; }
        }

        private static long Key(FormatType format, ResourceEnvironment environment, ComposePartType part)
        {
            return EnumUnionKey.GetKey(HotType.Vote, format, environment, ResourceShowType.Summary, part);
        }

        /// <summary>
        /// 025 in its own process: each manifest's assembly loaded by its AssemblyCache, then the
        /// player's storage writes the cache; the player's factory reads it back.
        /// </summary>
        private static ResourceDeriveClassStorage WriteAndRead(IManifestMeta meta)
        {
            var helperList = new Hashtable
            {
                {
                    meta.ServiceFactoryIntefaceName, new ManifestMeta
                    {
                        Name = meta.Name, DllName = meta.DllName, Path = meta.Path, FullPath = meta.FullPath, AssemblyName = meta.AssemblyName,
                        AddinClass = meta.AddinClass, ServiceFactoryIntefaceName = meta.ServiceFactoryIntefaceName
                    }
                }
            };
            AssemblyCache.Cache(helperList);
            ResourceDeriveClassStorage.Cache(helperList);
            ResourceDeriveClassStorage.Read(CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
            return new ResourceDeriveClassStorage();
        }

        private static Type Find(ResourceDeriveClassStorage storage, FormatType format, ComposePartType part,
            ResourceEnvironment environment = ResourceEnvironment.TeachCenter)
        {
            string error;
            return storage.GetDeriveClass(new ResourceTypeInfo { TypeHot = HotType.Vote, TypeFile = format }, part,
                ResourceShowType.Summary, environment, out error);
        }

        [Fact]
        public void CacheWrittenByTheHelperMapsAResourceTypeToItsPartAndStartsItsAddIn()
        {
            using (var dir = new TempFolder())
            {
                var meta = SampleAddIn.Install(dir, "SamplePlayer", Iface);
                try
                {
                    AppDomain.CurrentDomain.SetData(SampleAddIn.StartedKey, false);
                    var storage = WriteAndRead(meta);

                    var written = JsonConvertUtils.JsonFileToObject<ResourceDeriveClassConfig>(CachePath).ResourceDeriveClassList;
                    Assert.Equal(new[]
                    {
                        Key(FormatType.All, ResourceEnvironment.TeachCenter, ComposePartType.ViewModel),
                        Key(FormatType.All, ResourceEnvironment.TeachCenter, ComposePartType.Close),
                        Key(FormatType.MP3, ResourceEnvironment.TeachCenter, ComposePartType.ViewModel),
                        Key(FormatType.Pdf, ResourceEnvironment.PrepareCenter, ComposePartType.ViewModel)
                    }.OrderBy(k => k), written.Where(m => m.ServiceFactoryIntefaceName == Iface).Select(m => m.Key).OrderBy(k => k));

                    var viewModel = Find(storage, FormatType.Word, ComposePartType.ViewModel);

                    Assert.Equal(typeof(SampleVoteViewModel).FullName, viewModel.FullName);
                    Assert.True((bool)AppDomain.CurrentDomain.GetData(SampleAddIn.StartedKey));
                    string error;
                    Assert.IsAssignableFrom<IResourceViewModel>(storage.GetInstance(viewModel, out error));
                }
                finally
                {
                    File.Delete(CachePath);
                }
            }
        }

        [Fact]
        public void ExactFormatComesBeforeTheContractsWithoutOneAndEachPartIsFoundByItsInterface()
        {
            using (var dir = new TempFolder())
            {
                var meta = SampleAddIn.Install(dir, "SamplePlayerRules", RulesIface);
                try
                {
                    var storage = WriteAndRead(meta);

                    Assert.Equal(typeof(SampleVoteAudioViewModel).FullName, Find(storage, FormatType.MP3, ComposePartType.ViewModel).FullName);
                    Assert.Equal(typeof(SampleVoteViewModel).FullName, Find(storage, FormatType.Video, ComposePartType.Close).FullName);
                    // A part interface the class lacks, another environment (only an abstract class
                    // declares it) and a resource without a type find nothing.
                    Assert.Null(Find(storage, FormatType.Video, ComposePartType.Editer));
                    Assert.Null(Find(storage, FormatType.Video, ComposePartType.ViewModel, ResourceEnvironment.PrepareCenter));
                    string error;
                    Assert.Null(storage.GetDeriveClass(new ResourceTypeInfo(), ComposePartType.ViewModel, ResourceShowType.Summary, ResourceEnvironment.TeachCenter, out error));
                    // A dialog's panel builds its parts in the Player environment: it finds what the
                    // prepare centre's contracts declare.
                    Assert.Equal(typeof(SampleVoteAudioViewModel).FullName, Find(storage, FormatType.Pdf, ComposePartType.ViewModel, ResourceEnvironment.Player).FullName);
                }
                finally
                {
                    File.Delete(CachePath);
                }
            }
        }
    }
}
