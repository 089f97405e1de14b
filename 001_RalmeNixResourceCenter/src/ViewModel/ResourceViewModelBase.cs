/*
 * Base view model for resource lists, reading the scene state that
 * ResourceSceneChangeBiz.AgainQuery stores in ContextService.AddInDataCtx. SetResourceAllowUsed
 * decides IsAllowUse for one resource through successive checks on encryption, archive format and
 * sub-content type. ResourceSceneChange runs the virtual SetResourceListAllowUsed so the current
 * list can be re-evaluated after the scene changes. The base implementation of that method does
 * nothing. It also holds the empty-result tooltip visibility and the pagination info bound by the
 * view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Enum.Resource;
using AddinService.Model.Pagination;
using static RalmeNix.ResourceCenter.Service.ContextService;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceCenter.ViewModel
{
    public class ResourceViewModelBase : ViewModelBase
    {
        
        /// <summary>
        /// These properties read through to the shared context on every access and keep no copy, so
        /// they always show the latest stored scene.
        /// </summary>
        protected List<string> _subContentList { get { return RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._subContentList; } }
        protected bool _isAllowEncryp { get { return RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowEncryp; } }
        protected bool _isAllowZip { get { return RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowZip; } }
        protected bool isAllowAudio { get { return RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowAudio; } }
        protected bool isAllowPic { get { return RalmeNix.ResourceCenter.Service.ContextService.AddInDataCtx._isAllowPic; } }
       /// <summary>
       /// Starts Hidden, and setting it raises change notification for the view.
       /// </summary>
       private Visibility _searchDataIsNullToolTip = Visibility.Hidden;
       public Visibility SearchDataIsNullToolTip
       {
           get
           {
               return _searchDataIsNullToolTip;
           }
           set
           {
               _searchDataIsNullToolTip = value;
               RaisePropertyChanged("SearchDataIsNullToolTip");
           }
       }
        private PaginationInfo _resourcePaperInfo;
        public PaginationInfo ResourcePaperInfo
        {
            // Created lazily so the getter never returns null. Creating it here raises no change
            // notification.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }

        protected void SetResourceAllowUsed( IResourceType resourceInfo)
        {
            // The encryption, zip and sub-content checks that follow each assign IsAllowUse, and
            // they decide the final value.
            if (resourceInfo.subContentType == null)
            {
                resourceInfo.IsAllowUse = false;
            }

            if (_subContentList == null || _subContentList.Count == 0)
            {
                if (_isAllowEncryp)
                {
                    resourceInfo.IsAllowUse = true;
                }
            }

            if (string.IsNullOrEmpty(resourceInfo.isEncrypt))
            {
                resourceInfo.IsAllowUse = true;
            }
            else
            {
                // An encrypted value differing from the NotEncrypt string is rejected when the
                // scene forbids encryption. The method returns at once, so the later checks cannot
                // allow it again.
                if ((!_isAllowEncryp) && (!resourceInfo.isEncrypt.Equals(MelroRex.LaunchUtils.EnumUtils.EnumToString(EncryptStateEnum.NotEncrypt))))
                {
                    resourceInfo.IsAllowUse = false;
                    return;
                }
                resourceInfo.IsAllowUse = true;
            }

            if (string.IsNullOrEmpty(resourceInfo.format))
            {
                resourceInfo.IsAllowUse = true;
            }
            else
            {
                // The format is compared in lower case, so "ZIP" or "Zip" is rejected when zip
                // archives are not allowed.
                if ((!_isAllowZip)&&(resourceInfo.format.ToLower().Equals("zip")))
                {
                    resourceInfo.IsAllowUse = false;
                    return;
                }
                resourceInfo.IsAllowUse = true;
            }

            if (_subContentList != null && _subContentList.Count > 0 && resourceInfo.IsAllowUse)
            {
                // When the scene lists sub-content types, a resource whose subContentType is not in
                // the list is rejected here, unless its extension maps to an image or audio format
                // that the scene allows.
                string result = _subContentList.FirstOrDefault(o => o.Equals(resourceInfo.subContentType));
                resourceInfo.IsAllowUse = (result != null);
                if (_subContentList != null && (!resourceInfo.IsAllowUse) && (!string.IsNullOrEmpty(resourceInfo.format)))
                {
                    // The extension is lowercased before lookup. The resource passes only if the
                    // service maps it to Picture or Audio and the scene allows that kind.
                    var format = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resourceInfo.format.ToLower());
                    if (isAllowPic && format.Equals(FormatType.Picture))
                    {
                        resourceInfo.IsAllowUse = true;
                    }
                    else if (isAllowAudio && format.Equals(FormatType.Audio))
                    {
                        resourceInfo.IsAllowUse = true;
                    }
                }
            }

        }

        /// <summary>
        /// Called by ResourceSceneChange. An override can run SetResourceAllowUsed over its own
        /// list.
        /// </summary>
        protected virtual void SetResourceListAllowUsed()
        {
             
        }

        public void ResourceSceneChange()
        {
            SetResourceListAllowUsed();
        }

    }


}
