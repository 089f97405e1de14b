using System;
using System.IO;
using System.Reflection;

namespace MelroRex.LaunchUtils
{
    public static class AsmReflectionUtils
    {
        /// <summary>A new instance of the named type from the named assembly (loaded from beside the program when not loaded yet).</summary>
        public static object GetObjectByReflection(string assemblyName, string typeName)
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(assemblyName);
            }
            catch (FileNotFoundException)
            {
                var file = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? assemblyName : assemblyName + ".dll";
                assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            }
            return assembly.CreateInstance(typeName, false);
        }
    }
}
