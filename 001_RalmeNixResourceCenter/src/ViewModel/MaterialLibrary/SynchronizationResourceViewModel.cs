/*
 * Adapts the shared resource search for synchronized resources. The filter model starts with HasMy
 * false, and an "all" file-type selection becomes one fixed type code. The base class's file-type
 * and scene hooks both return true here. Unlike the my-resource variant, scene selections are
 * kept, and favoriting shows the general favorite-success message.
 */
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
using RalmeNix.ResourceCenter.Controls;
using System.Collections.Generic;

namespace RalmeNix.ResourceCenter.ViewModel.MaterialLibrary
{
    class SynchronizationResourceViewModel : NewResourceViewModel
    {
        public override ScreenControlModel ScreenControlModel
        {
            get
            {
                return _screenControlModel ?? (_screenControlModel = new ScreenControlModel
                {
                    HasMy = false
                });
            }
            set
            {
                _screenControlModel = value;
                RaisePropertyChanged("ScreenControlModel");
            }
        }

        protected override void ModifyResourceType(ResultModel resultModel)
        {
            if (resultModel == null)
            {
                return;
            }
            // Only index 0 is checked, so ["all"] becomes the fixed code while a list with "all"
            // later on is left as is.
            if (resultModel.FileTypeValueList.Count > 0 && resultModel.FileTypeValueList[0].Equals("all"))
            {
                resultModel.FileTypeValueList.Remove("all");
                resultModel.FileTypeValueList.Add("CNBJTW0100000000011");
            }
        }

        protected override bool GetFileType()
        {
            return true;
        }

        protected override bool GetSceneValue()
        {
            return true;
        }

        protected override string GetFavoriteTipMsg()
        {
            return LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess");
        }
    }
}
