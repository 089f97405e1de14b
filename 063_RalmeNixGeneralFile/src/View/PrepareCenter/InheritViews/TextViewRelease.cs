/*
 * Text player views: TextViewRelease adds IRelease by passing Release on to a PubViewModeBase
 * DataContext, and TextViewOther is a member-less subclass of TextView.
 */
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.GeneralFile.ViewModel.PrepareCenter;

namespace RalmeNix.GeneralFile.View.PrepareCenter.InheritViews
{
    /// <summary>
    /// 文本播放视图--发布
    /// </summary>
    public class TextViewRelease : TextView,IRelease
    {
        #region IRelease 成员

        /// <summary>
        /// Silently does nothing unless the DataContext derives from PubViewModeBase.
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
    /// 文本播放视图--其他
    /// </summary>
    public class TextViewOther : TextView
    {

    }
}
