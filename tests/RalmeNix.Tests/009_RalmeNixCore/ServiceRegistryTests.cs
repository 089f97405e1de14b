using System;
using System.Threading;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using Xunit;

namespace RalmeNix.Tests.Core
{
    public interface IRegistryTestFactory : IServiceFactoryBase
    {
        string Name { get; }
    }

    public interface IUnknownTestFactory : IServiceFactoryBase
    {
    }

    public interface IUnstartedTestFactory : IServiceFactoryBase
    {
    }

    public interface ILockOrderTestFactory : IServiceFactoryBase
    {
    }

    public class ServiceRegistryTests
    {
        private class Factory : IRegistryTestFactory
        {
            public Factory(string name) { Name = name; }
            public string Name { get; }
        }

        [Fact]
        public void FactoriesAreRegisteredFoundAndRemovedByInterfaceOrName()
        {
            var core = CoreFactory.GetInstance();
            core.RegisterServiceFactory<IRegistryTestFactory>(() => new Factory("unnamed"));
            core.RegisterServiceFactory<IRegistryTestFactory>(() => new Factory("again"));
            core.RegisterServiceFactory<IRegistryTestFactory>(() => new Factory("named"), "Test.Registry.Named");

            Assert.Equal("unnamed", CoreFactory.GetInstance().GetServiceFactory<IRegistryTestFactory>().Name);
            Assert.Equal("named", core.GetServiceFactory<IRegistryTestFactory>("Test.Registry.Named").Name);
            Assert.Throws<ArgumentException>(() =>
                core.RegisterServiceFactory<IRegistryTestFactory>(() => new Factory("twice"), "Test.Registry.Named"));

            core.UnRegisterServiceFactory<IRegistryTestFactory>();
            core.UnRegisterServiceFactory<IRegistryTestFactory>("Test.Registry.Named");

            Assert.Null(core.GetServiceFactory<IRegistryTestFactory>());
            Assert.Null(core.GetServiceFactory<IRegistryTestFactory>("Test.Registry.Named"));
        }

        [Fact]
        public void FactoryWithNeitherRegistrationNorManifestIsNull()
        {
            Assert.Null(CoreFactory.GetInstance().GetServiceFactory<IUnknownTestFactory>());
        }

        [Fact]
        public void LookupWaitingForTheManifestsDoesNotBlockRegistration()
        {
            var core = CoreFactory.GetInstance();
            var manifests = core.ManifestMetaProvide().GetManifestMetaList();
            var lookup = new Thread(() => core.GetServiceFactory<IUnstartedTestFactory>()) { IsBackground = true };
            var register = new Thread(() => core.RegisterServiceFactory<ILockOrderTestFactory>(() => null)) { IsBackground = true };
            bool registered;
            // Held as the startup thread holds it while an immediate add-in's Start registers.
            lock (manifests.SyncRoot)
            {
                lookup.Start();
                for (var i = 0; i < 200 && (lookup.ThreadState & ThreadState.WaitSleepJoin) == 0; i++)
                {
                    Thread.Sleep(10);
                }
                register.Start();
                registered = register.Join(2000);
            }
            Assert.True(lookup.Join(5000) && register.Join(5000));
            core.UnRegisterServiceFactory<ILockOrderTestFactory>();
            Assert.True(registered);
        }
    }
}
