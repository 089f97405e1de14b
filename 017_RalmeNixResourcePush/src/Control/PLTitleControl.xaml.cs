/*
 * Code-behind for a title control whose resource icon opens the icon's Resource through the
 * teach-center service's LoadMedia, with no student id. Content type "20" opens in the mind-map
 * version, and every other type opens in the full version.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.Core;
using AddinService.Interface.TeachCenter;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.UIResources.Controls;


namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// PLTitleControl.xaml 的交互逻辑
    /// </summary>
    public partial class PLTitleControl : UserControl
    {
        public PLTitleControl()
        {
            InitializeComponent();
        }

       
        private void AiIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var icon = sender as AiIcon;
            if (icon == null || icon.DataContext == null)
            {
                return;
            }
            // Despite the variable name, the DataContext must be a Resource. Any other object is
            // ignored.
            var resultPicList = icon.DataContext as Resource;
            if (resultPicList == null)
            {
                return;
            }
            
            if (resultPicList.contentType == "20")
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resultPicList, ResourceShowType.MIND_MAP_VERSION,
                             null, ResourceJoint.MIND_MAP_VIEW);
            }
            else
            {
                // icon.DataContext is the same object as resultPicList, already confirmed to be a
                // Resource.
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(icon.DataContext, ResourceShowType.FULL_VERSION,
                    null, ResourceJoint.MIND_MAP_VIEW);
            }
        }
    }
}
