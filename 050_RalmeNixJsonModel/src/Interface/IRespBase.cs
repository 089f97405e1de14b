/*
 * Gives each implementing response type one read-write serverResult property.
 */
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Interface
{
    public interface IRespBase
    {
        ServerResult serverResult { get; set; }
    }
}
