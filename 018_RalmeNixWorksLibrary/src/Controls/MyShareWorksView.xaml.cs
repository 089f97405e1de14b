/*
 * Code-behind for the shared works list. It keeps the view model's SelectNum in step with checkbox
 * events. It also opens a work's details when its name is clicked and fetches more results when
 * the scroll view pages. Select-all sets every item and puts the count to the list size, and
 * clearing it resets both; a single checkbox changes the count by one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using RalmeNix.JsonModel.WorksLibrary;
using Microsoft.Win32;
using RalmeNix.UIResources.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core.Interface.Message;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using System.Windows.Threading;
using System.Windows.Markup;
using Newtonsoft.Json;
using RalmeNix.UIResources.Language;
using RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog;
using RalmeNix.WorksLibrary.View;
using RalmeNix.WorksLibrary.ViewModel;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// MyShareWorksView.xaml 的交互逻辑
    /// </summary>
    public partial class MyShareWorksView : UserControl
    {
        public MyShareWorksViewModel ViewModel
        {
            get { return DataContext as MyShareWorksViewModel; }
            set { DataContext = value; }
        }

        public MyShareWorksView()
        {
            InitializeComponent();
            if (null == ViewModel)
            {
                ViewModel = new MyShareWorksViewModel(null);
                // The window service wraps this control and is attached only when the view model
                // is created here.
                ViewModel.OwnWindowService = new LaunchMVVM.ViewModel.GetOwnWindowService(this);
            }
        }

        private void isAll_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Catalog2Picture item in this.ViewModel.SharePicList)
            {
                item.IsSelected = true;
            }
            // After the loop the count is set directly to the list size instead of being
            // accumulated.
            this.ViewModel.SelectNum = this.ViewModel.SharePicList.Count();
        }

        private void isAll_Unchecked(object sender, RoutedEventArgs e)
        {
            foreach (Catalog2Picture item in this.ViewModel.SharePicList)
            {
                item.IsSelected = false;
            }
            this.ViewModel.SelectNum = 0;
        }

        private void AiCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The counter is not clamped; it stays right only while each Checked event is paired
            // with an Unchecked event.
            this.ViewModel.SelectNum++;
        }

        private void AiCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.ViewModel.SelectNum--;
        }

        private void SharePicName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as AiTextBlock;
            if (null != textBlock)
            {
                // If the text block's DataContext is not a Catalog2Picture, work is null and still
                // goes to OpenWorksInfo.
                var work = textBlock.DataContext as Catalog2Picture;
                ViewModel.OpenWorksInfo(work);
            }
        }
        private void sv_OnEventPaging(RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter.EventShowMoreArg e)
        {
            // Each paging event from the scroll view runs SearchResource to load more results.
            ViewModel.SearchResource();
        }

    }
}
