/*
 * An empty IVoteServiceFactory implementation that Start registers with the core.
 */
using AddinService.Interface.Vote;

namespace RalmeNix.Vote
{
    class VoteServiceFactory : IVoteServiceFactory
    {
    }
}
