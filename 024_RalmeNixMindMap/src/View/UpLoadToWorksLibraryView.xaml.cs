/*
 * Dialog for uploading a packaged mind map, given by zip path, MD5 code and title, to a class's
 * works library. The constructor hands the package info to a new UpLoadToWorksLibraryViewModel and
 * binds it. Clicking a class radio loads that class's library catalog; clicking a catalog tree
 * item expands it and toggles its selection, while catalog radios report checked and unchecked
 * items to the view model. OK shows a success popup only when UpLoad returns true, and Cancel
 * raises CloseEvent so the host closes the dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.MindMap.ViewModel;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.MindMap.View
{
    /// <summary>
    /// UpLoadToWorksLibraryView.xaml 的交互逻辑
    /// </summary>
    public partial class UpLoadToWorksLibraryView:IResourceClose
    {
        private readonly UpLoadToWorksLibraryViewModel _upLoadToWorksLibraryViewModel;
        public UpLoadToWorksLibraryView(string zipPath, string md5Code, string title)
        {
            InitializeComponent();
            _upLoadToWorksLibraryViewModel = new UpLoadToWorksLibraryViewModel();
            _upLoadToWorksLibraryViewModel.SetPackageInfo(zipPath,md5Code,title);
            this.DataContext = _upLoadToWorksLibraryViewModel;
        }

        /// <summary>
        /// Each class radio's DataContext is a TeachClassInfo; any other sender or data context is
        /// ignored.
        /// </summary>
        private void RbClass_OnClick(object sender, RoutedEventArgs e)
        {
            var obj = sender as RadioButton;
            if (obj == null)
            {
                return;
            }

            var childItem = obj.DataContext as TeachClassInfo;
            if (childItem == null)
            {
                return;
            }
            // Called on every click, including a click on the class that is already chosen.
            _upLoadToWorksLibraryViewModel.InitLibrary(childItem.classId);
        }

        private void UpLoadToWorksLibraryView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Set before Loaded so the view model has its window service while loading.
            _upLoadToWorksLibraryViewModel.OwnWindowService = new GetOwnWindowService(this);
            _upLoadToWorksLibraryViewModel.Loaded();
        }

        #region IResourceClose

        /// <summary>
        /// 关闭事件处理委托
        /// </summary>
        public event CloseEventHandler CloseEvent;
        private void OnClose()
        {
            // With no handler attached, cancelling does nothing.
            if (CloseEvent != null) CloseEvent(this);
        }

        /// <summary>
        /// 关系打开的窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {       
        }
        #endregion

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // On failure nothing is shown here and the dialog stays open; on success the popup
            // appears but this handler does not close the dialog.
            if (_upLoadToWorksLibraryViewModel.UpLoad())
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileImportSucceed"), true);
            }
        }

        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            OnClose();
        }

        private void SelectShareCatalogTree_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element hit, such as a text block in the item
            // template, whose DataContext is the catalog item it belongs to.
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
            {
                return;
            }

            var folderGalleryLevlInfo = originalSource.DataContext as ClassGalleryLevelInfo;

            if (folderGalleryLevlInfo == null)
            {
                return;
            }

            // Only items with children are expanded; a leaf item just has its selection toggled.
            if (!CollectionUtils.IsEmpty(folderGalleryLevlInfo.ChildLevelList))
            {
                folderGalleryLevlInfo.IsExpanded = true;
            }
            // Each click flips the state, so a second click on the same item deselects it.
            folderGalleryLevlInfo.IsSelected = !folderGalleryLevlInfo.IsSelected;
        }

        private void RbCatalogSelect_OnChecked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the catalog radio whose state changed, so its own catalog item is
            // passed on.
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
            {
                return;
            }

            var checkInfo = originalSource.DataContext as ClassGalleryLevelInfo;

            if (checkInfo == null)
            {
                return;
            }
            _upLoadToWorksLibraryViewModel.CatalogSelecte(checkInfo);
        }

        /// <summary>
        /// If these radios share a group, checking one unchecks another, so the view model gets
        /// CatalogUnSelecte for the old item and CatalogSelecte for the new one.
        /// </summary>
        private void RbCatalogSelect_OnUnchecked(object sender, RoutedEventArgs e)
        {

            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
            {
                return;
            }

            var checkInfo = originalSource.DataContext as ClassGalleryLevelInfo;

            if (checkInfo == null)
            {
                return;
            }
            _upLoadToWorksLibraryViewModel.CatalogUnSelecte(checkInfo);
        }
    }
}
