/*
 * Loads the converter registry and the resource-details registry from the core's manifest meta
 * list, skipping any registry whose IsRegister flag is already set, with one static lock around
 * both checks so concurrent callers do not read either registry twice.
 */
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;

namespace RalmeNix.ResourceFlow.Component
{
    public class ComponentRegister
    {
        private static object _lockObject = new object();

        public static void Register()
        {
            lock (_lockObject)
            {
                if (!ResourceInfoConverterStorage.IsRegister)
                {
                    ResourceInfoConverterStorage.Read(CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
                }

                if (!ResourceDetailsStorage.IsRegister)
                {
                    ResourceDetailsStorage.Read(CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList());
                }
            }
        }
    }
}
