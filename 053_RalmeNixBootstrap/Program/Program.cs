using System;
using RalmeNix.Bootstrap.Manager;

namespace RalmeNix
{
    static class Program
    {
        [STAThread]
        static int Main(string[] args) => ProgramManager.Startup(args);
    }
}
