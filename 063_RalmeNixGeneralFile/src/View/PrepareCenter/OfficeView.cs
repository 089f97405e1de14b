/*
 * Opens a Ppt/PPTX, DOC/DOCX or XLS/XLSXDocument resource for editing through an IOfficeDocService
 * and reacts when that service reports back on the document. SetResourceInfo must run first: it
 * stores the resource, hands the service the URI and the OnEmployChange callback, and sets Key,
 * and both Active and the callback read the stored resource. A callback for this URI that gets
 * past the Reserve check does one of two things. On success it saves changed content through
 * OfficeThirdPartViewModel; on failure it shows an error. Either way it then closes the resource,
 * stops watching the file and drops the service. The static officeList is shared by every
 * instance, and a service still being in it is what lets the callback or Dispose run that
 * teardown.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.GeneralFile.Language;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.GeneralFile.Service;
using RalmeNix.GeneralFile.ViewModel.Public;

namespace RalmeNix.GeneralFile.View.PrepareCenter
{
    [ResourceContract(
         TypeHot = HotType.EditOffline,
         TypeFile = FormatType.Ppt | FormatType.PPTX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditOnline,
         TypeFile = FormatType.Ppt | FormatType.PPTX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditResourceRelease,
         TypeFile = FormatType.Ppt | FormatType.PPTX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditOffline,
         TypeFile = FormatType.DOC | FormatType.DOCX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditOnline,
         TypeFile = FormatType.DOC | FormatType.DOCX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditResourceRelease,
         TypeFile = FormatType.DOC | FormatType.DOCX,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditOffline,
         TypeFile = FormatType.XLS | FormatType.XLSXDocument,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditOnline,
         TypeFile = FormatType.XLS | FormatType.XLSXDocument,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    [ResourceContract(
         TypeHot = HotType.EditResourceRelease,
         TypeFile = FormatType.XLS | FormatType.XLSXDocument,
         UsageEnvironment = ResourceEnvironment.Both
         )]
    public class OfficeThirdPart : IThirdPart, IActive
    {
        #region var

        // Bound to OnEmployChange in the constructor and handed to OpenDoc, so the service calls
        // back into this instance with the document's URI, its new resource info and a result.
        private readonly Action<string, object, ReturnVal, bool> _callback;
        private ResourceInfo _resourceInfo;
        // Used only on a successful change: it receives the new resource info and URI and performs
        // the save.
        private OfficeThirdPartViewModel viewModeBase = new OfficeThirdPartViewModel();
        // Taken from BusinessFactory for each instance as it is constructed; the constructor then
        // lists it in officeList.
        private IOfficeDocService _iOfficeDocService = BusinessFactory.GetInstance().GetOfficeDocService();

        #endregion var

        // Listing the service is what later lets the callback or Dispose release the watch and
        // clear the field; without the entry both would skip their teardown.
        public OfficeThirdPart()
        {
            _callback = OnEmployChange;
            officeList.Add(_iOfficeDocService);
        }

        public void Active(object reserve)
        {
            if (_iOfficeDocService == null)
            {
                return;
            }
            // Reads the stored URI, so SetResourceInfo must have run first; otherwise
            // _resourceInfo is null here.
            _iOfficeDocService.ActiveDoc(_resourceInfo.UriInfo.Uri, ActiveOpr.Edit);
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The resource is stored before OpenDoc because the callback compares incoming URIs
            // against _resourceInfo, which must already be set should the service call back during
            // OpenDoc.
            _resourceInfo = resourceInfo;
            _iOfficeDocService.OpenDoc(resourceInfo.UriInfo.Uri, resourceInfo, _callback);
            // Key ends up as the document URI; it stays null until this runs.
            this.Key = _resourceInfo.UriInfo.Uri;
        }

        /// <summary>
        /// 当资源改变后回调函数
        /// </summary>
        /// <param name="str">当前资源标识</param>
        /// <param name="o">保存资源信息</param>
        /// <param name="isSuccess">成功标识</param>
        private void OnEmployChange(string str, object o, ReturnVal isSuccess, bool isSameLastModify)
        {
            // A notification whose URI differs from the stored one is ignored entirely, so the
            // document stays open and watched.
            if (_iOfficeDocService == null || str != _resourceInfo.UriInfo.Uri)
            {
                return;
            }
            // A payload that is not a ResourceInfo yields null here. That skips the Reserve test
            // and, on Success, the save branch, but still reaches the teardown below.
            ResourceInfo newResourceInfo = o as ResourceInfo;
            // New info whose AddInfo.Reserve equals "0" ends handling before the switch, so
            // nothing is saved, shown or closed and the watch remains.
            if (newResourceInfo != null && newResourceInfo.AddInfo.Reserve != null && newResourceInfo.AddInfo.Reserve.Equals("0"))
            {
                return;
            }
            switch (isSuccess)
            {
                case ReturnVal.Success:
                    // A save needs all of these: new info present, the same URI and Id as the
                    // stored resource, and the file at the URI hashing to something other than the
                    // info's Md5Code. For example, an unchanged file whose MD5 equals Md5Code
                    // skips the save yet still falls through to teardown.
                    if (newResourceInfo != null && str == _resourceInfo.UriInfo.Uri && newResourceInfo.Id == _resourceInfo.Id && FileUtils.GetMd5HashFromFile(str) != newResourceInfo.UriInfo.Md5Code)
                    {
                        viewModeBase.SetResourceInfo(newResourceInfo);
                        viewModeBase.Uri = str;

                        // Only the author, matched by login account against AuthorId, saves, and
                        // not when the new info's hot type is EditResourceRelease.
                        if (newResourceInfo.TypeInfo.TypeHot != HotType.EditResourceRelease && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount == newResourceInfo.AuthorId)
                        {
                            // A plain save of the URI: not save-as, not a local download, and no
                            // completion callback.
                            viewModeBase.SaveAsyn(str, false, false, null);
                        }
                        // Any user other than the author gets the cannot-save popup, raised
                        // through DispatcherUtils.Invoke.
                        if (ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount != newResourceInfo.AuthorId)
                        {
                            DispatcherUtils.Invoke(delegate
                            {
                                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GeneralFile_OfficeCantSave, true);
                            });
                        }
                    }
                    break;

                // Fail shows the open-file error with a Confirm button. Results other than Success
                // and Fail show nothing, and every result falls through to the teardown.
                case ReturnVal.Fail:
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GeneralFile_OpenFileError, MsgButton.Confirm);
                    break;
            }
            // Teardown follows every notification that passed both early returns, whatever the
            // result: the resource is closed and the file watch for this URI released.
            _resourceInfo.Close();
            _iOfficeDocService.FreeWatchDoc(str);
            // List.Remove drops only one matching entry, so if several instances hold the same
            // service object, the other entries remain.
            if (officeList.Contains(_iOfficeDocService))
            {
                officeList.Remove(_iOfficeDocService);
                // After removal the service field is null, so Active and later callbacks do
                // nothing.
                _iOfficeDocService = null;
            }
        }
        public string Key
        {
            get;set;
        }

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Dispose stops watching the document and removes the service from the shared list.
            if (officeList.Contains(_iOfficeDocService))
            {
                // Guards a Dispose that comes before SetResourceInfo, when there is no URI whose
                // watch could be released.
                if (_resourceInfo != null)
                {
                    _iOfficeDocService.FreeWatchDoc(_resourceInfo.UriInfo.Uri);
                }
                officeList.Remove(_iOfficeDocService);
                _iOfficeDocService = null;
            }
        }

        #endregion Implementation of IDisposable
        // Static, so one list serves every OfficeThirdPart; each instance adds its service once in
        // its constructor and removes it at most once in teardown.
        static List<IOfficeDocService> officeList = new List<IOfficeDocService>();
    }


    public class OfficeThirdPartViewModel:PubViewModeBase
    {

        /// <summary>
        /// Forwards every argument unchanged to PubViewModeBase.SaveAsyn. OnEmployChange passes the
        /// same values these defaults give and leaves saveAsshareRange at its empty default.
        /// </summary>
        public virtual void SaveAsyn(string uri, bool isSaveAs = false, bool isLocalDownload = false, Action<bool> callback = null, string saveAsshareRange = "")
        {
            base.SaveAsyn(uri, isSaveAs, isLocalDownload, callback, saveAsshareRange);

        }
    }
}
