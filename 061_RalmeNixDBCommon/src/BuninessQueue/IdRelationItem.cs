/*
 * Pairs an old resource id with its new one. ResourceIdRelationAccess saves and lists these pairs
 * per user account.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.DBCommon.BuninessQueue
{
    public class IdRelationItem
    {
        /// <summary>
        /// 老的id
        /// </summary>
        public string OldResourceId { get; set; }

        /// <summary>
        /// 新的id
        /// </summary>
        public string NewResourceId { get; set; }

    }
}
