/*
 * Supplies the current time by delegating to ServerHeartBeat.GetNow, implementing
 * ISystemTimeService without state.
 */
using System;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessFramework.BaseBusiness;

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class SystemTimeService : ISystemTimeService
    {
        public DateTime GetNow()
        {
            return ServerHeartBeat.GetNow();
        }
    }
}
