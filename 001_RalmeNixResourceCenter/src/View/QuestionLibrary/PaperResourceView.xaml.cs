/*
 * Shows the paper resource list, with a split button offering manual and smart paper creation. The
 * constructor hides the scene and type filters, fills the split button, and subscribes to the
 * create-paper message. Each time that message arrives, the button's items are rebuilt so their
 * order reflects the current user setting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Language;
using RalmeNix.ResourceCenter.Public;
using RalmeNix.ResourceCenter.ViewModel;

namespace RalmeNix.ResourceCenter.View.QuestionLibrary
{
	/// <summary>
	/// PaperResourceView.xaml 的交互逻辑
	/// </summary>
    public partial class PaperResourceView : UserControl
    {
        public PaperResourceView()
        {
            InitializeComponent();
            ScreenControl.gridScene.Visibility = Visibility.Collapsed;
            ScreenControl.gridType.Visibility = Visibility.Collapsed;
	        ShowOrganizePapersBtn();
            // Registers this instance as the recipient of the create-paper message, so
            // OnCreatePaper runs each time that message is sent.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                .Register(AddinService.Message.PaperMsg.MSG_CREATEPAPER, OnCreatePaper, this);
        }

        /// <summary>
        /// Detaches SplitBtn from the lay panel, clears it, refills it, and re-adds it. Because Add
        /// puts the button back at the end of the panel's children, column 4 is set again
        /// afterwards.
        /// </summary>
        private void OnCreatePaper()
        {
            this.lay.Children.Remove(this.SplitBtn);
            this.SplitBtn.Items.Clear();
            ShowOrganizePapersBtn();
            this.lay.Children.Add(this.SplitBtn);
            Grid.SetColumn(SplitBtn, 4);
        }

	    private void PaperResourceView_OnLoaded(object sender, RoutedEventArgs e)
	    {
            NewResourceViewModel viewModel = this.DataContext as NewResourceViewModel;
            if (viewModel != null)
            {
                viewModel.OwnWindowService = new GetOwnWindowService(this);
            }
	    }

        public string GetTabItemNo { get { return "6"; } }

	    private void ShowOrganizePapersBtn()
	    {
	        // The user setting "NewPaperMode" defaults to "0" when absent. Any value other than
	        // "1" gives the default order.
	        string mode = UserDataFileHelper.ReadUserDataFile("NewPaperMode", "0");
            RalmeNix.UIResources.Controls.AiButton btnNewPaper = new UIResources.Controls.AiButton() { Text = LanguageFactory.LanguageKeys.ResourceCenter_ManualOrganizePapers };
            // The command paths are bindings, not direct references. They resolve against whatever
            // DataContext each button inherits once placed in the tree.
            btnNewPaper.SetBinding(RalmeNix.UIResources.Controls.AiButton.CommandProperty,new Binding("CreateNewResourceCommand"));
	        RalmeNix.UIResources.Controls.AiButton btnSmartPaper = new UIResources.Controls.AiButton() { Text = LanguageFactory.LanguageKeys.ResourceCenter_SmartOrganizePapers };
	        btnSmartPaper.SetBinding(RalmeNix.UIResources.Controls.AiButton.CommandProperty,new Binding("SmartOrganizePapersCommand"));
            UIResources.Controls.AiSpliteButtonItem itemDefaultPaper = new UIResources.Controls.AiSpliteButtonItem() { Content = btnNewPaper };
	        UIResources.Controls.AiSpliteButtonItem itemNewPaper = new UIResources.Controls.AiSpliteButtonItem() { Content = btnSmartPaper };
            // With mode "1", the smart option is added first and the manual option second. For
            // example, "0" or a missing setting puts the manual option first.
            if (mode.Equals("1"))
            {
                this.SplitBtn.Items.Add(itemNewPaper);
                this.SplitBtn.Items.Add(itemDefaultPaper);
            }
            else
            {
                this.SplitBtn.Items.Add(itemDefaultPaper);
                this.SplitBtn.Items.Add(itemNewPaper);
            }
	    }
	}
}
