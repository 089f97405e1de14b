/*
 * Exposes one service call that downloads a zipped mind map and returns a read-only view of it.
 * The given path is resolved to a server URL, and the local service downloads and unzips it. The
 * callback then receives either true with the new view and no message, or false with no view and
 * the error message after the failure is logged.
 */
using AddinService.Interface.MindMap.Service;
using System;
using RalmeNix.MindMap.Service;
using RalmeNix.BusinessCommon.ServerConfig;
using System.Windows.Controls;
using RalmeNix.MindMap.View;
using RalmeNix.MindMap.ViewModel;

namespace RalmeNix.MindMap.Service
{
    /// <summary>
    /// 提供给外部的服务
    /// </summary>
    public class MindMapService : IMindMapService
    {
        #region IMindMapService 成员
        /// <summary>
        /// 获取只读模式的思维导图的view
        /// </summary>
        /// <param name="mindMapPath"></param>
        public void GetMindMapReadOnlyView(string mindMapPath, Action<bool, UserControl,string> callBack)
        {
            //1.下载思维导图
            MindMapLocalService localService = new MindMapLocalService();
            string url = ServerUriService.GetServerUriByRelativePathOrFileId(mindMapPath);
            localService.DownloadUnzipFile(url, (s, info) =>
            {
                //2.解zip压缩包
                if (info.IsSuccess)
                {
                    // Only the unzipped location is copied into a fresh ResourceInfo, so the view
                    // model receives no other resource fields.
                    AddinService.Model.Resource.ResourceInfo unzippedInfo = new AddinService.Model.Resource.ResourceInfo();
                    unzippedInfo.UriInfo = new AddinService.Model.Resource.ResourceUriInfo();
                    unzippedInfo.UriInfo.Uri = info.ResourceInfo.UriInfo.Uri;
                    MindMapReadOnlyViewModel vm = new MindMapReadOnlyViewModel();
                    // The view model gets its resource before it is attached to the view.
                    vm.SetResourceInfo(unzippedInfo);

                    MindMapReadOnlyView view = new MindMapReadOnlyView();
                    view.SetViewModel(vm);


                    callBack(true,view,null);
                }
                else
                {
                    // A missing exception object is logged as fixed placeholder text instead of
                    // null.
                    string strException = (info.ExceptionInfo != null) ? info.ExceptionInfo.ToString() : "异常";
                    MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, info.ErrorMessage, strException, "DownloadUnzipMindMapFailed");
                    // The caller gets only the error message; the exception detail goes to the
                    // debug log.
                    callBack(false, null, info.ErrorMessage);
                }
                
              
            }, null);
        }
        #endregion
    }
}
