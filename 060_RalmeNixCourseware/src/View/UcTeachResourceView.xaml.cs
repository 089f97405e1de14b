/*
 * Code-behind for a WPF user control that lists teaching resources as tree items and lets the user
 * open or push each one. Both click handlers take the ResourceTreeViewItem from the clicked
 * element's DataContext. They disable the item while they work and enable it again in a finally
 * block. A push first submits a usage record carrying a type code chosen from the resource's
 * HotType. It then either builds a ResourceInfo for PushService or hands the item's tag to the
 * view model. The lazily created view model is the DataContext, and every Loaded refreshes the
 * course resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.Courseware.Model;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.UIResources.Controls;
using Res = RalmeNix.Courseware.Language.LanguageFactory;
using RalmeNix.CommonUIControl.PushManger;

namespace RalmeNix.Courseware.View
{
    /// <summary>
    /// UcTeachResourceView.xaml 的交互逻辑
    /// </summary>
    public partial class UcTeachResourceView : UserControl
    {
        /// <summary>
        /// Backing field for ViewModel, filled on first read; the constructor's DataContext
        /// assignment is normally that first read.
        /// </summary>
        private UcTeachResourceViewModel _viewModel;

        public UcTeachResourceView()
        {
            InitializeComponent();
            // The getter creates the view model here, so the XAML bindings and every handler below
            // share this one instance.
            DataContext = ViewModel;
            AddEvent();
        }

        private void AddEvent()
        {
            Loaded += UcTeachResourceView_Loaded;
            Unloaded += UcTeachResourceView_Unloaded;
        }

        /// <summary>
        /// Removes both lifecycle handlers; it is called only from the Unloaded handler.
        /// </summary>
        private void RemoveEvent()
        {
            Loaded -= UcTeachResourceView_Loaded;
            Unloaded -= UcTeachResourceView_Unloaded;
        }

        private void BtnExpander_OnClick(object sender, RoutedEventArgs e)
        {
            // Marking the Click handled stops the routed event from bubbling further to ancestor
            // elements.
            e.Handled = true;
        }
        private void btnPush_Click(object sender, RoutedEventArgs e)
        {
            // When the control sits inside an AiDropWin, that window's own Owner becomes the
            // parent for the push. Otherwise the containing window is used, or null when the
            // control is not in a window.
            Window owner = Window.GetWindow(this);
            if (owner != null && owner is AiDropWin)
                owner = owner.Owner;

            // e.Source is the element that raised the Click, and its DataContext is expected to be
            // the bound tree item; any other source is silently ignored.
            var btn = e.Source as FrameworkElement;
            if (btn != null)
            {
                var item = btn.DataContext as ResourceTreeViewItem;
                if (item != null)
                {
                    if (item.IsEnabled == false) //的当前资源的按钮绑定的ISEnable的值为false
                        return; //直接返回

                    // Disabling the item makes repeated clicks return at the check above until
                    // this push finishes. The finally block restores it after success, an
                    // exception, or the early return for a non-StorageResource tag.
                    item.IsEnabled = false; //将当前资源的按钮绑定的值设置为false
                    try
                    {
                        if (item.tag != null)
                        {
                            var resource = item.tag as StorageResource; //获得绑定对象的资源名的资源
                            if(resource==null) return;
                            #region 日志埋点
                            var recordService = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                            var recordReq =
                            recordService.GetReq(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.
                            RecordCommonType.ResourceBankOfOperation);
                            // Only the first entry of useRecordList is filled, so this relies on
                            // GetReq returning a list with at least one element.
                            recordReq.useRecordList[0].resourceId = resource.storageResourceId;
                            var type = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(
                                resource.subContentType);
                            // Translates the HotType into the string code sent with the record;
                            // for example, VideoFile sets "2". Types not listed leave resourceType
                            // as GetReq created it.
                            switch (type)
                            {
                                case HotType.AudioFile:
                                    recordReq.useRecordList[0].resourceType = "1";
                                    break;
                                case HotType.VideoFile:
                                    recordReq.useRecordList[0].resourceType = "2";
                                    break;
                                case HotType.Document:
                                    recordReq.useRecordList[0].resourceType = "3";
                                    break;
                                case HotType.InkImageFile:
                                    recordReq.useRecordList[0].resourceType = "4";
                                    break;
                                case HotType.HtmpFile:
                                    recordReq.useRecordList[0].resourceType = "5";
                                    break;
                                case HotType.Swf:
                                    recordReq.useRecordList[0].resourceType = "6";
                                    break;
                                case HotType.Flv:
                                    recordReq.useRecordList[0].resourceType = "8";
                                    break;
                                case HotType.InkImageFileNew:
                                    recordReq.useRecordList[0].resourceType = "12";
                                    break;
                                case HotType.IShow:
                                    recordReq.useRecordList[0].resourceType = "14";
                                    break;
                                case HotType.ImageFussionProduct:
                                    recordReq.useRecordList[0].resourceType = "15";
                                    break;
                                case HotType.QuestionFile:
                                    recordReq.useRecordList[0].resourceType = "16";
                                    break;

                                default:
                                    break;
                            }
                            // The record is submitted before the push, so it is sent even if the
                            // push below then throws.
                            recordService.SubmitRecordCommon(RecordCommonType.ResourceBankOfOperation, recordReq);
                            #endregion

                            // InkImageFileNew resources skip the view model and are pushed through
                            // PushGenpanel with a locally built resource model.
                            if (type.Equals(HotType.InkImageFileNew))
                            {
                                PushGenpanel(resource, owner);
                            }
                            else
                            {
                                // item.tag is the same object already cast to resource; the view
                                // model receives it uncast together with the chosen owner window.
                                ViewModel.PublishResouce(item.tag, owner); //调用推送资源的方法发送资源
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception from record submission or pushing ends here: it is logged
                        // with a localized message and shown to the user, and the item is still
                        // enabled again.
                        ViewModel.WriteErrorLog(ex, LanguageFactory.GetStringByKey("Courseware_ResourcePushError"),
                            "");
                        ViewModel.ShowMessageBox(
                            Res.LanguageKeys.CourseWare_PushError);
                    }
                    finally
                    {
                        item.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// 推送--生成盾牌
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="owner"></param>
        private void PushGenpanel(StorageResource resource, Window owner)
        {
            #region 准备一个虚拟的云端资源模型

            // Builds the model from the stored resource: its Uri is the local file path, the
            // extension is fixed to "png", and the encryption info is left empty.
            var resourceInfo =
                    new ResourceInfo
                    {
                        Id = resource.storageResourceId,
                        No = resource.resourceCode,
                        UriInfo = new ResourceUriInfo {Uri = resource.localPath},
                        EncryptInfo = new ResourceEncryptInfo(),
                        Title = resource.storageResourceName,
                        TypeInfo = new ResourceTypeInfo() {FileExtension = "png", TypeHot = HotType.InkImageFileNew}
                    };
            #endregion

            var ps = new PushService();

            // The usage environment comes from the shared add-in context, and the same context
            // object is handed to PushResource.
            resourceInfo.UsageEnvironment = ContextService.AddInDataCtx.Environment;
            ps.PushResource(resourceInfo, ContextService.AddInDataCtx, owner, false, false);

        }

        /// <summary>
        /// Opening uses the same disable and re-enable guard as pushing, but it submits no usage
        /// record.
        /// </summary>
        private void grdResource_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = e.Source as FrameworkElement;
            if (btn != null)
            {
                var item = btn.DataContext as ResourceTreeViewItem;
                if (item != null)
                {
                    if (item.IsEnabled == false)
                        return;

                    item.IsEnabled = false;
                    try
                    {
                        if (item.tag != null)
                        {
                            // Unlike the push path, the whole tree item is passed on, not just its
                            // tag.
                            ViewModel.OpenResouce(item);
                        }

                    }
                    catch (Exception ex)
                    {
                        ViewModel.WriteErrorLog(ex, LanguageFactory.GetStringByKey("Courseware_ResourceOpenError"), "");
                        ViewModel.ShowMessageBox(
                            Res.LanguageKeys.CourseWare_ResourceOpenError);
                    }
                    finally
                    {
                        item.IsEnabled = true;
                    }
                }
            }
        }

        private void UcTeachResourceView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are removed here, and Loaded is attached again so a later Loaded
            // still calls UpdateCourseResource.
            RemoveEvent();
            Loaded += UcTeachResourceView_Loaded;
        }

        private void UcTeachResourceView_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps at most one Unloaded subscription. Two Loaded events
            // without an Unloaded between them would otherwise attach the handler twice and run it
            // twice.
            Unloaded -= UcTeachResourceView_Unloaded;
            Unloaded += UcTeachResourceView_Unloaded;
            // Runs on every load, so the resource list is refreshed each time the control is shown
            // again.
            ViewModel.UpdateCourseResource();
        }

        /// <summary>
        /// 获取ViewModel
        /// </summary>
        public UcTeachResourceViewModel ViewModel
        {
            // The instance is created on the first read and returned on every later read.
            get { return _viewModel ?? (_viewModel = new UcTeachResourceViewModel()); }
        }
    }
}
