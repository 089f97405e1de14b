using System;
using System.IO;

namespace RalmeNix.Tests.BusinessLaunchCommon
{
    /// <summary>
    /// Runs a test in an application domain laid out as the program's: its base folder (the tests'
    /// output, which holds config.xml, Config/ and the libraries) ends in a separator as the program's
    /// does (xunit's own domain gives it without one, and the code joins file names straight onto it),
    /// and its app.config names the module as the program's does. Each test gets a domain of its own:
    /// the launcher's static state (context, portal address, server settings, chain) starts afresh, and
    /// the threads the chain starts (heartbeat, log upload job) end with it. The user folder
    /// (%AppData%\aischool) lies beside the tests.
    /// Mono keeps a type that failed to load failed for every domain mapping the same file (a 050 model
    /// with a WPF field, met when a reply is cached or a request serialized, breaks listing 050's types
    /// afterwards): a test that meets one runs with <see cref="RunInCopy"/>, over a copy of the tests'
    /// folder beside it, so that failure stays there.
    /// </summary>
    internal static class LaunchDomain
    {
        private static readonly string AppBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        private static readonly string Config = Path.Combine(AppBase, "RalmeNix.Launch.config");

        static LaunchDomain()
        {
            File.WriteAllText(Config, "<?xml version=\"1.0\"?><configuration><appSettings><add key=\"ModuleId\" value=\"10001000\"/></appSettings></configuration>");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(AppBase, "AppData"));
        }

        private static readonly Lazy<string> Copy = new Lazy<string>(() =>
        {
            var to = AppBase + "own-domain/";
            foreach (var file in Directory.GetFiles(AppBase, "*", SearchOption.AllDirectories))
            {
                if (file.StartsWith(to))
                    continue;
                var target = to + file.Substring(AppBase.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            return to;
        });

        /// <summary>Runs the test there; a failure comes back as an exception carrying its message and stack.</summary>
        public static void Run(CrossAppDomainDelegate test)
        {
            Run(test, AppBase);
        }

        /// <summary>Runs the test in such a domain over a copy of the tests' folder.</summary>
        public static void RunInCopy(CrossAppDomainDelegate test)
        {
            Run(test, Copy.Value);
        }

        private static void Run(CrossAppDomainDelegate test, string appBase)
        {
            var domain = AppDomain.CreateDomain("launcher", null, new AppDomainSetup { ApplicationBase = appBase, ConfigurationFile = appBase + Path.GetFileName(Config) });
            try
            {
                domain.DoCallBack(new Call(test).Run);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Serializable]
        private sealed class Call
        {
            private readonly CrossAppDomainDelegate _test;

            public Call(CrossAppDomainDelegate test) => _test = test;

            public void Run()
            {
                try
                {
                    _test();
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.GetType().Name + ": " + ex.Message + Environment.NewLine + ex.StackTrace);
                }
            }
        }
    }
}
