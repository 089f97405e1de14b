/*
 * Maps a ResourceCenterJoint flag set to one LocationPosition by testing the location bits in a
 * fixed priority order: LocationUrl, then LocationLocal, then LocationWorks, then
 * LocationCloudFile.
 */
using AddinService.Enum.ResourceCenter;
using RalmeNix.Utils;

namespace RalmeNix.ResourceCenter.Public
{
    /// <summary>
    /// 位置辅助
    /// </summary>
    internal class LocationPostionUtils
    {
        public static LocationPosition GetLocationPosition(ResourceCenterJoint resourceCenterJoint)
        {
            // CloudFilePosition is the fallback when no location bit is set. When several bits are
            // set, the earliest test wins, so LocationUrl together with LocationLocal yields
            // NetFilePosition.
            var joint = LocationPosition.CloudFilePosition;
            if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.LocationUrl))
            {
                //url自定义文件
                joint = LocationPosition.NetFilePosition;
            }
            else if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.LocationLocal))
            {
                joint = LocationPosition.LocalFilePosition;
            }
            else if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.LocationWorks))
            {
                joint = LocationPosition.WorksPosition;
            }
            else if (BitUtils.IsContainMask((long)resourceCenterJoint, (long)ResourceCenterJoint.LocationCloudFile))
            {
                joint = LocationPosition.CloudFilePosition;
            }
            return joint;
        }
    }
}
