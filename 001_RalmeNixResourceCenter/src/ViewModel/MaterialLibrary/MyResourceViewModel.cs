/*
 * Specializes the shared resource search for the user's own resources. The filter model starts
 * with HasMy false, and an "all" file-type selection is rewritten to one fixed type code. Scene
 * selections are cleared, and the request is flagged with myResource "1". The base class calls
 * these overrides while it builds a search, and ItemSelected simply reruns that search.
 */
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.ResourceCenter.Controls;
using System.Collections.Generic;
using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;

namespace RalmeNix.ResourceCenter.ViewModel.MaterialLibrary
{
    public class MyResourceViewModel : NewResourceViewModel
    {
        public override ScreenControlModel ScreenControlModel
        {
            get
            {
                // Created on first read with HasMy false; a later set replaces it and notifies the
                // view.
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
            // The swap happens only when "all" is the first entry, and the Count check skips an
            // empty list. Example: ["all"] becomes ["CNBJTW0100000000011"], while ["x","all"]
            // passes through unchanged.
            if (resultModel.FileTypeValueList.Count > 0 && resultModel.FileTypeValueList[0].Equals("all"))
            {
                resultModel.FileTypeValueList.Remove("all");
                resultModel.FileTypeValueList.Add("CNBJTW0100000000011");
            }
            resultModel.SceneValueList = new List<string>();
        }

        protected override void ModifyReq(ISearchResourcesBase req)
        {
            req.myResource = "1";
        }

        /// <summary>
        /// 类目概况条目选中事件
        /// </summary>
        public void ItemSelected()
        {
            SearchCommand.Execute(null);
        }

        protected override bool GetFileType()
        {
            return true;
        }
    }
}
