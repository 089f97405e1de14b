/*
 * Supplies the user-facing error and status messages for the HTTP layer in English or Chinese,
 * picking the text on each read from the shared LanguageTypeStorage.LanguageType setting. There is
 * no cache or lookup table. Each property is a separate getter with the same two-way branch, so
 * callers just read a property when they build a message. The text a caller gets depends on the
 * setting stored at the moment of the read, not on when the StringKey was created. Adding a
 * message means copying that getter pattern with both strings.
 */
using AddinService.Enum;


namespace RalmeNix.HttpCommom.Language
{
    /// <summary>
    /// Each property reads LanguageTypeStorage.LanguageType on every get, so a language switch
    /// shows in the next message read without rebuilding this object. Only LanguageType.Eng gives
    /// English; every other value falls through to the Chinese text.
    /// </summary>
    class StringKey
    {
        /// <summary>
        /// Returned when the machine has no usable local network; both texts tell the user to check
        /// the connection.
        /// </summary>
        public string msg_LocalNetworkUnavailable
        {
            get
            {
                // The setting is read inside the getter, so two reads of the same property can
                // give different languages if the stored value changes between them.
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                // Only an exact match with en_US selects English; any other enum value, including
                // values added later, gets the Chinese string.
                if (languagetype == LanguageType.en_US)
                    return "Local network is unavailable, please check the network";
                else
                    return "本地网络不可用，请检查网络连接";
            }
        }
        /// <summary>
        /// Returned when the server address for a request is empty, so nothing is sent.
        /// </summary>
        public string msg_ServerAddressEmpty
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The server address is empty";
                else
                    return "服务器地址为空";
            }
        }
        /// <summary>
        /// Returned when the local target path for saving is empty.
        /// </summary>
        public string msg_SaveAddressEmpty
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The save address is empty";
                else
                    return "保存地址为空";
            }
        }
        /// <summary>
        /// Returned when the local file cannot be used because it is held open.
        /// </summary>
        public string msg_FileOccupied
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The file is occupied";
                else
                    return "文件被占用";
            }
        }
        /// <summary>
        /// Returned when the target file is already present on disk.
        /// </summary>
        public string msg_FileAlreadyExist
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "File already exists";
                else
                    return "文件已存在";
            }
        }
        /// <summary>
        /// Status text reported when an HTTP connection is stopped.
        /// </summary>
        public string msg_StopHttpConnect
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "Stop Http interlinking";
                else
                    return "停止http链接";
            }
        }
        /// <summary>
        /// General failure text for an error during a file download.
        /// </summary>
        public string msg_DownloadFileException
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "Anomalies in downloading the file";
                else
                    return "文件下载出现异常";
            }
        }
        /// <summary>
        /// Callers of this property get different wording depending on the language, so match on
        /// the property rather than on its text.
        /// </summary>
        public string msg_RequestException
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "Anomalies in requesting the file";
                else
                    return "无法连接网络，请检查网络和防火墙是否正确配置";
            }
        }
        /// <summary>
        /// Upload failures are split into the response side here and the request side in the next
        /// property.
        /// </summary>
        public string msg_FileUploadResponseException
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The response of file uploading appears abnormal";
                else
                    return "文件上传响应出现异常";
            }
        }
        public string msg_FileUploadRequestException
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The request of file uploading appears abnormal";
                else
                    return "文件上传请求出现异常";
            }
        }
        public string msg_LocalDirFileNotExist
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The request of file uploading appears abnormal";
                else
                    return "文件上传请求出现异常";
            }
        }
        /// <summary>
        /// Returned when the local file path given for an operation is empty.
        /// </summary>
        public string msg_LocalFileDirEmpty
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "The local file path is empty";
                else
                    return "本地文件路径为空";
            }
        }
        /// <summary>
        /// Returned when the server cannot be reached; both texts ask the user to check the
        /// network.
        /// </summary>
        public string msg_ConnectingToServerFailed
        {
            get
            {
                LanguageType languagetype = LanguageTypeStorage.LanguageType;
                if (languagetype == LanguageType.en_US)
                    return "Failed to connect to server. Please check the network";
                else
                    return "服务器连接失败，请检查网络是否正常！";
            }
        }
    }
}
