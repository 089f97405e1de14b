/*
 * Exposes read-only resource codes, a sub content string and the id list after sync.
 */
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Interface
{
    public interface ISyncResp
    {
        List<string> ResourceCodeList { get; }

        string SubContent { get; }
        List<string> AfterSyncIdList { get; }
    }
}
