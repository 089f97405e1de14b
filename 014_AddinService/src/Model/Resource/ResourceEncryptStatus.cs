/*
 * Wraps one of five fixed decryption-state codes, the strings "1" through "5", in an object whose
 * only outward form is ToString. The constructor is private, so instances come only from the
 * static factories. GetANewStatus turns a stored string back into a status and falls back to the
 * not-decrypted code for anything it does not recognise. Each call returns a new instance and
 * Equals is not overridden, so two statuses must be compared through ToString, not by reference.
 */
using System;

namespace AddinService.Model.Resource
{
    /*
     *  * 资源加密状态
     */
    public class ResourceEncryptStatus
    {
        /// <summary>
        /// 资源初始化，未解密
        /// </summary>
        private const string NotDecryption = "1";

        /// <summary>
        /// 资源下载完成，准备解密
        /// </summary>
        private const string ReadyDecryption = "2";
        /// <summary>
        /// 资源解密中
        /// </summary>
        private const string IsDecrypting = "3";

        /// <summary>
        /// 解密成功
        /// </summary>
        private const string SuccessDecryption = "4";

        /// <summary>
        /// 解密失败
        /// </summary>
        private const string FailDecryption = "5";

        /// <summary>
        /// Never changes after construction, and it always holds one of the five codes.
        /// </summary>
        private readonly string _encryptState;

        private ResourceEncryptStatus(String encryptState)
        {
            _encryptState = encryptState;
        }

        #region

        public static ResourceEncryptStatus GetNotDecryption()
        {
            return new ResourceEncryptStatus(NotDecryption);
        }
        public static ResourceEncryptStatus GetReadyDecryption()
        {
            return new ResourceEncryptStatus(ReadyDecryption);
        }
        public static ResourceEncryptStatus GetIsDecrypting()
        {
            return new ResourceEncryptStatus(IsDecrypting);
        }
        public static ResourceEncryptStatus GetSuccessDecryption()
        {
            return new ResourceEncryptStatus(SuccessDecryption);
        }
        public static ResourceEncryptStatus GetFailDecryption()
        {
            return new ResourceEncryptStatus(FailDecryption);
        }

        /// <summary>
        /// Examples: null or "" gives "1", and "4" gives "4". Both "9" and " 2" give "1", because
        /// each code must match exactly and ordinally.
        /// </summary>
        public static ResourceEncryptStatus GetANewStatus(string encryptStatus)
        {
            if (string.IsNullOrEmpty(encryptStatus))
            {
                encryptStatus = NotDecryption;
            }

            if (!encryptStatus.Equals(NotDecryption)
                && !encryptStatus.Equals(ReadyDecryption)
                && !encryptStatus.Equals(IsDecrypting)
                && !encryptStatus.Equals(SuccessDecryption)
                && !encryptStatus.Equals(FailDecryption))
            {
                return GetNotDecryption();
            }

            return new ResourceEncryptStatus(encryptStatus);
        }

        #endregion

        public override String ToString()
        {
            return _encryptState;
        }
    }
}
