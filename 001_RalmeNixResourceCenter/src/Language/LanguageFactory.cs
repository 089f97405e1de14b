/*
 * Supplies localized resource-center text from WPF resources by two routes. GetStringByKey looks
 * up any key through a throwaway element inside DispatcherUtils.Invoke, returning an empty string
 * when nothing is found. LanguageKeys exposes one lazily created StringKey whose properties look
 * up fixed keys each time they are read. Nothing is cached, so reading a property after the
 * resource dictionaries change returns the new text.
 */
using System.Windows;
using System.Windows.Automation;
using MelroRex.LaunchUtils;
using System.ComponentModel;

namespace RalmeNix.ResourceCenter.Language
{
    /// <summary>
    /// 简单工厂实现用来获取语言资源
    /// </summary>
    static class LanguageFactory
    {
        /// <summary>
        /// Backing field for LanguageKeys. It stays null until the first read.
        /// </summary>
        private static StringKey _languageKeys;

        /// <summary>
        /// 语言资源实体
        /// </summary>
        public static StringKey LanguageKeys
        {
            // Created on first read and reused afterwards, so every caller shares the same
            // StringKey instance and its PropertyChanged subscribers.
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }

        /// <summary>
        /// 根据资源ID获取相应的资源文本
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static string GetStringByKey(string keyName)
        {
            // Starts empty, so a null or empty key, or a key that resolves to nothing, yields an
            // empty string.
            string result = string.Empty;

            if (!string.IsNullOrEmpty(keyName))
            {
                // Both the element construction and the lookup happen inside the delegate. The
                // delegate overwrites result, a captured local, and that local is what the method
                // returns.
                DispatcherUtils.Invoke(() =>
                {
                    // A new detached element has no resources of its own, so the lookup reaches
                    // application and theme resources only.
                    FrameworkElement rootMaster = new FrameworkElement();
                    object resultObject = rootMaster.TryFindResource(keyName);
                    // A non-string resource that is found is returned as its ToString text.
                    result = resultObject == null ? string.Empty : resultObject.ToString();
                });
            }

            return result;
        }
    }

    /// <summary>
    /// As a FrameworkElement it can call FindResource and TryFindResource directly. While the
    /// instance sits outside any element tree, those calls resolve against application and theme
    /// resources. INotifyPropertyChanged lets bindings to these properties be refreshed, because
    /// the properties never raise changes themselves.
    /// </summary>
    class StringKey: FrameworkElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given args. Nothing in this class calls it, so a caller
        /// must raise it, for example with an empty property name, to make bound controls re-read
        /// every text.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event field is null, and this check keeps the raise from
            // throwing.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// 正在扫描
        /// </summary>
        public string ResourceCenter_FileScaning
        {
            // FindResource throws ResourceReferenceKeyNotFoundException when the key is missing,
            // so each property in this first group fails at the lookup rather than returning a
            // value.
            get { return FindResource("ResourceCenter_FileScaning").ToString(); }
        }

        /// <summary>
        /// 批量导入中
        /// </summary>
        public string ResourceCenter_InsertBatching
        {
            // Each read runs a new lookup. The instance stores no text.
            get { return FindResource("ResourceCenter_InsertBatching").ToString(); }
        }

        /// <summary>
        /// 浏览
        /// </summary>
        public string ResourceCenter_Browse
        {
            get { return FindResource("ResourceCenter_Browse").ToString(); }
        }

        /// <summary>
        /// 选择教案路径
        /// </summary>
        public string ResourceCenter_SelectDir
        {
            get { return FindResource("ResourceCenter_SelectDir").ToString(); }
        }

        /// <summary>
        /// 取消扫描
        /// </summary>
        public string ResourceCenter_CancelSacn
        {
            get { return FindResource("ResourceCenter_CancelSacn").ToString(); }
        }

        /// <summary>
        /// 文件过大，上传失败
        /// </summary>
        public string ResourceCenter_UploadErrBecauseFileBig
        {
            get { return FindResource("ResourceCenter_UploadErrBecauseFileBig").ToString(); }
        }

        /// <summary>
        /// 取消导入
        /// </summary>
        public string ResourceCenter_CancelImport
        {
            get { return FindResource("ResourceCenter_CancelImport").ToString(); }
        }

        /// <summary>
        /// 教研
        /// </summary>
        public string ResourceCenter_Education
        {
            get { return FindResource("ResourceCenter_Education").ToString(); }
        }

        /// <summary>
        /// 上传资源
        /// </summary>
        public string ResourceCenter_UploadRes
        {
            get { return FindResource("ResourceCenter_UploadRes").ToString(); }
        }

        /// <summary>
        /// 选择要导入的文件
        /// </summary>
        public string ResourceCenter_UserOpenFileDialogTitle
        {
            get { return FindResource("ResourceCenter_UserOpenFileDialogTitle").ToString(); }
        }

        /// <summary>
        /// 文件大小：未知
        /// </summary>
        public string ResourceCenter_FileSizeUnknow
        {
            get { return FindResource("ResourceCenter_FileSizeUnknow").ToString(); }
        }

        /// <summary>
        /// 全网资源搜索中...
        /// </summary>
        public string ResourceCenter_OnInternetSourceSreaching
        {
            get { return FindResource("ResourceCenter_OnInternetSourceSreaching").ToString(); }
        }

        /// <summary>
        /// 单个文件不能大于{0}KB，当前文件大小为：{1}KB，超过限制
        /// </summary>
        public string ResourceCenter_ScanFileToUpLoadIsOutOfLimit
        {
            // The text is a format string with two placeholders, the size limit and then the
            // current size, so it needs both arguments before display.
            get { return FindResource("ResourceCenter_ScanFileToUpLoadIsOutOfLimit").ToString(); }
        }

        /// <summary>
        /// 资源不存在
        /// </summary>
        public string ResourceCenter_ResourceIsNull
        {
            // From here on the properties use TryFindResource, which does not throw for a missing
            // key, unlike the FindResource group above.
            get { return TryFindResource("ResourceCenter_ResourceIsNull").ToString(); }
        }

        /// <summary>
        /// 我的云
        /// </summary>
        public string ResourceCenter_MyCloudFile
        {
            // Like every other property, this repeats the resource search on each read, so reading
            // it in a loop repeats the search each time.
            get { return TryFindResource("ResourceCenter_MyCloudFile").ToString(); }
        }


        /// <summary>
        /// 请输入查询关键字
        /// </summary>
        public string ResourceCenter_InputSearchKey
        {
            get { return TryFindResource("ResourceCenter_InputSearchKey").ToString(); }
        }

        /// <summary>
        /// 请选择查询范围
        /// </summary>
        public string ResourceCenter_SelectSearchCatalog
        {
            get { return TryFindResource("ResourceCenter_SelectSearchCatalog").ToString(); }
        }


        /// <summary>
        /// 上传到云
        /// </summary>
        public string ResourceCenter_UploadToCCE
        {
            get { return TryFindResource("ResourceCenter_UploadToCCE").ToString(); }
        }

        /// <summary>
        /// 搜索结果为空
        /// </summary>
        public string ResourceCenter_SearchResultEmpry
        {
            get { return TryFindResource("ResourceCenter_SearchResultEmpry").ToString(); }
        }

        /// <summary>
        /// 共享空间
        /// </summary>
        public string ResourceCenter_SharedSpace
        {
            get { return TryFindResource("ResourceCenter_SharedSpace").ToString(); }
        }

        /// <summary>
        /// 云资源根目录
        /// </summary>
        public string ResourceCenter_CloudRoot
        {
            get { return TryFindResource("ResourceCenter_CloudRoot").ToString(); }
        }

        /// <summary>
        /// 查询中
        /// </summary>
        public string ResourceCenter_Querying
        {
            get { return TryFindResource("ResourceCenter_Querying").ToString(); }
        }

        /// <summary>
        /// 更换云资源
        /// </summary>
        public string ResourceCenter_RunResource
        {
            get { return TryFindResource("ResourceCenter_RunResource").ToString(); }
        }

        /// <summary>
        /// 正在上传
        /// </summary>
        public string ResourceCenter_Uploading
        {
            get { return TryFindResource("ResourceCenter_Uploading").ToString(); }
        }

        /// <summary>
        /// 云资源下载中
        /// </summary>
        public string ResourceCenter_DownLoading1
        {
            // ResourceCenter_DownLoading1, ResourceCenter_DownLoading and
            // ResourceCenter_Downloading are three separate keys. They differ by suffix or letter
            // case, and resource keys are compared exactly, so each must match its own dictionary
            // entry.
            get { return TryFindResource("ResourceCenter_DownLoading1").ToString(); }
        }

        /// <summary>
        /// 资源下载中
        /// </summary>
        public string ResourceCenter_DownLoading
        {
            get { return TryFindResource("ResourceCenter_DownLoading").ToString(); }
        }

        /// <summary>
        /// 获取课件运行路径失败
        /// </summary>
        public string ResourceCenter_GetRunCatalogFaile
        {
            get { return TryFindResource("ResourceCenter_GetRunCatalogFaile").ToString(); }
        }

        /// <summary>
        /// 运行
        /// </summary>
        public string ResourceCenter_Run
        {
            get { return TryFindResource("ResourceCenter_Run").ToString(); }
        }

        /// <summary>
        /// 已下载
        /// </summary>
        public string ResourceCenter_Downloaded
        {
            // ResourceCenter_Downloaded, ResourceCenter_NoDownload and ResourceCenter_NotSync are
            // separate keys read independently, so a dictionary must define all three for every
            // status to have its text.
            get { return TryFindResource("ResourceCenter_Downloaded").ToString(); }
        }


        /// <summary>
        /// 未下载
        /// </summary>
        public string ResourceCenter_NoDownload
        {
            get { return TryFindResource("ResourceCenter_NoDownload").ToString(); }
        }

        /// <summary>
        /// 未同步
        /// </summary>
        public string ResourceCenter_NotSync
        {
            get { return TryFindResource("ResourceCenter_NotSync").ToString(); }
        }

        /// <summary>
        /// 下载中..
        /// </summary>
        public string ResourceCenter_Downloading
        {
            get { return TryFindResource("ResourceCenter_Downloading").ToString(); }
        }

        /// <summary>
        /// 播放
        /// </summary>
        public string ResourceCenter_Down
        {
            get { return TryFindResource("ResourceCenter_Down").ToString(); }
        }

        /// <summary>
        /// 下载失败
        /// </summary>
        public string ResourceCenter_DownloadFailed
        {
            get { return TryFindResource("ResourceCenter_DownloadFailed").ToString(); }
        }

        /// <summary>
        /// 资源池
        /// </summary>
        public string ResourceCenter_Resourcepool
        {
            get { return TryFindResource("ResourceCenter_Resourcepool").ToString(); }
        }

        /// <summary>
        /// 专题库
        /// </summary>
        public string ResourceCenter_SpecialLibrary
        {
            get { return TryFindResource("ResourceCenter_SpecialLibrary").ToString(); }
        }

        /// <summary>
        /// 教师推荐
        /// </summary>
        public string ResourceCenter_Favorite
        {
            get { return TryFindResource("ResourceCenter_Favorite").ToString(); }
        }

        /// <summary>
        /// 老师分享
        /// </summary>
        public string ResourceCenter_MyShare
        {
            get { return TryFindResource("ResourceCenter_MyShare").ToString(); }
        }

        /// <summary>
        /// 我的收藏
        /// </summary>
        public string ResourceCenter_MyFavorites
        {
            get { return TryFindResource("ResourceCenter_MyFavorites").ToString(); }
        }

        /// <summary>
        /// 我的资源
        /// </summary>
        public string ResourceCenter_MyResources
        {
            get { return TryFindResource("ResourceCenter_MyResources").ToString(); }
        }

        /// <summary>
        /// 同步资源
        /// </summary>
        public string ResourceCenter_SyncResources
        {
            get { return TryFindResource("ResourceCenter_SyncResources").ToString(); }
        }

        /// <summary>
        /// 同步题目
        /// </summary>
        public string ResourceCenter_SyncQuestions
        {
            get { return TryFindResource("ResourceCenter_SyncQuestions").ToString(); }
        }

        /// <summary>
        /// 最新资源
        /// </summary>
        public string ResourceCenter_TheLatestResources
        {
            // ResourceCenter_TheLatestResources and ResourceCenter_FreshResources are different
            // keys, so their texts can differ even though both carry the same description.
            get { return TryFindResource("ResourceCenter_TheLatestResources").ToString(); }
        }

        /// <summary>
        /// 最新资源
        /// </summary>
        public string ResourceCenter_FreshResources
        {
            get { return TryFindResource("ResourceCenter_FreshResources").ToString(); }
        }
        /// <summary>
        /// 暂时无法关联资源
        /// </summary>   
        public string ResourceCenter_NoRelateResource
        {
            get { return TryFindResource("ResourceCenter_NoRelateResource").ToString(); }
        }


        /// <summary>
        /// 正在同步中，已下载的资源可正常打开
        /// </summary>
        public string ResourceCenter_ResourcesIsSynchronizingTips
        {
            // This property only returns the tip text. It does not check any sync state.
            get { return TryFindResource("ResourceCenter_ResourcesIsSynchronizingTips").ToString(); }
        }
        /// <summary>
        /// 智能整理
        /// </summary>
        public string ResourceCenter_SmartOrganizePapers
        {
            // The smart and manual organise modes use two separate keys, each looked up on its
            // own.
            get { return TryFindResource("ResourceCenter_SmartOrganizePapers").ToString(); }
        }

        /// <summary>
        /// 手工整理
        /// </summary>
        public string ResourceCenter_ManualOrganizePapers
        {
            get { return TryFindResource("ResourceCenter_ManualOrganizePapers").ToString(); }
        }

        /// <summary>
        /// 文件大于5G，无法推送
        /// </summary>
        public string ResourceCenter_ToBigCantPush
        {
            get { return TryFindResource("ResourceCenter_ToBigCantPush").ToString(); }
        }
    }
}
