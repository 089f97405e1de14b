/*
 * Makes sure each IManifestMeta in the manifest table has its add-in assembly loaded, holding the
 * table's SyncRoot while it walks the values.
 */
using System.Collections;
using System.Reflection;
using RalmeNix.Core.Interface.Addin;

namespace ResourcePlayHelper.Competent
{
    public class AssemblyCache
    {
        /// <summary>
        /// 缓存加载的组件程序集
        /// </summary>
        /// <param name="manifestMetaList"></param>
        public static void Cache(Hashtable manifestMetaList)
        {
            lock (manifestMetaList.SyncRoot)
            {
                foreach (var obj in manifestMetaList.Values)
                {
                    var addInManifestMeta = obj as IManifestMeta;
                    if (addInManifestMeta != null && addInManifestMeta.AddInAssembly == null)
                    {
                        // Entries that already hold an assembly are left as they are; otherwise
                        // the file at FullPath is loaded, which requires an absolute path.
                        addInManifestMeta.AddInAssembly = Assembly.LoadFile(addInManifestMeta.FullPath);
                    }
                }
            }
        }
    }
}
