using System.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.FileUpload;
using MelroRex.LaunchUtils;

namespace RalmeNix.Formula
{
    /// <summary>
    /// Uploads a formula's image or source file to the file server, giving back the server path
    /// the drawing-board requests carry.
    /// </summary>
    public class FormulaUploadFile
    {
        /// <summary>
        /// Uploads localPath to serverUrl (the configured upload address when null) and waits for
        /// it; serverPath is the path the server gave the file, empty on failure.
        /// </summary>
        public bool UploadFile(string serverUrl, string localPath, out string serverPath)
        {
            serverPath = string.Empty;
            if (string.IsNullOrEmpty(localPath) || !System.IO.File.Exists(localPath))
            {
                Log.Write(Log.LogType.Error, "公式文件不存在：" + localPath);
                return false;
            }
            FileUpRsp resp;
            var upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
            if (!upLoadService.UpFileSync(serverUrl ?? ServerUriService.HttpUploadPath, localPath, out resp)
                || resp == null || resp.succFiles == null || resp.succFiles.Count == 0)
            {
                Log.Write(Log.LogType.Error, "公式文件上传失败：" + localPath,
                    resp != null && resp.serverResult != null ? resp.serverResult.resultMessage : string.Empty);
                return false;
            }
            serverPath = resp.succFiles.Values.First();
            return true;
        }
    }
}
