/*
 * Contract for getting the Messanger instance used for messaging.
 */
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.Core.Interface.Message
{
    public interface IMessangerService
    {
        Messanger GetMessanger();
    }
}
