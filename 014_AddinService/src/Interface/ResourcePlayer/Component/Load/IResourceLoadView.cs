/*
 * Loading-indicator view: it hands out its UserControl and takes its view model as an untyped
 * object, like IResourceView.
 */
using System;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;

namespace AddinService.Interface.ResourcePlayer.Component.Load
{
    /// <summary>
    ///     资源播放器加载提示文字view
    /// </summary>
    public interface IResourceLoadView: IResourcePart, IDisposable
    {
        UserControl GetUIObject();
        void SetViewModel(object viewModel);
    }
}
