/*
 * Passes each call straight to a fresh DrmUnEncryptBiz with the same arguments plus
 * SystemConstValue.PREPAREHOTLIST_PATH, returning its result where it has one.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessFramework.BaseBusiness;

namespace RalmeNix.BusinessCommon.DrmService
{
    class DrmUnEncryptService : IDrmUnEncryptService
    {
        public void DrmBook(string bookId, string drmFilePath, string saveFilePath, string contentKey)
        {
            new DrmUnEncryptBiz().DrmBook(bookId, drmFilePath, saveFilePath, contentKey,SystemConstValue.PREPAREHOTLIST_PATH);
        }

        public bool DrmUnpackaged(string drmFilePath, string saveFilePath, string contentKey)
        {
            // The bool result comes straight from DrmUnEncryptBiz.DrmUnpackaged.
            return new DrmUnEncryptBiz().DrmUnpackaged(drmFilePath, saveFilePath, contentKey,SystemConstValue.PREPAREHOTLIST_PATH);
        }
    }
}
