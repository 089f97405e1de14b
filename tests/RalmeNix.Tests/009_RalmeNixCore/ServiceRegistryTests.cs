using System;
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
    }
}
