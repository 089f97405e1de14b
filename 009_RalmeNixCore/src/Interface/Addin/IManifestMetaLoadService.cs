/*
 * Internal contract for reading every addin manifest under a directory, either synchronously or in
 * the background.
 */
namespace RalmeNix.Core.Interface.Addin
{
    internal interface IManifestMetaLoadService
    {
        void LoadManifestMetaList(string addinDirectory, bool isSync = false);
    }
}
