using System.Reflection;
using AddinService.Interface.Vote;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Vote
{
    // Every job of the vote add-in holds 050's VoteModel (a model with WPF fields) or the bar chart's axis
    // models (WPF brushes): sending a vote (VoteTopicSelectView), tallying it (VoteTaskResultViewModel),
    // clicker votes (SendVoteResult) and the vote details (VoteDetials) are read, not run here. Its factory
    // is a marker no caller asks a member of; 046 reaches the result view by [TeachTaskContract] and starts
    // the add-in by the factory interface its manifest names, which the loader must find in bin/Addin.
    public class VoteAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(IVoteServiceFactory));

            Assert.Equal("Vote", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(IVoteServiceFactory)));
        }
    }
}
