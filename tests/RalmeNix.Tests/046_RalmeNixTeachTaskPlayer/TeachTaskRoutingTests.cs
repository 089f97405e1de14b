using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTaskPlayer;
using AddinService.Model.TeachTask;
using Newtonsoft.Json;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Task.GetTaskInfo;
using RalmeNix.TeachTaskPlayer.Component;
using RalmeNix.TeachTaskPlayer.Utils;
using RalmeNix.Tests.BusinessLaunchCommon;
using RalmeNix.Tests.Storages;
using Xunit;

namespace RalmeNix.Tests.TeachTaskPlayer
{
    [Collection("SampleAddIn")]
    public class TeachTaskRoutingTests
    {
        // 046's factory hands a task to the prepare service (the one that shows a window or dialog) only
        // for PrepareCenter; the services themselves name WPF's Window, which Mono cannot load.
        [Fact]
        public void ThePrepareCentresEnvironmentsAreTheOneTheFactoryHandsToThePrepareService()
        {
            // 051's home page and lesson history, 046 editor's Browse; 011 in class.
            Assert.All(new[] { TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskUsageEnvironment.Student, TeachTaskUsageEnvironment.Browse },
                env => Assert.Equal(TeachTaskUsageEnvironment.PrepareCenter, env));
            Assert.Equal(TeachTaskUsageEnvironment.TeachCenter, TeachTaskUsageEnvironment.LessonPrepareTeachProcess);
        }

        // 051 reads a task of the portal (getTaskInfo) and opens a class's answers in 046's result view,
        // which looks each child's view up as (child type, Single, the task's model and environment). 046
        // reads a child's type from its code (its TeachChildTaskInfo holds a WPF field, which Mono cannot load).
        [Fact]
        public void ChildrenOfPortalTasksFindTheirResultViewsInTheTableOfTheBuiltAddins()
        {
            var table = ContractsOfBuiltAddins();
            var found = new List<string>();
            foreach (var reply in new[]
            {
                "{\"courseTask\":{\"courseTaskId\":\"t1\",\"subTaskList\":[{\"subCourseTaskId\":\"c1\",\"subActivityType\":\"9\"},{\"subCourseTaskId\":\"c2\",\"subActivityType\":\"90\"}]}}",
                "{\"courseTask\":{\"courseTaskId\":\"t2\",\"subTaskList\":[{\"subCourseTaskId\":\"c3\",\"subActivityType\":\"24\"},{\"subCourseTaskId\":\"c4\",\"subActivityType\":\"77\"}]}}"
            })
            {
                foreach (var child in JsonConvert.DeserializeObject<GetTaskInfoResp>(reply).courseTask.subTaskList)
                {
                    var type = child.subActivityType.GetTeachTaskTypeByActivityType();
                    string view;
                    table.TryGetValue(TeachTaskEnumUnionKey.GetKey(new TeachTaskContractAttribute(type, TeachTaskShowType.Single,
                        TeachTaskUsageEnvironment.PrepareLessonDetail, TeachTaskShowModel.Normal)), out view);
                    found.Add(view);
                    // The editor saves the type under the code it was read with.
                    Assert.Equal(type, type.GetActivityTypeByTeachTaskType().GetTeachTaskTypeByActivityType());
                }
            }

            Assert.Equal(new[] { "ExaminationTaskResultView", "PrepareLessonResultView", "TopicTaskBrowerView", null }, found);
        }

        // Without the table, the first of 055's and 046's factories built runs 025's helper (WPF, which
        // Mono cannot run; a script stands in for it here, putting the table it would write in place).
        [Fact]
        public void TheTableIsFoundWhen046sFactoryIsBuiltFirst() => LaunchDomain.RunInCopy(() =>
        {
            using (var dir = new TempFolder())
            {
                var meta = SampleAddIn.Install(dir, "SampleTask", "Test.TeachTask.ISampleFirstFactory");
                var cachePath = SystemConstValue.ResourcePlayerConfig + "teachTaskDeriveClassStorage.rpc";
                var helper = AppDomain.CurrentDomain.BaseDirectory + "ResourcePlayHelper.exe";
                File.Move(helper, helper + ".wpf");
                try
                {
                    TeachTaskDeriveClassStorage.Cache(SampleAddIn.AsHelperSeesIt(meta));
                    File.Move(cachePath, dir.Path + "/table.rpc");
                    File.WriteAllText(helper, "#!/bin/sh\ncp '" + dir.Path + "/table.rpc' '" + cachePath.Replace('\\', '/') + "'\n");
                    Process.Start("chmod", "+x " + helper).WaitForExit();

                    Activator.CreateInstance(BuiltAddins.FactoryClasses(typeof(TeachTaskDeriveClassStorage).Assembly, typeof(ITeachTaskPlayerServiceFactory)).Single());
                    string error;
                    var view = new TeachTaskDeriveClassStorage().GetDeriveClass(new TeachTaskInfo
                    {
                        TeachTaskType = TeachTaskType.Vote, TeachTaskShowType = TeachTaskShowType.Single,
                        TeachTaskUsageEnvironment = TeachTaskUsageEnvironment.PrepareCenter, TeachTaskShowModel = TeachTaskShowModel.AnswerModel
                    }, out error);

                    Assert.Equal(typeof(SampleVoteResultView).FullName, view.FullName);
                }
                finally
                {
                    File.Delete(helper);
                    File.Move(helper + ".wpf", helper);
                    File.Delete(cachePath);
                }
            }
        });

        /// <summary>
        /// The [TeachTaskContract] keys of the built add-ins' classes as 025 lists them (first one kept), read
        /// from their metadata: the views derive from WPF types, which Mono cannot load.
        /// </summary>
        private static Dictionary<long, string> ContractsOfBuiltAddins()
        {
            var table = new Dictionary<long, string>();
            foreach (var dll in Directory.GetFiles(BuiltAddins.Folder, "RalmeNix.*.dll", SearchOption.AllDirectories))
            {
                using (var pe = new PEReader(File.OpenRead(dll)))
                {
                    var md = pe.GetMetadataReader();
                    foreach (var type in md.TypeDefinitions.Select(md.GetTypeDefinition).Where(t => (t.Attributes & TypeAttributes.Abstract) == 0))
                    {
                        foreach (var attribute in type.GetCustomAttributes().Select(md.GetCustomAttribute))
                        {
                            if (attribute.Constructor.Kind != HandleKind.MemberReference
                                || md.GetString(md.GetTypeReference((TypeReferenceHandle)md.GetMemberReference((MemberReferenceHandle)attribute.Constructor).Parent).Name) != "TeachTaskContractAttribute")
                                continue;
                            // Prolog, then the constructor's four enums (its optional ones written out).
                            var value = md.GetBlobReader(attribute.Value);
                            value.ReadUInt16();
                            var key = TeachTaskEnumUnionKey.GetKey(new TeachTaskContractAttribute((TeachTaskType)value.ReadInt32(), (TeachTaskShowType)value.ReadInt32(), (TeachTaskUsageEnvironment)value.ReadInt32(), (TeachTaskShowModel)value.ReadInt32()));
                            if (!table.ContainsKey(key))
                                table.Add(key, md.GetString(type.Name));
                        }
                    }
                }
            }
            return table;
        }
    }
}
