/*
 * Hosts the formula editor as a resource view for the show types and environments listed in its
 * attributes. The host passes in a view model through SetViewModel, which hands it the edit
 * control, binds it, and then either starts a blank formula or loads the first stored geometric
 * image. On load, the view checks the network and then runs a ScienceWordHelper check on the view
 * model's resource info. Capture calls from the host are forwarded to the edit control, and
 * property edits mark the view model as edited.
 */
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.Formula.Controls;
using RalmeNix.Formula.ViewModel;
using System.Windows.Controls;
using AddinService;
using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.PropertyControl;
using System;
using System.IO;
using AddinService.Utils;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;


namespace RalmeNix.Formula.View
{
    [ResourceContract(ShowType = ResourceShowType.Full, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(ShowType = ResourceShowType.Window, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Courseware)]
    [ResourceContract(ShowType = ResourceShowType.Default, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.PrepareCenter)]
    [ResourceContract(ShowType = ResourceShowType.Video, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Prepare)]
    [ResourceContract(ShowType = ResourceShowType.Normal, TypeHot = HotType.FormulaEditor, UsageEnvironment = ResourceEnvironment.Player)]
    public partial class FormulaEditView : UserControl, IResourceView
    {
        public FormulaEditViewModel ViewModel { get; set; }

        #region 构造

        public FormulaEditView()
        {
            InitializeComponent();
            Loaded+=FormulaEditView_Loaded;
        }

        private void FormulaEditView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // ViewModel is dereferenced without a null check, so SetViewModel must have supplied a
            // FormulaEditViewModel before the control loads. With no network, the check is
            // skipped.
            if (ScienceWordHelper.CheckNetwork() == false) return;
            ScienceWordHelper.Check(ViewModel._resourceInfo);
        }

        public void SetViewModel(object viewModel)
        {
            // Any other object type leaves ViewModel null, and the method returns before it
            // touches the control or the DataContext.
            ViewModel = viewModel as FormulaEditViewModel;
            if (ViewModel == null) return;
            ViewModel.SetEdit(MyFormulaEditControl);
            DataContext = ViewModel;
            // A null or empty FormulaId means a new formula. Otherwise the stored file is loaded,
            // but only when the image list is non-null, non-empty and has a non-null first entry;
            // in every other case the control is left untouched.
            if (String.IsNullOrEmpty(ViewModel.FormulaId))
            {
                MyFormulaEditControl.New(FormulaType.Normal);
            }
            else
            {
                if (ViewModel.DesignModel.geometricImageList != null)
                    if (ViewModel.DesignModel.geometricImageList.Count > 0 && ViewModel.DesignModel.geometricImageList[0] != null)
                    {
                        // The source file 016's flow downloaded (FormulaDetailConverter's Uri, made local); the board's path is the server's.
                        var uri = ViewModel._resourceInfo.UriInfo;
                        MyFormulaEditControl.LoadFile(uri != null && File.Exists(uri.Uri) ? uri.Uri : ViewModel.DesignModel.geometricImageList[0].sourceFilePath, FormulaType.Normal);
                    }
            }
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        public void Dispose()
        {
            // Clearing ViewModel first turns the property-changed handler into a no-op for any
            // event that arrives after disposal.
            ViewModel = null;
            MyFormulaEditControl.Dispose();
        }

        public bool IsWinFormHostable()
        {
            return true;
        }

        public void ShadowedWinForm(bool needCapture)
        {
            // The flag is passed through unchanged, and UnShadowedWinForm undoes the capture
            // through the same edit control.
            MyFormulaEditControl.CaptureImage(needCapture);
        }

        public void UnShadowedWinForm()
        {
            MyFormulaEditControl.UnCaptureImage();
        }

        #endregion

        void PropControl_OnResourcePropertyChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs> e)
        {
            // Any property change raised by the property control marks the view model as edited,
            // whatever the property.
            if (ViewModel!=null)
            {
                ViewModel.HaveEdited = true;
            }
        }
    }
}
