/*
 * Sets up the new-resource view model for HotType.GeoPanel resources. Its create command passes
 * that type to CreateResource, the type filter narrows a result model to one file type code, and
 * the favorite tip comes from the language key ResourceCenter_FavoriteToGroPanel.
 */
using AddinService.Enum.Resource;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.ResourceCenter.ViewModel.SubjectTool
{
    public class GeometryDrawPanelItemViewModel : NewResourceViewModel
    {
        protected override void CreateNewResourceCommandExecute()
        {
            CreateResource(HotType.GeoPanel);
        }

        /// <summary>
        /// 修改资源类型.
        /// </summary>
        /// <param name="resultModel"></param>
        protected override void ModifyResourceType(RalmeNix.ResourceCenter.Controls.ResultModel resultModel)
        {
            if (resultModel == null)
                return;

            // A null model is ignored; otherwise any existing list is replaced by one that holds
            // only this code.
            resultModel.FileTypeValueList = new System.Collections.Generic.List<string>();
            resultModel.FileTypeValueList.Add("CNBJTW0100SKETCHPAD");
        }

        protected override string GetFavoriteTipMsg()
        {
            return LanguageFactory.GetStringByKey("ResourceCenter_FavoriteToGroPanel");
        }
    }
}
