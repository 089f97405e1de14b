/*
 * Exposes LocalFileUtils.IsLocalFtp through ILocalFile; the one-argument overload discards the MD5
 * code that the check also produces.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Public.Enum;

namespace RalmeNix.BusinessFramework.Services
{
    internal class LocalFileService : ILocalFile
    {
        public bool IsLocalFtp(string path)
        {
            string md5;
            return LocalFileUtils.IsLocalFtp(path, out md5);
        }

        public bool IsLocalFtp(string path, out string md5)
        {
            return LocalFileUtils.IsLocalFtp(path, out md5);
        }
    }
}
