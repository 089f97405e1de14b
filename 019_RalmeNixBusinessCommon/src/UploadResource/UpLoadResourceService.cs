/*
 * Registers a local file as the cached copy of a platform resource, so the resource does not need
 * to be downloaded again. It asks the server for the resource's content info and picks the first
 * file of the real-file type. That file's MD5 is used to reuse an existing cache entry, or a
 * matching file already in the upload folder. Only when neither exists is the local file copied
 * into that folder and registered. Every outcome is reported through the optional callback as a
 * success flag plus a message, and the callback may be null.
 */
using System;
using System.IO;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessLaunchCommon;
using AddinService.Model;

namespace RalmeNix.BusinessCommon.UploadResource
{
    class UpLoadResourceService: IUpLoadResourceService
    {
        public void CacheLocalResource(string resourceId, string subContentType, string localPath, Action<bool, string> callBack)
        {
            // Rejects a missing resource id or path, or a file that does not exist, before any
            // server call is made.
            if (string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(localPath)
                || !File.Exists(localPath))
            {
                //缓存信息错误
                if (callBack != null)
                {
                    callBack.Invoke(false, "cache info wrong");
                }
                return;
            }
            //文件是否被占用
            if (!FileUtils.IsCanRead(localPath))
            {
                if (callBack != null)
                {
                    callBack.Invoke(false, "File is employ");
                }
                return;
            }
            //获取上传之后云平台生成的地址
            GetContentInfoReq req = new GetContentInfoReq();
            req.contentId = resourceId;
            GetContentInfoResp resp;
            string strMsg;
            // On a failed request, the message returned by the service is passed to the callback
            // in the final else branch.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(req,
                out resp, out strMsg, true))
            {
                if (resp.content == null)
                {
                    if (callBack != null)
                    {
                        callBack.Invoke(false, "Get resource failed");
                    }
                    return;
                }
                // Only the first file whose type matches the real-file type is used; null entries
                // are skipped.
                ContentFile mainFile = null;
                if (resp.content.fileList != null)
                {
                    foreach (ContentFile file in resp.content.fileList)
                    {
                        if (file != null && file.type == EnumUtils.EnumToString(FileTypeEnum.RealFile))
                        {
                            mainFile = file;
                            break;
                        }
                    }
                }
                // A resource with no real-file entry is reported as a failure with the same
                // message as the unreadable-file check.
                if (mainFile == null)
                {
                    if (callBack != null)
                    {
                        callBack.Invoke(false, "File is employ");
                    }
                    return;
                }
                // The server-side MD5 is the key for every later lookup, so the resource cannot be
                // cached without it.
                string strMd5 = mainFile.fileMd5;
                if (string.IsNullOrEmpty(strMd5))
                {
                    if (callBack != null)
                    {
                        callBack.Invoke(false, "md5Code is empty");
                    }
                    return;
                }
                //查询本地和此url的缓存数据
                CacheFileInfo md5CacheMode = BusinessFactory.GetInstance().GetCacheFileService().GetCacheFileByMd5Code(strMd5);
                // A cache entry with this MD5 is reused only if its local file still exists. Its
                // path is then registered under this resource id, and nothing is copied.
                if (md5CacheMode != null && File.Exists(md5CacheMode.LocalPath))
                {
                    //更新对应本地此url的资源
                    BusinessFactory.GetInstance().GetCacheFileService().CacheFile(resourceId, subContentType, md5CacheMode, "0");
                    if (callBack != null)
                    {
                        callBack.Invoke(true, string.Empty);
                    }
                    return;
                }
                // The remote path is taken from the content file's localPath field, and the size
                // comes from the caller's local file in KB.
                CacheFileInfo fileCacheInfo = new CacheFileInfo();
                fileCacheInfo.Md5Code = mainFile.fileMd5;
                fileCacheInfo.RemotePath = mainFile.localPath;
                fileCacheInfo.Name = mainFile.fileName;
                fileCacheInfo.Size = FileUtils.GetFileSizeByKb(localPath).ToString();
                if (!Directory.Exists(SystemConstValue.UPLOADRESOURCE_PATH))
                {
                    Directory.CreateDirectory(SystemConstValue.UPLOADRESOURCE_PATH);
                }
                // The default target name is the resource id followed by the extension from
                // FileUtils.GetFileExt.
                string strFileName = resourceId + FileUtils.GetFileExt(localPath);

                fileCacheInfo.LocalPath = SystemConstValue.UPLOADRESOURCE_PATH + strFileName;
                //查询是否已经下载过，如果已经下载过则直接使用
                bool bFind = false;
                bool bHasFile = false;
                // Hashes files in the upload folder one by one until one matches the MD5. Along
                // the way it notes whether a file already uses the default name.
                foreach (string path in Directory.GetFiles(SystemConstValue.UPLOADRESOURCE_PATH))
                {
                    if (FileUtils.GetMd5HashFromFile(path) == strMd5)
                    {
                        bFind = true;
                        fileCacheInfo.LocalPath = path;
                        break;
                    }
                    if (Path.GetFileName(path) == strFileName)
                    {
                        bHasFile = true;
                    }
                }
                // A file with the same MD5 already in the folder is registered under its own path,
                // and no copy is made.
                if (bFind)
                {
                    //更新对应的资源
                    BusinessFactory.GetInstance().GetCacheFileService().CacheFile(resourceId, subContentType, fileCacheInfo, "0");
                    if (callBack != null)
                    {
                        callBack.Invoke(true, string.Empty);
                    }
                    return;
                }
                // If the default name is taken by a file with different content, the login account
                // is put in front of the name to avoid overwriting it.
                if (bHasFile)
                {
                    strFileName = CurrentContext.Value.CurrentLoginUser.UserInfo.loginAccount
                        + resourceId + FileUtils.GetFileExt(localPath);
                    fileCacheInfo.LocalPath = SystemConstValue.UPLOADRESOURCE_PATH + strFileName;
                }
                //文件名可使用，拷贝文件到此部分文件夹中
                try
                {
                    // Errors from the copy or from registering the cache entry are caught and
                    // passed to the callback as a failure with the exception message.
                    FileUtils.Copy(localPath, fileCacheInfo.LocalPath);
                    //更新对应本地此url的资源
                    BusinessFactory.GetInstance().GetCacheFileService().CacheFile(resourceId, subContentType, fileCacheInfo, "0");
                    if (callBack != null)
                    {
                        callBack.Invoke(true, string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    if (callBack != null)
                    {
                        callBack.Invoke(false, ex.Message);
                    }
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack.Invoke(false, strMsg);
                }
            }
        }
    }
}
