using System.Reflection;
using AddinService.Interface.TaskRecord;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.TaskRecord
{
    // 037's rules do not run under Mono: its record details and statistics take ResourceInfo (a WPF
    // Window field), its view models hold Visibility fields or read 057's WPF StringKey, and its
    // service (the Excel export) implements an interface returning UserControl. AddIn.Start merges its
    // language through WPF before it registers the factory, so the test checks what the loader reads.
    public class TaskRecordAddinTests
    {
        [Fact]
        public void LoaderFindsTheAddinAndItsFactoryInBinAddin()
        {
            var meta = BuiltAddins.Scan(typeof(ITaskRecordServiceFactory));

            Assert.Equal("RalmeNix.TaskRecord", meta.Name);
            var assembly = Assembly.LoadFile(meta.FullPath);
            Assert.IsAssignableFrom<IAddIn>(assembly.CreateInstance(meta.AddinClass));
            Assert.Single(BuiltAddins.FactoryClasses(assembly, typeof(ITaskRecordServiceFactory)));
        }
    }
}
