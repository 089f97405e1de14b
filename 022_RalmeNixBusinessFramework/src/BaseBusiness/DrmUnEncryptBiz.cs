/*
 * Unpacks DRM-protected book files into plain files through a native unpack library, after getting
 * the content key from the business service. GetKeyValue first requests a registration code, using
 * a digest built from the client agent, this machine's first network card MAC and the client key.
 * It then requests a content ticket with a fresh nonce, decrypts the ticket with AES and reads the
 * key from its XML. The key lands in _strKeyValue, which DrmBook and DrmUnpackaged pass to the
 * native call, so GetKeyValue must succeed before unpacking. DrmBook caches keys per book id,
 * while DrmUnpackaged asks for a key on every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.BusinessFramework.Tools;
using RalmeNix.JsonModel.Drm.GetDrmRegCode;
using RalmeNix.JsonModel.Drm.GetDrmContentTicket;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    class DrmUnEncryptBiz
   { 
        #region 私有变量

        private const string StrClientAgent = "Valvira_PC/1.0";
        private const string StrClientKey = "CLIENT_KEY_PLACEHOLDER";
        /// <summary>
        /// These fields carry state between the steps of GetKeyValue and on to the unpack call.
        /// They are instance fields, so each DrmUnEncryptBiz keeps its own last code, ticket and
        /// key.
        /// </summary>
        private string _strRegCode = "";
        private string _strContentTicketResp = "";
        private string _strContentId = "";
        private string _strKeyValue = "";
        /// <summary>
        /// Read once per instance and mixed into both request digests. The AES key at decryption
        /// reads the MAC again instead of using this field.
        /// </summary>
        private readonly string _deviceId = NetWorkUtils.GetFirstNetWorkCardMac();
        #endregion

        #region 对外接口

        /// <summary>
        /// 解包一本tdrm教材
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="drmFilePath">教材存储位置</param>
        /// <param name="saveFilePath">内容解包后的存储位置</param>
        /// <param name="contentKey">内容解密KEY</param>
        public void DrmBook(string bookId, string drmFilePath, string saveFilePath, string contentKey, string defaultUnEnryptPath)
        {
            // Returns without unpacking when FileUtils.IsEmploy reports true for saveFilePath.
            if (FileUtils.IsEmploy(saveFilePath))
            {
                return;
            }
            var dcfFile = new FileInfo(drmFilePath);
            if (string.IsNullOrEmpty(saveFilePath))
            {
                saveFilePath = defaultUnEnryptPath + "\\" + FileUtils.GetFileNameNoneExt(drmFilePath);
            }
            // A cached key skips both service requests. A key is cached only after GetKeyValue
            // returns true; exceptions from GetKeyValue are logged and end the call.
            if (BookDecryptKey.ContainsKey(bookId))
            {
                _strKeyValue = BookDecryptKey[bookId];
            }
            else
            {
                try
                {
                    if (!GetKeyValue(contentKey))
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex);
                    return;
                }
                BookDecryptKey.Add(bookId, _strKeyValue);
            }
            // A native unpacker handle is obtained for each call and released after UnpackageDcf.
            // Failures are logged with the stack trace and are not reported to the caller.
            IntPtr pUnpackage = DrmDllImportUtils.GetIDcfUnpackage();
            //解包
            try
            {
                DrmDllImportUtils.UnpackageDcf(pUnpackage, dcfFile.FullName, _strKeyValue, saveFilePath);
                DrmDllImportUtils.ReleaseIDcfUnpackage(pUnpackage);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace);
            }
        }

        /// <summary>
        /// Shared by all instances and keyed by book id. Entries are never removed, so a key stays
        /// cached for the life of the process.
        /// </summary>
        private static readonly Dictionary<string, string> BookDecryptKey =new Dictionary<string, string>();
        /// <summary>
        /// 解包一本教材
        /// </summary>
        /// <param name="drmFilePath">教材存储位置</param>
        /// <param name="saveFilePath">内容解包后的存储位置</param>
        /// <param name="contentKey">内容解密KEY</param>
        public bool DrmUnpackaged(string drmFilePath, string saveFilePath, string contentKey,string defaultUnEnryptPath)
        {
            // An existing target counts as already unpacked, so the method returns true without
            // contacting the service.
            if (FileUtils.Exists(saveFilePath))
            {
                return true;
            }
            var dcfFile = new FileInfo(drmFilePath);
            if (string.IsNullOrEmpty(saveFilePath))
            {
                saveFilePath = defaultUnEnryptPath + "\\" + FileUtils.GetFileNameNoneExt(drmFilePath);
            }
            // The native call writes to saveFilePath plus .tdrm first. The result is moved to
            // saveFilePath only when unpacking reports success, so partial output never sits at
            // the final path.
            var unzipSaveFilePath = saveFilePath+".tdrm";
            try
            {
                if(!GetKeyValue(contentKey))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex);
                return false;
            }
            IntPtr pUnpackage = DrmDllImportUtils.GetIDcfUnpackage();
            // Stays false if unpacking throws; a false result from the native call skips the move
            // and the temporary file is deleted.
            var result = false;
            //解包
            try
            {
                 result=DrmDllImportUtils.UnpackageDcf(pUnpackage, dcfFile.FullName, _strKeyValue, unzipSaveFilePath);
                DrmDllImportUtils.ReleaseIDcfUnpackage(pUnpackage);
                if (result)
                {
                    File.Move(unzipSaveFilePath,saveFilePath);
                }
                // Runs on both outcomes. After a successful move, the temporary file no longer
                // exists.
                FileUtils.DeleteFile(unzipSaveFilePath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "DrmUnEncrypt.DrmUnpackaged", ex.StackTrace);
            }
            return result;
        }

        #endregion 对外接口
        #region 函数（方法）
        /// <summary>
        /// Returns false when either request fails or no registration code is known. Exceptions
        /// from ticket parsing or decryption propagate to the callers, which catch and log them.
        /// </summary>
        private bool GetKeyValue(string contentKey)
        {
            _strContentId = contentKey;
            //获取拓展DRM激活码
            var regCodeReqContext = new GetDrmRegCodeReq()
            {
                reqDigest = DrmMD5Utils.GetBase64MD5(StrClientAgent + _deviceId + StrClientKey),
            };
            var service = new BusinessService<GetDrmRegCodeReq, GetDrmRegCodeResp>();
            GetDrmRegCodeResp codeResp;
            if (service.GetJsonData(regCodeReqContext, out codeResp, true))
            {
                if (codeResp != null)
                {
                    _strRegCode = codeResp.RegCode;
                }
                else
                {
                    Log.Write(Log.LogType.Error, "激活码获取失败", "", "DrmService.GetKeyValue");
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, "激活码获取失败", "", "DrmService.GetKeyValue");
                return false;
            }

            

            //如果没获取到激活码
            if (_strRegCode == "")
            {
                Log.Write(Log.LogType.Error, "激活码获取失败！", "", "DrmService.GetKeyValue");
                return false;
            }
            var randomNum = NextNonce();
            // The digest covers the request type, the nonce, the agent, the device, the content
            // key and the client key, in that order. These match the fields sent in the request
            // below.
            var reqDigest = DrmMD5Utils.GetBase64MD5("2" + randomNum.ToString(CultureInfo.InvariantCulture)
            + StrClientAgent + _deviceId + _strContentId + StrClientKey);
            //管理拓展DRM授权
            var ticketReqContext = new GetDrmContentTicketReq
            {
                requesttype = "2",
                nonce = randomNum.ToString(CultureInfo.InvariantCulture),
                contentKey = _strContentId,
                reqDigest = reqDigest
            };

            var ticketService=new BusinessService<GetDrmContentTicketReq, GetDrmContentTicketResp>();
            GetDrmContentTicketResp ticketResp;
            if (ticketService.GetJsonData(ticketReqContext, out ticketResp, true))
            {
                if (ticketResp != null)
                {
                    _strContentTicketResp = ticketResp.ContentTicket;
                }
                else
                {
                    Log.Write(Log.LogType.Error, "内容许可证获取失败");
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, "内容许可证获取失败", "", "DrmService.GetKeyValue");
                return false;
            }
            if (_strContentTicketResp != null)
            {
                // The ticket arrives as comma-separated signed byte values. Negative values are
                // masked to their unsigned byte, so -1 becomes 255 and -128 becomes 128, while
                // non-negative values must already fit in 0 to 255.
                string[] ticketBytes = _strContentTicketResp.Split(',');
                var ticketContextBytes = new byte[ticketBytes.Length];
                for (int i = 0; i < ticketContextBytes.Length; i++)
                {
                    if (int.Parse(ticketBytes[i]) < 0)
                    {
                        ticketContextBytes[i] = (byte)(0xFF & int.Parse(ticketBytes[i]));
                    }
                    else
                    {
                        ticketContextBytes[i] = byte.Parse(ticketBytes[i]);
                    }
                }

                // The AES key is the MD5 of the registration code, the client key and the MAC.
                // Decryption therefore needs the code from the first request.
                var keyBytes = DrmMD5Utils.GetMD5Byte(_strRegCode + StrClientKey + NetWorkUtils.GetFirstNetWorkCardMac());

                var strDealedObj = DrmAesUtils.DecryptAes(ticketContextBytes, keyBytes);
                // Anything before the XML declaration in the decrypted text is dropped. If no
                // declaration is found, IndexOf returns -1 and Substring throws.
                strDealedObj = strDealedObj.Substring(strDealedObj.IndexOf("<?xml", StringComparison.Ordinal),
                        strDealedObj.Length - strDealedObj.IndexOf("<?xml", StringComparison.Ordinal));
                var xmlTemp = new XmlDocument();
                // A null XmlResolver stops the loader from resolving external resources referenced
                // by the ticket XML.
                xmlTemp.XmlResolver = null;
                xmlTemp.LoadXml(strDealedObj);
                var xmlNodeList = xmlTemp.SelectNodes("ContentTicket/KeyValue");
                if (xmlNodeList != null)
                {
                    // If there are several KeyValue nodes, the text of the last one becomes the
                    // key.
                    foreach (XmlNode xmlNode in xmlNodeList)
                    {
                        _strKeyValue = xmlNode.InnerText;
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        private static int NextNonce()
        {
            var bytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // The random unsigned value modulo 899999 lies in 0 to 899998, so the nonce is a
            // six-digit number from 100000 to 999998. For example, 900000 gives 1 and thus 100001.
            return 100000 + (int)(BitConverter.ToUInt32(bytes, 0) % 899999);
        }

        #endregion

    }

}
