/*
 * Every MessangerService hands out the same static Messanger, created once by the static
 * constructor, so all callers share one messenger.
 */
using RalmeNix.Core.Interface.Message;
using RalmeNix.LaunchMVVM.Utils;

namespace RalmeNix.Core.Services.Message
{
    internal class MessangerService : IMessangerService
    {
        private static readonly Messanger StaticMessanger;

        static MessangerService()
        {
            StaticMessanger = new Messanger();
        }

        public Messanger GetMessanger()
        {
            return StaticMessanger;
        }
    }
}
