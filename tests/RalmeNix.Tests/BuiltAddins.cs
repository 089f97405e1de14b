using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.Tests
{
    /// <summary>The program's built add-in folder bin/Addin, read by 009's loader as the launcher reads it.</summary>
    public static class BuiltAddins
    {
        public static string Folder
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "RalmeNix.slnx")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(dir, "bin", "Addin");
            }
        }

        /// <summary>The manifest the loader keeps for a factory interface after scanning bin/Addin.</summary>
        public static IManifestMeta Scan(Type factoryInterface)
        {
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(Folder, true);
            return CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList()[factoryInterface.FullName] as IManifestMeta;
        }

        /// <summary>The add-in's classes that implement the factory interface (its WPF views do not load under Mono).</summary>
        public static IEnumerable<Type> FactoryClasses(Assembly addin, Type factoryInterface)
        {
            IEnumerable<Type> types;
            try
            {
                types = addin.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(type => type != null);
            }
            return types.Where(type =>
            {
                try
                {
                    return type.IsClass && factoryInterface.IsAssignableFrom(type);
                }
                catch (TypeLoadException)
                {
                    return false;
                }
            }).ToList();
        }
    }
}
