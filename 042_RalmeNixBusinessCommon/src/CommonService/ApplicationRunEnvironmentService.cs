/*
 * Prepares the local files the application needs before it runs. CheckUser makes sure the user
 * data XML file exists and can be parsed, and writes an empty Users root when the file is missing
 * or unreadable. CheckDirectory creates a fixed set of data folders. Both methods report failure
 * the same way: they return false, set ErrorMessage to a language key and log the exception,
 * rather than throwing. Neither method holds state, so they can be called in any order and run
 * again without harm.
 */
using System;
using System.IO;
using System.Xml.Linq;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.Language;
using MelroRex.LaunchUtils;
using static RalmeNix.BusinessCommon.Language.LanguageFactory;

namespace RalmeNix.BusinessCommon.CommonService
{
    class ApplicationRunEnvironmentService
    {
        /// <summary>
        ///  检查用户数据文件(若不存在或无法读取，则重新创建)
        /// </summary>
        /// <returns></returns>
        internal static bool CheckUser(out string ErrorMessage)
        {
            // Cleared up front so callers see an empty message on every successful path.
            ErrorMessage = string.Empty;
            if (!File.Exists(SystemConstValue.USERINFO_FILE))
            {
                //创建用户文件
                XElement xele = new XElement("Users");
                try
                {
                    // The folder is created before Save writes the file, and CreateDirectory does
                    // nothing when the folder already exists.
                    Directory.CreateDirectory(SystemConstValue.USER_PATH);
                    xele.Save(SystemConstValue.USERINFO_FILE);
                }
                catch (Exception ex)
                {
                    ErrorMessage = LanguageKeys.BusinessLaunchCommon_CheckUserFailed;
                    Log.Write(Log.LogType.Error, "用户数据文件夹创建错误!请确定您是否有文件夹权限!    " + ex, "", "ApplicationHelper.CheckUser");
                    return false;
                }
            }
            else
            {
                try
                {
                    // Loaded only to test that the file parses; the parsed result is discarded.
                    var xele = XElement.Load(SystemConstValue.USERINFO_FILE);
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.Message, "CheckUser", "");
                    XElement xele = new XElement("Users");
                    try
                    {
                        // The unreadable file is deleted and an empty root is saved in its place;
                        // if either step throws, the method reports failure.
                        FileInfo fileInfo = new FileInfo(SystemConstValue.USERINFO_FILE);
                        fileInfo.Delete();
                        xele.Save(SystemConstValue.USERINFO_FILE);
                    }
                    catch (Exception ex2)
                    {
                        ErrorMessage = LanguageKeys.BusinessLaunchCommon_CheckUserFailed;
                        Log.Write(Log.LogType.Error, "用户数据文件夹创建错误!请确定您是否有文件夹权限!    " + ex2, "", "ApplicationHelper.CheckUser");
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        ///  检查必要的数据文件夹(若不存在，则进行创建)
        /// </summary>
        /// <returns></returns>
        internal static bool CheckDirectory(out string ErrorMessage)
        {
            ErrorMessage = string.Empty;
            try
            {
                //缓冲数据文件夹
                string tempDataPath = SystemConstValue.TEMP_DATA_PATH;
                if (!Directory.Exists(tempDataPath))
                {
                    Directory.CreateDirectory(tempDataPath);
                }
                //数据文件夹
                string dataPath = SystemConstValue.DATA_PATH;
                if (!Directory.Exists(dataPath))
                {
                    Directory.CreateDirectory(dataPath);
                }
                //数据库文件夹
                string DataBasePath = SystemConstValue.DATABASE_PATH;
                if (!Directory.Exists(DataBasePath))
                {
                    Directory.CreateDirectory(DataBasePath);
                }
                //Ebook文件夹
                string epubBookPath = BookConstValue.EPUBBOOK_PATH;
                if (!Directory.Exists(epubBookPath))
                {
                    Directory.CreateDirectory(epubBookPath);
                }
                //备课文件夹
                string prepareHotListPath = SystemConstValue.PREPAREHOTLIST_PATH;
                if (!Directory.Exists(prepareHotListPath))
                {
                    Directory.CreateDirectory(prepareHotListPath);
                }
                //绘本文件夹
                string bookLogoPath = SystemConstValue.BookLogoPath;
                if (!Directory.Exists(bookLogoPath))
                {
                    Directory.CreateDirectory(bookLogoPath);
                }
                //题库文件夹
                string QuestionKnowledgePath = SystemConstValue.QuestionKnowledgePath;
                if (!Directory.Exists(QuestionKnowledgePath))
                {
                    Directory.CreateDirectory(QuestionKnowledgePath);
                }
                //资源文件夹
                string resourcePath = SystemConstValue.ResourcePath;
                if (!Directory.Exists(resourcePath))
                {
                    Directory.CreateDirectory(resourcePath);
                }
                //json缓存文件夹
                string JsonCachePath = SystemConstValue.JSONCACHE_PATH;
                if (!Directory.Exists(JsonCachePath))
                {
                    Directory.CreateDirectory(JsonCachePath);
                }
                //上传资源文件夹
                string UploadResourcePath = SystemConstValue.UPLOADRESOURCE_PATH;
                if (!Directory.Exists(UploadResourcePath))
                {
                    Directory.CreateDirectory(UploadResourcePath);
                }
                //用户选择的游戏打开入口模型
                string userSelectGameTemplatePath = SystemConstValue.USERSELECTGAMETEMPLATE_PATH;
                if (!Directory.Exists(userSelectGameTemplatePath))
                {
                    Directory.CreateDirectory(userSelectGameTemplatePath);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = LanguageKeys.BusinessLaunchCommon_CheckDirectoryFailed;
                Log.Write(Log.LogType.Error, "缓冲数据文件夹创建错误!请确定您是否有文件夹权限!    " + ex, "", "ApplicationHelper.CheckDirectory");
                return false;
            }
            return true;
        }
    }
}
