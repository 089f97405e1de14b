/*
 * Empty request type: asking for the sync list needs no parameters.
 */
namespace RalmeNix.JsonModel.Cache.GetSyncList
{
    public class GetSyncListReq
    {

    }
}
