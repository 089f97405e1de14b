using System;
using System.IO;
using System.Linq;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.Model.TeachTask;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Model;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.Tests.Storages;
using Xunit;

namespace RalmeNix.Tests.TeachTaskPlayer
{
    // A task view of another add-in as the task player finds it: by its contract attributes.
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.LessonPrepareTeachProcess)]
    [TeachTaskContract(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.AnswerModel)]
    public class SampleVoteResultView
    {
    }

    [TeachTaskContract(TeachTaskType.Topic, TeachTaskShowType.Single, TeachTaskUsageEnvironment.PrepareCenter)]
    public abstract class SampleAbstractView
    {
    }

    [Collection("SampleAddIn")]
    public class TeachTaskDeriveClassStorageTests
    {
        private const string Iface = "Test.TeachTask.ISampleTaskFactory";

        private static TeachTaskInfo Task(TeachTaskType type, TeachTaskUsageEnvironment env, TeachTaskShowModel model = TeachTaskShowModel.Normal)
        {
            return new TeachTaskInfo { TeachTaskType = type, TeachTaskShowType = TeachTaskShowType.Single, TeachTaskUsageEnvironment = env, TeachTaskShowModel = model };
        }

        [Fact]
        public void CacheWrittenByTheHelperMapsEachContractToItsViewAndStartsItsAddIn()
        {
            using (var dir = new TempFolder())
            {
                var meta = SampleAddIn.Install(dir, "SampleTask", Iface);
                var cachePath = SystemConstValue.ResourcePlayerConfig + "teachTaskDeriveClassStorage.rpc";
                try
                {
                    // 025 scans the add-ins in its own process and writes the cache ...
                    TeachTaskDeriveClassStorage.Cache(SampleAddIn.AsHelperSeesIt(meta));
                    var written = JsonConvertUtils.JsonFileToObject<TeachTaskDeriveClassConfig>(cachePath).TeachTaskDeriveClassList;
                    var keys = written.Where(m => m.ServiceFactoryIntefaceName == Iface).Select(m => m.Key).ToList();
                    Assert.Equal(new[]
                    {
                        TeachTaskEnumUnionKey.GetKey(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskShowModel.Normal, TeachTaskUsageEnvironment.LessonPrepareTeachProcess),
                        TeachTaskEnumUnionKey.GetKey(TeachTaskType.Vote, TeachTaskShowType.Single, TeachTaskShowModel.AnswerModel, TeachTaskUsageEnvironment.PrepareCenter)
                    }.OrderBy(k => k), keys.OrderBy(k => k));

                    // ... the player's factory reads it, and a lookup starts the add-in holding the view.
                    AppDomain.CurrentDomain.SetData(SampleAddIn.StartedKey, false);
                    TeachTaskDeriveClassStorage.Read(RalmeNix.Core.CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
                    var storage = new TeachTaskDeriveClassStorage();
                    string error;

                    var view = storage.GetDeriveClass(Task(TeachTaskType.Vote, TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel.AnswerModel), out error);

                    Assert.Equal(typeof(SampleVoteResultView).FullName, view.FullName);
                    Assert.True((bool)AppDomain.CurrentDomain.GetData(SampleAddIn.StartedKey));
                    Assert.NotNull(meta.AddInAssembly);
                    Assert.NotNull(storage.GetInstance(view, out error));
                    Assert.Equal(view, storage.GetDeriveClass(Task(TeachTaskType.Vote, TeachTaskUsageEnvironment.LessonPrepareTeachProcess), out error));
                    // Only the exact key of a contract finds its view; abstract classes are never listed.
                    Assert.Null(storage.GetDeriveClass(Task(TeachTaskType.Vote, TeachTaskUsageEnvironment.PrepareCenter), out error));
                    Assert.Null(storage.GetDeriveClass(Task(TeachTaskType.Topic, TeachTaskUsageEnvironment.PrepareCenter), out error));
                    Assert.Null(storage.GetDeriveClass(Task(TeachTaskType.未知, TeachTaskUsageEnvironment.PrepareCenter), out error));
                }
                finally
                {
                    File.Delete(cachePath);
                }
            }
        }
    }
}
