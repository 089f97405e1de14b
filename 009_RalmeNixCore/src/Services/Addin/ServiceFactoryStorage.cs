/*
 * Keeps the registry of service factory callbacks and drives on-demand addin start. ServiceTable
 * maps either a factory interface's full type name or an explicit identifierName to a Func that
 * builds the factory. ManifestMetaCache maps interface names to manifests whose assembly is
 * loaded. When an unnamed lookup misses, GetService calls TryStartAddin, which loads and caches
 * the addin's manifest, creates the addin class and calls Start, and then the lookup is tried
 * again. Nested locks follow the order manifest table, then cache, then service table.
 */
using RalmeNix.Core.Interface.Addin;
using MelroRex.LaunchUtils;
using System;
using System.Collections;
using System.Reflection;
using System.Threading;

namespace RalmeNix.Core.Services.Addin
{
    public static class ServiceFactoryStorage
    {
        /// <summary>
        /// Values are Func&lt;T&gt; callbacks stored untyped. Interface full names and
        /// identifierNames share this one key space, so an identifierName equal to an interface's
        /// full name collides with that interface's unnamed registration.
        /// </summary>
        private static readonly Hashtable ServiceTable = new Hashtable();
        /// <summary>
        /// Holds only manifests whose AddInAssembly is loaded; TryStartAddin reads it to find the
        /// addin class to create.
        /// </summary>
        private static readonly Hashtable ManifestMetaCache = new Hashtable();

        /// <summary>
        /// Set once by TryToCacheAllManifestMeta and never cleared, so later calls to that method
        /// return without starting another background pass.
        /// </summary>
        private static volatile bool _isCacheing;

        /// <summary>
        /// There are two duplicate policies: an unnamed duplicate is logged and the first callback
        /// is kept, while a named duplicate throws ArgumentException.
        /// </summary>
        public static void Register<TIServiceFactory>(Func<TIServiceFactory> getInstanceCallback, string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            lock (ServiceTable.SyncRoot)
            {
                if (string.IsNullOrEmpty(identifierName))
                {
                    if (!ServiceTable.Contains(typeof(TIServiceFactory).FullName))
                    {
                        ServiceTable.Add(typeof(TIServiceFactory).FullName, getInstanceCallback);
                    }
                    else
                    {
                        Log.Write(Log.LogType.Debug, typeof(TIServiceFactory).FullName + "Other Addin already register this interface,please assign an identifierName");
                    }

                }
                else
                {
                    if (!ServiceTable.Contains(identifierName))
                    {
                        ServiceTable.Add(identifierName, getInstanceCallback);
                    }
                    else
                    {
                        throw new ArgumentException("Other Addin already register a same identifierName ,please assign anohter different identifierName");
                    }
                }
            }
        }

        /// <summary>
        /// Removing a key that is not present only writes a debug log; nothing throws.
        /// </summary>
        public static void UnRegister<TIServiceFactory>(string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            lock (ServiceTable.SyncRoot)
            {
                if (string.IsNullOrEmpty(identifierName))
                {
                    if (ServiceTable.Contains(typeof(TIServiceFactory).FullName))
                    {
                        ServiceTable.Remove(typeof(TIServiceFactory).FullName);
                    }
                    else
                    {
                        Log.Write(Log.LogType.Debug, typeof(TIServiceFactory).FullName + "Not Find this interface,please check it");
                    }
                }
                else
                {
                    if (ServiceTable.Contains(identifierName))
                    {
                        ServiceTable.Remove(identifierName);
                    }
                    else
                    {
                        Log.Write(Log.LogType.Debug, typeof(TIServiceFactory).FullName + "Not Find this identifierName,please check it");
                    }
                }
            }
        }

        /// <summary>
        /// The callback is invoked while ServiceTable's lock is held, and its result is returned as
        /// is. The stored delegate is cast with as, so a type mismatch yields default: after
        /// Register&lt;IA&gt;(f, "x"), GetService&lt;IB&gt;("x") returns null. Only unnamed lookups
        /// try to start an addin on a miss.
        /// </summary>
        public static TIServiceFactory GetService<TIServiceFactory>(string identifierName = null) where TIServiceFactory : IServiceFactoryBase
        {
            lock (ServiceTable.SyncRoot)
            {
                if (string.IsNullOrEmpty(identifierName))
                {
                    if (ServiceTable.Contains(typeof(TIServiceFactory).FullName))
                    {
                        var serviceFactory = ServiceTable[typeof(TIServiceFactory).FullName] as Func<TIServiceFactory>;

                        if (serviceFactory != null)
                        {
                            return serviceFactory();
                        }
                    }
                    else
                    {
                        // Runs with the service table lock let go, so the locks are taken in the
                        // startup thread's order (manifests, then service table) and not the reverse.
                        Monitor.Exit(ServiceTable.SyncRoot);
                        try
                        {
                            TryStartAddin(typeof(TIServiceFactory).FullName);
                        }
                        finally
                        {
                            Monitor.Enter(ServiceTable.SyncRoot);
                        }

                        // The table is read again after the lock is retaken, since TryStartAddin
                        // may have led to a registration; if none appeared, default is returned.
                        if (ServiceTable.Contains(typeof(TIServiceFactory).FullName))
                        {
                            var serviceFactory = ServiceTable[typeof(TIServiceFactory).FullName] as Func<TIServiceFactory>;

                            if (serviceFactory != null)
                            {
                                return serviceFactory();
                            }
                        }
                    }
                }
                else
                {
                    if (ServiceTable.Contains(identifierName))
                    {
                        var serviceFactory = ServiceTable[identifierName] as Func<TIServiceFactory>;

                        if (serviceFactory != null)
                        {
                            return serviceFactory();
                        }
                    }
                }
                return default(TIServiceFactory);
            }
        }

        /// <summary>
        /// Caches each Immediately manifest that has a loaded assembly while the manifest lock is
        /// held, then starts the background lazy pass after that lock is released.
        /// </summary>
        public static void LoadImmediatelyCache(Hashtable manifestMetaTable)
        {
            lock (manifestMetaTable.SyncRoot)
            {
                foreach (var i in manifestMetaTable.Values)
                {
                    var manifestMeta = i as IManifestMeta;
                    if (manifestMeta == null)
                        continue;

                    if (manifestMeta.LoadMode == AssemblyLoadMode.Lazy)
                        continue;
                    if (manifestMeta.AddInAssembly == null)
                        continue;

                    TryAddCache(manifestMeta.ServiceFactoryIntefaceName, manifestMeta);
                }
            }

            //后台检查缓存
            TryToCacheAllManifestMeta(manifestMetaTable);
        }

        private static void TryAddCache(string serviceFactoryFullName, IManifestMeta manifestMeta)
        {
            lock (ManifestMetaCache.SyncRoot)
            {
                if (!ManifestMetaCache.ContainsKey(serviceFactoryFullName))
                {
                    ManifestMetaCache.Add(serviceFactoryFullName, manifestMeta);
                }
            }
        }

        /// <summary>
        /// Returns at once when the name is already cached. Otherwise the manifest is found by its
        /// key in ManifestStorage, so the type's full name must equal the trimmed manifest entry,
        /// such as "Ns.IFoo". Its assembly is loaded from FullPath, and any Assembly.LoadFile
        /// exception propagates to the caller.
        /// </summary>
        private static void TryCacheManifestMeta(string serviceFactoryFullName)
        {
            lock (ManifestMetaCache.SyncRoot)
            {
                if (ManifestMetaCache.ContainsKey(serviceFactoryFullName))
                {
                    return;
                }
            }

            // The cache lock is released before this lock is taken, which keeps the
            // manifest-then-cache order used by LoadImmediatelyCache. If two threads both get
            // here, TryAddCache keeps the first entry.
            lock (ManifestStorage.GetManifestList().SyncRoot)
            {
                if (!ManifestStorage.GetManifestList().ContainsKey(serviceFactoryFullName))
                {
                    Log.Write(Log.LogType.Debug, serviceFactoryFullName + "所在的程序集不存在");
                    return;
                }

                if (
                    ManifestStorage.GetManifestList()[serviceFactoryFullName] is IManifestMeta manifestMeta)
                {
                    manifestMeta.AddInAssembly = Assembly.LoadFile(manifestMeta.FullPath);
                    TryAddCache(manifestMeta.ServiceFactoryIntefaceName, manifestMeta);
                }
            }
        }

        private static bool IsRegisterServiceFactory(string serviceFactoryFullName)
        {
            lock (ServiceTable.SyncRoot)
            {
                if (ServiceTable.Contains(serviceFactoryFullName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Holds the manifest lock for the whole pass. Lazy entries get AddInAssembly only from
        /// TryCacheManifestMeta, so this pass starts only lazy addins whose assembly an earlier
        /// lookup has already loaded. Immediately entries are left to the startup thread.
        /// </summary>
        private static void TryToCacheAllManifestMeta(Hashtable manifestMetaTable)
        {
            if (_isCacheing)
            {
                return;
            }

            _isCacheing = true;

            var thread = new Thread(() =>
            {
                lock (manifestMetaTable.SyncRoot)
                {
                    foreach (var i in manifestMetaTable.Values)
                    {
                        var manifestMeta = i as IManifestMeta;
                        if (manifestMeta == null)
                            continue;

                        if (manifestMeta.LoadMode != AssemblyLoadMode.Lazy)
                            continue;

                        if (manifestMeta.AddInAssembly == null)
                            continue;

                        TryStartAddin(manifestMeta.ServiceFactoryIntefaceName);
                    }
                }
            }) { Priority = ThreadPriority.Normal };
            thread.Start();
        }

        /// <summary>
        /// Makes sure the manifest is cached, then returns early if a factory is already registered
        /// under the name. Otherwise it creates and starts the addin under the cache lock, so
        /// concurrent starts run one at a time. Each call that finds no registration starts a fresh
        /// instance, so an addin whose Start registers nothing under this name is started again on
        /// every lookup.
        /// </summary>
        public static void TryStartAddin(string serviceFactoryFullName)
        {
            TryCacheManifestMeta(serviceFactoryFullName);

            if (IsRegisterServiceFactory(serviceFactoryFullName))
            {
                return;
            }
            lock (ManifestMetaCache.SyncRoot)
            {
                // Checked again here, as two lookups of the same service can both get this far.
                if (!IsRegisterServiceFactory(serviceFactoryFullName) &&
                    ManifestMetaCache[serviceFactoryFullName] is IManifestMeta manifestMeta)
                {
                    // Assembly.CreateInstance returns null when AddinClass names no type in the
                    // assembly; in that case, or when the class does not implement IAddIn, nothing
                    // is started and nothing is logged.
                    var addin = manifestMeta.AddInAssembly.CreateInstance(manifestMeta.AddinClass) as IAddIn;

                    if (addin != null)
                    {
                        addin.Start();
                    }
                }
            }
        }
    }
}
