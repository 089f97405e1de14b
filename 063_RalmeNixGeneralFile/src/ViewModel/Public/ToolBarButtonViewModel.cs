/*
 * Window view model for the toolbar configuration resource. SetResourceInfo replaces the resource
 * title with the localized config text and keeps the resource. Close closes the window through
 * that resource, so SetResourceInfo has to run before Close.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.GlobalLanguage;
using AddinService.Interface.Resource.Other;


namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// 工具条配置viewmodel
    /// </summary>
    [ResourceContract(TypeHot = HotType.ToolBarButton, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Window)]
    public class ToolBarButtonViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 关闭事件
        /// </summary>
#pragma warning disable CS0067
        public event CloseEventHandler CloseEvent;
#pragma warning restore CS0067

        /// <summary>
        /// 资源信息
        /// </summary>
        public ResourceInfo ResourceInfo { get; set; }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Any incoming title is overwritten with the localized config text.
            resourceInfo.Title =LanguageFactory.GetStringByKey("GlobalLanguage_Config");
            ResourceInfo = resourceInfo;
        }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Nothing is downloaded before this window opens.
            return false;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // No null check, so this depends on SetResourceInfo having run.
            ResourceInfo.Close();
        }
    }
}
