/*
 * Turns a downloaded .dcf file back into its plain file through the DRM service, using the content
 * key taken from the resource's encryption info. SetResourceInfo must run before DecryptionDoWork,
 * which gets the output path from GetLocalPath and, on success, points the resource's Uri at that
 * path. Cancellation is not supported.
 */
using System;
using AddinService.Interface.ResourceFlow.Base;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceFlow.Component
{
    public class DefaultResourceDecryption:ISyncResourceDecryption, ICancelable
    {
        private readonly string _drmFilePath;
        private string _key;
        private ResourceInfo _resourceInfo;
        public bool DecryptionDoWork()
        {
            if (string.IsNullOrEmpty(_drmFilePath) || string.IsNullOrEmpty(_key))
            {
                Log.Write(Log.LogType.Error, "DefaultResourceDecryption.DecryptionDoWork 未设置解密文件信息", "", "");
                return false;
            }
            string localPath = GetLocalPath();
            if (string.IsNullOrEmpty(localPath))
            {
                Log.Write(Log.LogType.Error, "DefaultResourceDecryption.DecryptionDoWork 获取解密后文件路径失败", "", "");
                return false;
            }
            // Example: a drmFilePath of C:\res\a.pdf.dcf gives the output C:\res\a.pdf; the result
            // of DrmUnpackaged decides both the return value and whether the Uri is changed.
            bool ret = BusinessFactory.GetInstance().GetDrmService().DrmUnpackaged(_drmFilePath, localPath, _key);
            if (ret)
                _resourceInfo.UriInfo.Uri = localPath;
            return ret;
        }

        public bool IsCanCancel()
        {
            return false;
        }

        public void DoCancel()
        {
            
        }

        public string GetLocalPath()
        {
            if (string.IsNullOrEmpty(_drmFilePath) || string.IsNullOrEmpty(_key))
                return "";

            //解密后路径为fileName,去dcf后缀得到解密后文件路径
            if (_drmFilePath.EndsWith(DefaultResourceDownload.ResourceDcfsuffix))
            {
                // Cuts the suffix's length off the end, so x.mp4.dcf becomes x.mp4; a path without
                // the suffix yields an empty string, which DecryptionDoWork treats as failure.
                return _drmFilePath.Substring(0,_drmFilePath.Length- DefaultResourceDownload.ResourceDcfsuffix.Length);
            }
            Log.Write(Log.LogType.Error, "DefaultResourceDecryption.GetLocalPath:待解密文件不是dcf后缀", "", "");
            return "";
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            // Without EncryptInfo the key keeps its earlier value, which is null on a fresh
            // instance, so DecryptionDoWork then refuses to run.
            if (resourceInfo.EncryptInfo != null)
                _key = resourceInfo.EncryptInfo.ContentKey;
        }

        public DefaultResourceDecryption(string drmFilePath)
        {
            _drmFilePath = drmFilePath;
        }
    }
}
