using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourceCenter;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using AddinService.Message;
using AddinService.Model.ResourceCenter;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using static AddinService.Interface.CoreService;

namespace RalmeNix.LearnToPractice.Main
{
    /// <summary>
    /// Picks the resources of a knowledge point: the resource center's search view for the chapter
    /// on the left, the chosen resources on the right. A resource dragged out of the search view is
    /// added (MSG_RESOURCEREF, then the mouse-up); OK sends the list on
    /// IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTED_RESOURCES and closes.
    /// </summary>
    public partial class AddAttachControl : UserControl, IResourceClose
    {
        private readonly ChapterInfo _chapterInfo;

        private object _objRef;

        public AddAttachControl(ChapterInfo chapterInfo)
        {
            InitializeComponent();
            _chapterInfo = chapterInfo;
            BtnSure.Content = LanguageFactory.GetStringByKey("GlobalLanguage_OK");
            BtnCancel.Content = LanguageFactory.GetStringByKey("GlobalLanguage_Cancel");
        }

        /// <summary>
        /// 已选资源
        /// </summary>
        public ObservableCollection<LearnTestResource> SelectedResources { get; set; }

        private void AddAttachControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (SelectedResources == null)
            {
                SelectedResources = new ObservableCollection<LearnTestResource>();
            }
            SelectedList.ItemsSource = SelectedResources;
            ResourceSearchPanel.Content = ResourceCenterFactory.ResourceCenterService.GetResourceSearchView(ResourceCenterJoint.Resource, _chapterInfo);

            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.Register<object>(SystemMsg.MSG_RESOURCEREF, obj => _objRef = obj, this);
            messanger.Register(SystemMsg.MSG_APPMOUSEUP, () => DispatcherUtils.BeginInvoke(QuoteResource), this);
        }

        private void AddAttachControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            messanger.UnRegister(SystemMsg.MSG_APPMOUSEUP, this);
            // The search view is shared by the resource center: let it go for its next host.
            ResourceSearchPanel.Content = null;
        }

        /// <summary>
        /// Adds the resource last dragged out of the search view, once.
        /// </summary>
        private void QuoteResource()
        {
            var res = _objRef as resource;
            _objRef = null;
            if (res == null || SelectedResources.Any(r => r.resourceId == res.resourcesId))
            {
                return;
            }
            SelectedResources.Add(new LearnTestResource
            {
                resourceId = res.resourcesId,
                resourceName = res.resourcesName,
                resourceType = res.resourcesType,
                resourceVersion = res.resourceVersion,
                contentKey = res.contentKey,
                contentNo = res.contentNo,
                fileId = res.fileId,
                fileSize = res.fileSize,
                fileUrl = res.fileUrl,
                format = res.format,
                isEncrypt = res.isEncrypt,
                isStreamFile = res.isStreamFile,
                streamUrl = res.streamUrl,
                subContentType = res.subContentType,
                subMediaFormat = res.subMediaFormat
            });
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var res = (sender as FrameworkElement)?.DataContext as LearnTestResource;
            if (res != null)
            {
                SelectedResources.Remove(res);
            }
        }

        private void BtnSure_OnClick(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTED_RESOURCES, SelectedResources);
            OnCloseEvent();
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            OnCloseEvent();
        }

        #region IResourceClose

        public event CloseEventHandler CloseEvent;

        public void Closing(object sender, CancelEventArgs e)
        {
        }

        private void OnCloseEvent()
        {
            CloseEvent?.Invoke(this);
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
