/*
 * Binds any non-null view model as DataContext and marks a PubViewModeBase DataContext edited when
 * a resource property changes. The property panel is locked only for a ZHtmlViewModel whose
 * PropertiesCanEdit is false; other model types bind but keep it editable. Dispose tears down the
 * WebKit element.
 */
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using Application = System.Windows.Application;
using Size = System.Windows.Size;
using System.Windows.Threading;

namespace RalmeNix.GeneralFile.View.Public
{
    /// <summary>
    /// ZHtmlView.xaml 的交互逻辑
    /// </summary>
    public partial class ZHtmlView : UserControl, IResourceView
    {
        public ZHtmlView()
        {
            InitializeComponent();
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // A null model returns before DataContext is touched, leaving any earlier binding in
            // place.
            if (viewModel == null)
            {
                return;
            }
            DataContext = viewModel;
            if ((viewModel is GeneralFile.ViewModel.Public.ZHtmlViewModel) && (!(viewModel as GeneralFile.ViewModel.Public.ZHtmlViewModel).PropertiesCanEdit))
            {
                ResourcePro.IsEditable = false;
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }

        public void Dispose()
        {
            // WebKit is disposed inside DispatcherUtils.Invoke rather than directly on the calling
            // thread.
            MelroRex.LaunchUtils.DispatcherUtils.Invoke(delegate
            {
                WebKit.Dispose();
            });
        }
    }
}
