using System.Collections.Generic;
using System.Reflection;
using AddinService.Interface.MindMap;
using RalmeNix.JsonModel.MindMap.getPushMindMapResultList;
using Newtonsoft.Json.Linq;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.MindMap.Service;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.MindMap
{
    // The map itself lives in the native MindMapExport.dll (create, edit, draw, export to a picture,
    // XMind/MindManager import): none of that runs here, nor the packing of a map (in the WPF
    // control). Saving a packed map uploads it, but the upload's completion handler names 057's
    // StringKey (a WPF element), which Mono cannot load; opening a saved .zip_mm unpacks it with 022's
    // extract service, whose 7-Zip library is native; the map's detail (getMindMapDetail) is a
    // resource reply, which 022 stores through ResourceCache.ServerToCache, and that method names
    // VoteModel (a Visibility field): Mono marks the class broken for the whole run. AddIn.Start
    // merges its language dictionary through WPF before registering the factory. What runs: the
    // loader's view of the add-in and the students' maps of a push.
    public class MindMapTests
    {
        // The factory's MindMapService hands out a WPF view (its one method names UserControl), so
        // Mono cannot load it: the test stops at the factory class the loader would register.
        [Fact]
        public void LoaderFindsTheAddinAndItsFactory()
        {
            var meta = BuiltAddins.Scan(typeof(IMindMapServiceFactory));

            Assert.Equal("RalmeNix.MindMap", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IMindMapServiceFactory)));
        }

        [Fact]
        public void TheStudentsMapsOfAPushAreAskedByItsId() => LaunchDomain.Run(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getPushMindMapResultList", "{\"pushResultList\":[{\"pushResultId\":\"r1\",\"createUserId\":\"st1\",\"resultName\":\"Plants\"}]}");
                GetPushMindMapResultListResp results;

                Assert.True(new MindMapLocalService().GetPushMinMapResultList("p5", new List<string> { "st1", "st2" }, out results));

                Assert.Equal("st1", Assert.Single(results.pushResultList).createUserId);
                var sent = JObject.Parse(Assert.Single(portal.Calls("getPushMindMapResultList")).Body);
                var condition = Assert.Single(sent["searchConditionList"]);
                Assert.Equal("pushId", (string)condition["key"]);
                Assert.Equal("p5", (string)condition["value"]);
                Assert.Equal(new[] { "st1", "st2" }, sent["studentIdList"].ToObject<string[]>());
            }
        });
    }
}
