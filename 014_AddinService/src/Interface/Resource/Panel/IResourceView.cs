/*
 * View side of a resource plug-in: it takes its view model as an untyped object and hands back its
 * UserControl. WinForms hosting, resource-part and disposal contracts are inherited.
 */
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using System;
using System.Windows;
using System.Windows.Controls;


namespace AddinService.Interface.Resource.Panel
{
    /// <summary>
    ///     框架Attribute资源视图接口
    /// </summary>
    public interface IResourceView : IWinFormHostable, IResourcePart, IDisposable
    {
        void SetViewModel(object viewModel);

        UserControl GetUIObject();
        //插件提供的UserControl
        // View provided by plug-in
    }
}
