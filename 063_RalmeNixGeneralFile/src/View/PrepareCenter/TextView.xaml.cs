/*
 * Shows a TextViewModel and reports user edits to it. SetViewModel binds the model, runs its
 * LoadedCommand and locks the property panel when PropertiesCanEdit is false. After that, a
 * changed resource property or a text change sets HaveEdit on a PubViewModeBase DataContext. The
 * first text change raised while the control is loaded is skipped, so only later ones count as
 * edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.GeneralFile.ViewModel.Public;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.Resource.Other;

namespace RalmeNix.GeneralFile.View.PrepareCenter
{
    /// <summary>
    /// TextView.xaml 的交互逻辑
    /// </summary>
    public partial class TextView : UserControl, IResourceView
    {
        #region var

        private TextViewModel _textViewModel;

        #endregion

        #region constructor

        public TextView()
        {
            this.InitializeComponent();
            
        }

        #endregion

        #region interface

        public void Dispose()
        {
        }

        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Any other view model type leaves the field null and the control untouched, with no
            // DataContext assigned.
            _textViewModel = viewModel as TextViewModel;
            if (_textViewModel != null)
            {
                this.DataContext = _textViewModel;
                // LoadedCommand runs only after DataContext is assigned, so the model is already
                // bound when it executes.
                _textViewModel.LoadedCommand.Execute(null);
                if (_textViewModel!=null && !_textViewModel.PropertiesCanEdit)
                {
                    ResourcePro.IsEditable = false;
                }
            }
       
        }

        public UserControl GetUIObject()
        {
            return this;
        }
        #endregion
        private void ResourcePro_ResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.Resource.ResourcePropertyChangedEventArgs> e)
        {
            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }
        /// <summary>
        /// Cleared by the first TextChanged that arrives once IsLoaded is true; changes raised
        /// before loading neither count as edits nor clear it.
        /// </summary>
        bool firstLoad = true;

        private void TextContent_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                return;
            }
            if(firstLoad)
            {
                firstLoad = false;
                return;
            }

            if (this.DataContext is RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase)
            {
                (this.DataContext as RalmeNix.GeneralFile.ViewModel.Public.PubViewModeBase).HaveEdit = true;
            }
        }
    }
}
