/*
 * Exposes the registry check through the service interface, creating a new HandWriteCheck on each
 * call so no state is kept between checks.
 */
using AddinService.Interface.GeneralFile.Service;
using RalmeNix.GeneralFile.Model;

namespace RalmeNix.GeneralFile.Service
{
    public class HandWriteCheckService : IHandWriteCheckService
    {
        #region IHandWriteCheckService 成员

        public bool Check()
        {
            var info = new HandWriteCheck();
            return info.CheckEnvironment();
        }

        #endregion

    }
}
