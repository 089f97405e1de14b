using System.Collections;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using AddinService.Interface.LearnToPractice;
using RalmeNix.Tests.BusinessFramework;
using Xunit;

namespace RalmeNix.Tests.LearnToPractice
{
    // The list view model as LearnToPracticeListView binds it: the keyword box, the search (Enter) and
    // the list's load-more button, taken from the add-in the loader finds.
    public class LearnToPracticeListTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture portal;

        public LearnToPracticeListTests(PortalFixture portal)
        {
            this.portal = portal;
        }

        [Fact]
        public void SearchListsTheThemesOfTheKeywordAndLoadMoreAddsTheNextPage()
        {
            portal.Folder.Write("Data/getIntelligenceLearnTestList.json", "{\"totalNum\":\"15\",\"themeInformationList\":[" +
                string.Join(",", Enumerable.Range(1, 12).Select(i => "{\"themeId\":\"t" + i + "\",\"themeName\":\"Theme " + i + "\"}")) + "]}");
            var assembly = Assembly.LoadFile(BuiltAddins.Scan(typeof(ILearnToPracticeServiceFactory)).FullPath);
            dynamic vm = assembly.CreateInstance("RalmeNix.LearnToPractice.ViewModel.LearnToPracticeListViewModel");
            var themes = (IList)vm.Themes;

            vm.SearchKeyWord = "fractions";
            ((ICommand)vm.SearchCommand).Execute(null);
            for (var waited = 0; themes.Count < 12 && waited < 100; waited++)
                Thread.Sleep(100);

            Assert.Equal(12, themes.Count);
            Assert.Equal(15, (int)vm.TotalCount);
            var first = portal.Host.Requests.Last(r => r.Path.EndsWith("/getIntelligenceLearnTestList")).Body;
            Assert.Contains("\"nameOrKeyword\":\"fractions\"", first);
            Assert.Contains("\"pageNo\":\"1\"", first);

            ((ICommand)vm.LoadMoreCommand).Execute(null);
            for (var waited = 0; themes.Count < 24 && waited < 100; waited++)
                Thread.Sleep(100);

            Assert.Equal(24, themes.Count);
            Assert.Contains("\"pageNo\":\"2\"", portal.Host.Requests.Last(r => r.Path.EndsWith("/getIntelligenceLearnTestList")).Body);
        }
    }
}
