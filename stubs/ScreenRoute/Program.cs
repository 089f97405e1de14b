// Stand-in for the screen broadcast program (Commom\ScreenRoute\ScreenRoute.exe). The teaching window
// (011) starts it through 019's TeachControlMessageService.StartScreenBroadcast, and the class start
// (ScreenCastPart) and end (EndScreenBroadcast) end it by killing it by name: it broadcasts nothing,
// shows nothing and runs until it is ended.
using System.Threading;

namespace ScreenRoute
{
    internal static class Program
    {
        private static void Main()
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
