/*
 * Returns the live shared manifest table, not a copy, so iterate it under its SyncRoot.
 */
using RalmeNix.Core.Interface.Addin;
using System.Collections;

namespace RalmeNix.Core.Services.Addin
{
    internal class ManifestMetaProvideService:IManifestMetaProvideService
    {
        public Hashtable GetManifestMetaList()
        {
            return ManifestStorage.GetManifestList();
        }
    }
}
