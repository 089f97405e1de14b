/*
 * Drives the geometry resource panel: one GeoPanelModel is shared by the view model and its two
 * action objects. SetResourceInfo derives the save permissions and panel visibilities from the
 * resource and the current environment. OpenGeo resolves a local .gsp document (a template copy
 * for new resources, a temp path for stored ones) and runs the environment check, which sets the
 * executable path. It then either launches directly or downloads first and launches from the
 * download callback. Results go back through the InvokeContext's SyncBegin/SyncEnd pair, with the
 * main window handle kept in Model.Hwnd.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using RalmeNix.Core.Model;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.GeoPanel.Language;
using RalmeNix.GeoPanel.Service;
using RalmeNix.GeoPanel.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.GlobalLanguage;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;
using System.Diagnostics;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using AddinService.Interface.BusinessFramework;
using Process = System.Diagnostics.Process;

namespace RalmeNix.GeoPanel.ViewModel
{
    #region 资源契约

    // 授课
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._PREPARE_LESSON, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._ONLY_BROWSE, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._COURSE_BROWSER, UsageEnvironment = ResourceEnvironment._COURSE_WARE_STAND_ALONE)]

    // 备课
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._ONLY_BROWSE, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, ShowType = ResourceShowType._COURSE_BROWSER, UsageEnvironment = ResourceEnvironment.Courseware)]
    #endregion
    [ResourceContract(TypeHot = HotType.GeometryPainting, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    [ResourceContract(TypeHot = HotType.GeoPanel, UsageEnvironment = ResourceEnvironment.MasterViceDesk, ShowType = ResourceShowType.Default)]
    public class GeoPanelViewModel : ViewModelBase, IResourceViewModel
    {
        public GeoPanelViewModel()
        {
            // Both action objects receive the same Model instance, so SavePath, Hwnd and
            // ResourceInfo written by one are seen by the other. OpenGeo returns false if its
            // Model was never assigned.
            InAction = new GeoPanelViewModelInAction();
            OutAction = new GeoPanelViewModelOutAction();
            Model = new GeoPanelModel();
            InAction.Model = Model;
            OutAction.Model = Model;
            Model.EnableSaved = true;
        }

        public GeoPanelViewModelInAction InAction { get; private set; }
        public GeoPanelViewModelOutAction OutAction { get; private set; }
        public GeoPanelModel Model { get; set; }

        public override void Dispose()
        {
            // Only the action objects are released. Model stays referenced by this view model.
            InAction = null;
            OutAction = null;
            base.Dispose();
        }

        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The resource is stored even when null. In that case none of the flags below change
            // and the previous values remain.
            Model.ResourceInfo = resourceInfo;

            if (resourceInfo != null)
            {
                if (resourceInfo.ResourceDetails == null)
                {
                    // A resource without details gets a default title from GetTimeStamp.
                    resourceInfo.Title = InAction.GetTimeStamp();
                }

                // A resource with no Id has never been stored, so only Save is offered. A stored
                // resource can always be saved as a copy, but plain Save is allowed only when its
                // author matches the logged-in account.
                if (resourceInfo.Id == null)
                {
                    Model.CanSave = true;
                    Model.CanSaveAs = false;
                }
                else
                {
                    Model.CanSave = (resourceInfo.AuthorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount);
                    Model.CanSaveAs = true;
                }

                // The rules apply in sequence, and later ones override earlier ones. For example,
                // standalone courseware first makes the properties visible, but a _COURSE_BROWSER
                // show type then collapses them again. _ONLY_BROWSE hides both save buttons and
                // the properties in every environment.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Courseware)
                {
                    Model.SaveState = Visibility.Hidden;
                    Model.SaveAsState = Visibility.Hidden;
                    Model.PropertyVisible = Visibility.Collapsed;
                }
                else if (ContextService.AddInDataCtx.Environment == ResourceEnvironment._COURSE_WARE_STAND_ALONE)
                {
                    Model.PropertyVisible = Visibility.Visible;
                }

                if (resourceInfo.ShowType == ResourceShowType._COURSE_BROWSER)
                {
                    Model.PropertyVisible = Visibility.Collapsed;
                }
                if (resourceInfo.ShowType == ResourceShowType._ONLY_BROWSE)
                {
                    Model.SaveState = Visibility.Hidden;
                    Model.SaveAsState = Visibility.Hidden;
                    Model.PropertyVisible = Visibility.Collapsed;
                }
            }

        }

        public bool IsNeedDownload()
        {
            // No download step is requested through this interface.
            return false;
        }
    }

    public class GeoPanelViewModelInAction
    {
        /// <summary>
        /// Model.
        /// </summary>
        public GeoPanelModel Model { get; set; }

        /// <summary>
        /// 打开几何画板.
        /// </summary>
        /// <returns></returns>
        public bool OpenGeo(InvokeContext invoker)
        {
            // This returns before SyncBegin, so no SyncEnd is expected for a missing model.
            if (Model == null) return false;
            try
            {
                // geoUrl starts as the resource's URI, or empty, and is replaced below whenever a
                // local file is chosen.
                string geoUrl = Model.ResourceInfo == null || Model.ResourceInfo.UriInfo == null
                    ? ""
                    : Model.ResourceInfo.UriInfo.Uri;
                // After SyncBegin, the outcomes below are reported through SyncEnd. The http path
                // reports later, from the download callback.
                invoker.SyncBegin();
                GeoPanelEnvironmentCheck check = new GeoPanelEnvironmentCheck();

                // Besides rejecting a running instance, a passing check sets
                // GeoEnvironmentCheck.GeoExePath, which OpenEXE needs. An uninstalled program also
                // yields false and is reported with the same message.
                if (!check.CheckEnvironment(Model.ResourceInfo))
                {
                    invoker.SyncEnd(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_GeoPanelAlreadyExist"));
                    return false;
                }


                Process process = null;
                // A resource without an Id starts from the template. SavePath is set only when
                // empty, so repeated opens reuse the same temp\<guid>.gsp file.
                if (Model.ResourceInfo == null || string.IsNullOrEmpty(Model.ResourceInfo.Id))
                {
                    if (string.IsNullOrEmpty(Model.SavePath))
                    {
                        Model.SavePath = SystemConstValue.CURRENT_PATH + @"temp\" + Guid.NewGuid() + ".gsp";
                    }
                    string templeGeoPath = SystemConstValue.CURRENT_PATH + @"Template\1.gsp";

                    if (!File.Exists(templeGeoPath))
                    {
                        invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.GeoPanel_TemplateDoesNotExist);
                        return false;
                    }

                    // An existing file at SavePath is reused rather than copied over.
                    if (!File.Exists(Model.SavePath))
                        File.Copy(templeGeoPath, Model.SavePath);
                    geoUrl = Model.SavePath;
                }
                else
                {
                    // For a stored resource, an existing local copy at SavePath is opened
                    // directly. Otherwise SavePath becomes temp\<Id>.gsp, which is the download
                    // target, and geoUrl keeps the remote URI.
                    string localTempPath = SystemConstValue.CURRENT_PATH + @"temp\" + Model.ResourceInfo.Id + @".gsp";
                    if (!string.IsNullOrEmpty(Model.SavePath) && File.Exists(Model.SavePath))
                    {
                        geoUrl = Model.SavePath;
                    }
                    else
                    {
                        Model.SavePath = localTempPath;
                    }
                }

                // The "http" prefix also matches "https". Such URLs go to the download path, and
                // anything else is treated as a local file.
                if (geoUrl.Substring(0, 4) == "http")
                {
                    var resURI = (Model.ResourceInfo.UriInfo == null ? "" : Model.ResourceInfo.UriInfo.Uri);
                    // true is returned immediately. The launch and the final SyncEnd happen when
                    // the download completes.
                    DownLoad(invoker, geoUrl, resURI, Model.ResourceInfo.Id, Model.ResourceInfo.SubContentType);
                    return true;
                }
                else
                {
                    process = OpenEXE(geoUrl);
                }

                if (process == null)
                {
                    // Reached when the program could not be started locally.
                    invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.GeoPanel_OpenFailure, new Exception(Language.LanguageFactory.LanguageKeys.GeoPanel_CreateHandleError));
                }
                else
                {
                    // 对于异步传入类型，会发生句柄获取一直是0，需要在中间n秒内不断去获取句柄，获取句柄后跳出
                    int num = 0; ;
                    // The window handle can read as zero shortly after startup. It is polled at
                    // most 10 times, 200 ms apart (about 2 seconds), while the process is alive.
                    // If none appears, Hwnd stays IntPtr.Zero and that value is still reported.
                    while (num < 10 && !process.HasExited)
                    {
                        process.Refresh();
                        Model.Hwnd = process.MainWindowHandle;
                        if (Model.Hwnd != IntPtr.Zero)
                            break;
                        num++;
                        Thread.Sleep(200);
                    }
                    invoker.SyncEnd("SCCUESS", null, Model.Hwnd);
                }
            }
            catch (Exception ex)
            {
                // 创建错误弹框
                invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.GeoPanel_OpenFailure, ex, @"OpenGeo");
                // Any failure after SyncBegin, such as a template copy or process start error, is
                // reported here and returns false.
                return false;
            }
            return true;
        }

        public string GetTimeStamp()
        {
            // The result is the localized geometry label, then "-yyyyMMdd-HHmm". For example, 9:05
            // in the morning ends in "-0905", so two titles made in the same minute are identical.
            string tempName = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Geometry + @"-";
            string time = DateTime.Now.ToString(@"yyyyMMdd") + @"-" + DateTime.Now.ToString(@"HHmm");
            return tempName + time;
        }

        /// <summary>    
        /// 初始化Process    
        /// </summary>    
        /// <param name="url">初始化Process的URL地址(文件或网址)</param>    
        /// <returns></returns>    
        private Process OpenEXE(string url = "")
        {
            Process pro;
            // The document path is wrapped in quotes so spaces survive as a single argument.
            // Without an existing file, the program starts with no document.
            if (!string.IsNullOrEmpty(url) && File.Exists(url))
            {
                pro = Process.Start(GeoPanelEnvironmentCheck.GeoExePath, @"""" + url + @"""");
            }
            else
            {
                pro = Process.Start(GeoPanelEnvironmentCheck.GeoExePath);
            }
            if (pro != null)
            {
                // Blocks until the started program is idle and waiting for input, before its
                // handle is read.
                pro.WaitForInputIdle();
            }
            // The opened path is recorded as SavePath, which is what the next OpenGeo for a stored
            // resource checks first.
            Model.SavePath = url;
            return pro;
        }

        private void DownLoad(InvokeContext invoker, string url, string md5Code, string resourceId, string subContentType)
        {
            IDownloadService srv = BusinessFactory.GetInstance().GetDownloadService();
            // The callback is attached before DownFile starts. It reads Model.SavePath at
            // completion time, which is the temp\<Id>.gsp path set in OpenGeo.
            srv.OnReturnComplete = (result, msg, ex) =>
            {
                var savePath = Model.SavePath;
                if (result && ex == null && File.Exists(savePath))
                {
                    Thread.Sleep(100);
                    // The window handle is taken once the program has started after the download.
                    var pro = OpenEXE(savePath);
                    if (pro == null)
                    {
                        invoker.SyncEnd(Language.LanguageFactory.LanguageKeys.GeoPanel_OpenFailure, new Exception(Language.LanguageFactory.LanguageKeys.GeoPanel_CreateHandleError));
                    }
                    else
                    {
                        // Unlike the polling loop in OpenGeo, the handle is read once here after
                        // WaitForInputIdle, so it may be IntPtr.Zero.
                        Model.Hwnd = pro.MainWindowHandle;
                        invoker.SyncEnd("SCCUESS", null, Model.Hwnd);
                    }
                }
                else
                {
                    // Failure is reported if the service flagged an error or exception, or if the
                    // file is missing at SavePath. The service message, the target path and the
                    // exception are formatted into the text.
                    invoker.SyncEnd(string.Format(Language.LanguageFactory.LanguageKeys.GeoPanel_FormulaSourceFileDownloadFailed, msg, savePath, ex)); ;
                }
            };
            // Downloads into Model.SavePath. md5Code receives the resource URI that OpenGeo passes
            // in.
            srv.DownFile(url, Model.SavePath, md5Code, resourceId, subContentType, "0", false);
        }

        public void SetPrepareLessonProperties()
        {
            var propertyInfoModels = new ObservableCollection<PropertyInfoModel>();
            // The 'as' cast yields null for details of any other type, and that case falls through
            // to the teacher-action defaults.
            var resp = Model.ResourceInfo.ResourceDetails as GetContentInfoResp;
            Content content = null;
            if (resp != null)
            {
                content = resp.content;
            }
            // When the details carry a content id, the properties come from that content's share
            // range, section, grade, term and subject. Otherwise they come from the current login
            // context.
            if (content != null && !string.IsNullOrEmpty(content.contentId))
            {
                ResourcePropertyControl.GenerateItemSourceByFactors(content.shareRange, content.schoolSection, content.grade, content.term, content.subjectId, ref propertyInfoModels);
            }
            else
            {
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref propertyInfoModels);
            }
            // Replaces the whole collection rather than editing the existing one.
            Model.PrepareLessonProperties = propertyInfoModels;
        }
    }
}
