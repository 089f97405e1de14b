/*
 * Pairs a user ID with that user's screen-cast setting type in public fields.
 */
#region

using AddinService.Enum.ScreenCast;

#endregion

namespace RalmeNix.BusinessCommon.CommonService
{
    public class ScreenCastUserConfigModel
    {
        public string UserId;
        public ScreenCastSettingType ScreenCastSettingType;
    }
}
