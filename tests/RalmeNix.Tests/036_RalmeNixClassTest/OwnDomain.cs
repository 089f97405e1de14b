using System;
using System.IO;

namespace RalmeNix.Tests.ClassTest
{
    /// <summary>
    /// Mono keeps a type that failed to load failed for every domain mapping the same file: serializing
    /// 050's question request loads a nested model with a WPF field, after which the launch tests' domains
    /// can no longer list 050's types. A test that sends one runs in a domain over a copy of the tests'
    /// folder (beside it, where BuiltAddins still finds the repository), so that failure stays there.
    /// </summary>
    internal static class OwnDomain
    {
        private static readonly Lazy<string> Copy = new Lazy<string>(() =>
        {
            var from = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
            var to = Path.Combine(from, "own-domain");
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                if (file.StartsWith(to + "/"))
                    continue;
                var target = to + file.Substring(from.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
            return to + "/";
        });

        /// <summary>Runs the test there; a failure comes back as an exception carrying its message and stack.</summary>
        public static void Run(Action test)
        {
            var domain = AppDomain.CreateDomain("own", null, new AppDomainSetup { ApplicationBase = Copy.Value });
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
            private readonly Action _test;

            public Call(Action test) => _test = test;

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
