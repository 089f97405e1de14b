/*
 * Provides a simpler release panel that binds the whole class list to a selector and offers
 * submit, cancel and, for one hot type, save. Save and submit both go to the base SumbitMethod,
 * with true for save and false for submit.
 */
using System.Collections.Generic;
using AddinService.EventHandler.Resource;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.UIResources.Enums;
using AddinService.Enum.Resource;
using UIResourcesLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;

namespace RalmeNix.CommonUIControl.ReleaseControl
{
    /// <summary>
    /// Interaction logic for ReleaseUserControl.xaml
    /// </summary>
    public partial class ReleaseUserControl : ReleaseControlBase
    {
        /// <summary>
        /// The save button is made visible only for HT_VIDEO_PKCOMPETITION. The method returns true
        /// in every case, so this check never stops the panel from showing.
        /// </summary>
        protected override bool ShowBeforeCheck()
        {
            if (SourceHotType == HotType.HT_VIDEO_PKCOMPETITION)
            {
                BtnSave.Visibility = System.Windows.Visibility.Visible;
            }
            return true;
        }

        protected override void SetUiBinding(List<ReleaseClass> publishClasses)
        {
            // The full list is bound as is; unlike PushControl, no single class is picked here.
            CbPubClass.ItemsSource = publishClasses;
        }

        public ReleaseUserControl()
        {
            InitializeComponent();
        }

        private void GroupWithTask_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // If the selection is cleared, it is forced back to the first item so the group choice
            // never stays empty.
            if (GroupWithTask.SelectedIndex < 0) GroupWithTask.SelectedIndex = 0;
        }

        private void BtnSave_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            SumbitMethod(true);
        }

        private void BtnSubmit_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            SumbitMethod(false);
        }

        private void BtnCancel_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            OnClose();
        }

    }
}
