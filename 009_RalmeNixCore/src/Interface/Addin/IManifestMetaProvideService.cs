/*
 * Exposes the shared table of parsed manifests, keyed by service factory interface name.
 */
using System.Collections;

namespace RalmeNix.Core.Interface.Addin
{
    public interface IManifestMetaProvideService
    {
        Hashtable GetManifestMetaList();
    }
}
