using System.Linq;
using RalmeNix.QuestionImport.ViewModel;
using RalmeNix.Tests.BusinessLaunchCommon;
using Xunit;

namespace RalmeNix.Tests.QuestionImport
{
    /// <summary>
    /// 052's paper builder where it runs without WPF: the type label an imported question gets, looked
    /// up from the portal's list of the subject's type levels (building the paper itself makes
    /// GetQuestionDetailResp.Question, whose WPF fields Mono can't load).
    /// </summary>
    public class QuestionImportViewModelTests
    {
        [Fact]
        public void TheTypeLabelLookupAnswersTheAskedTypeLevelOfTheSubject() => LaunchDomain.RunInCopy(() =>
        {
            using (var portal = new LaunchPortal())
            {
                portal.Reply("getTypeLevelLabelInfo", "{\"TypeInfoList\":[{\"TypeLevelId\":\"1\",\"TypeLevelLabelList\":[{\"TypeLevelLabelId\":\"LB1\",\"TypeLevelLabelName\":\"单选\"}]},{\"TypeLevelId\":\"3\",\"TypeLevelLabelList\":[{\"TypeLevelLabelId\":\"LB3\",\"TypeLevelLabelName\":\"判断\"}]}]}");

                var info = new QuestionImportViewModel().GetTypeLevelLabel("S1", "P2", "3");

                Assert.Equal("3", info.TypeLevelId);
                Assert.Equal("LB3", info.TypeLevelLabelList.Single().TypeLevelLabelId);
            }
        });
    }
}
