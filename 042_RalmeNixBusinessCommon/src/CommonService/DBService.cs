/*
 * Initialises the user database by passing the configured database file path and alteration
 * version to UserDataBaseBiz.InitUserDB and returning its result.
 */
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.BaseBusiness;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class DBService
    {
        internal static bool InitUserDB()
        {
            return UserDataBaseBiz.InitUserDB(SystemConstValue.DBFILE_PATH, SystemConstValue.DBALTER_VERSION);
        }
    }
}
