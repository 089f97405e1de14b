/*
 * Shows the resources and papers pushed with one notification message inside a pop-up window. The
 * constructor builds the view model from the message id and sets it as data context. The Loaded
 * handler then runs its load command, and the scroll view's paging event runs its load-more
 * command. Double-clicking a row opens the item in a player dialog owned by the current window.
 * Resource rows go to an e-book or EPUB player, chosen by hot type. Paper rows go to a resource
 * loader built from the paper's fields. A converter in the same file maps a boolean to a width.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using static AddinService.Interface.CoreService;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.ResourceOperate.getSystemPublishResources;
using RalmeNix.PrepareCenter.ViewModel.PopUpMsg;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.PrepareCenter.View.PopUpMsg
{
    /// <summary>
    /// 通知推送资源列表页面
    /// </summary>
    public partial class PushResourceListView : UserControl
    {
        /// <summary>
        /// The message id is only handed to the view model here. The load-data command runs later,
        /// in the Loaded handler.
        /// </summary>
        public PushResourceListView(string messageId)
        {
            InitializeComponent();

            DataContext = new PushResourceListViewModel(messageId);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Pressing on the title bar drags the enclosing AiPopWin. When no such parent is
            // found, the press is ignored.
            var win = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<AiPopWin>(this, "");
            if (null != win)
            {
                win.DragMove();
            }
        }

        private void Resource_OnEventPaging(EventShowMoreArg e)
        {
            // The data context is read again on each event and checked by type. If it is not a
            // PushResourceListViewModel, paging does nothing.
            PushResourceListViewModel viewModel = DataContext as PushResourceListViewModel;
            if (viewModel != null)
            {
                viewModel.LoadMoreCommand.Execute(null);
            }
        }

        private void Resource_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens an item. The row Grid's data context must be a
            // PushResource, otherwise the handler returns without doing anything.
            if (e.ClickCount == 2)
            {
                Grid gd = sender as Grid;
                if (gd == null || gd.DataContext == null)
                    return;
                PushResource resource = gd.DataContext as PushResource;
                if (resource == null)
                    return;

                // The sub-content type decides the player. EBOOK and EPUB each have a branch, and
                // any other hot type is ignored.
                var hotType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(resource.subcontenttype);
                if (hotType == AddinService.Enum.Resource.HotType.EBOOK)
                {
                    // The pushed resource's fields are copied into a course record with a fixed
                    // record type. The resource info service then converts that record into the
                    // file info the player needs.
                    OutdatedCourseRecord record = new OutdatedCourseRecord()
                    {
                        courseRecordName = resource.resourceName,
                        contentId = resource.resourceNo,
                        courseRecordType = "6",
                        format = resource.format,
                        filePath = resource.localpath,
                        encryptStatus = resource.encryptstatus,
                        contentKey = resource.contentkey,
                    };
                    // The file opens in its own player: as 037 FileExtConverter, a file without a
                    // sub-content type is an attachment.
                    var fileInfo = FlowFactory.ResourceInfoService().Convert(record);
                    fileInfo.TypeInfo.TypeHot = AddinService.Enum.Resource.HotType.FileAddthingsAttach;
                    // The record is passed twice: once converted into file info, and once again as
                    // the player's data.
                    PlayerFactory.GetResourceLoader(fileInfo,
                        AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter,
                        AddinService.Enum.Resource.ResourceShowType.DataDetail, record,
                        AddinService.Enum.ResourceFlow.ResourceFlowEnum.DialogInDialog)
                        .ShowAsDialog(Window.GetWindow(this),
                            AddinService.Enum.ResourcePlayer.ResourceJoint.UseFile,
                            AddinService.Enum.ResourcePlayer.ResourceLevel.LowLevel, true);
                }
                else if (hotType == AddinService.Enum.Resource.HotType.EPUB)
                {

                    // An EPUB item is opened as a prepare-log entry. The book name and id come
                    // from the resource, and the log type comes from its epubtype.
                    PrepareLogInfo preparelogInfo = new PrepareLogInfo()
                    {
                        bookName = resource.resourceName,
                        bookId = resource.resourceNo,
                        preparelogType = resource.epubtype
                    };
                    Window parent = Window.GetWindow(this);
                    AddinService.Model.ResourcePlayer.ResourceMetaType metaType =
                        new AddinService.Model.ResourcePlayer.ResourceMetaType
                        {
                            TypeHot = AddinService.Enum.Resource.HotType.EPUB,
                            ShowType = AddinService.Enum.Resource.ResourceShowType.DataDetail,
                            UageEnvironment =
                                AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter
                        };
                    // Unlike the e-book branch, the EPUB player gets a meta type built here
                    // instead of a converted record, and it opens at OutLevel rather than
                    // LowLevel.
                    PlayerFactory.GetResourceLoader(metaType, preparelogInfo)
                        .ShowAsDialog(parent,
                            AddinService.Enum.ResourcePlayer.ResourceJoint.UseFile,
                            AddinService.Enum.ResourcePlayer.ResourceLevel.OutLevel, true);
                }
            }
        }

        /// <summary>
        /// 推送的学案信息
        /// </summary>
        private void Paper_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same double-click and data-context checks as resource rows, but the
            // row must hold a PushPaper.
            if (e.ClickCount == 2)
            {
                Grid gd = sender as Grid;
                if (gd == null || gd.DataContext == null)
                    return;
                PushPaper paper = gd.DataContext as PushPaper;
                if (paper == null)
                    return;

                // The paper's title, id, sub-content type and code are mapped onto a resource
                // object. That object is passed both as the loader's source and as its data.
                resource resource = new resource()
                {
                    resourcesName = paper.title,
                    resourcesId = paper.paperId,
                    subContentType = paper.subcontenttype,
                    resourceCode = paper.paperCode
                };
                PlayerFactory.GetResourceLoader(resource,
                    AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter,
                    AddinService.Enum.Resource.ResourceShowType.DataDetail, resource,
                    AddinService.Enum.ResourceFlow.ResourceFlowEnum.DialogInDialog)
                    .ShowAsDialog(Window.GetWindow(this),
                        AddinService.Enum.ResourcePlayer.ResourceJoint.UseFile,
                        AddinService.Enum.ResourcePlayer.ResourceLevel.LowLevel, true);
            }
        }

        private void PushResourceListView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loading is tied to Loaded, not the constructor. Loaded fires again whenever the view
            // re-enters the visual tree, which runs the load command again.
            PushResourceListViewModel viewModel = DataContext as PushResourceListViewModel;
            if (viewModel != null)
            {
                viewModel.LoadDataCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Maps a boolean true to width 320. Anything else, including false, null or a non-boolean
    /// value, maps to 400.
    /// </summary>
    public class ResourceTypeToWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool && (bool)value)
            {
                return 320;
            }

            return 400;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way only, so any binding that writes back through it throws.
            throw new NotSupportedException();
        }
    }
}
