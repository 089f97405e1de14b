using System;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.GeneralFile.View.PrepareCenter.InheritViews;

namespace RalmeNix.GeneralFile.View.PrepareCenter.InheritViews
{
    /// <summary>
    /// 图片播放视图--发布
    /// </summary>
    public class ImagerPalerRelease : ImagePlayerView, IRelease
    {
        #region IRelease 成员

        /// <summary>
        /// Publishing is delegated to the shared view model base; a DataContext of any other type
        /// makes Release do nothing.
        /// </summary>
        public void Release(ResourceInfo resourceInfo)
        {
            if (DataContext is ViewModel.Public.PubViewModeBase)
            {
                (DataContext as ViewModel.Public.PubViewModeBase).Release(resourceInfo);
            }
        }

        #endregion
    }

    /// <summary>
    /// 图片播放视图--其他
    /// </summary>
    [ResourceContract(TypeHot = HotType.Picture,//图片
        UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.All,//全部
        ShowType = ResourceShowType.Show)]
    public class ImagerPalerOther : ImagePlayerView
    {

    }
}
