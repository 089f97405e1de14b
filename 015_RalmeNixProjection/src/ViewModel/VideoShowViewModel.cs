/*
 * Holds the current student's UserInfo and DataSession as plain auto-properties on a
 * ViewModelBase, with no logic and no change notification raised by these setters.
 */
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;
using static RalmeNix.Projection.Utils.DecodeOut;
using RalmeNix.Projection.View;
using RalmeNix.Projection.Service;
using System.Windows;
using System.Windows.Controls;
using AddinService.Message;
using MelroRex.LaunchUtils;

namespace RalmeNix.Projection.ViewModel
{
    public class VideoShowViewModel : ViewModelBase
    {
        public UserInfo CurrentUserInfo { get; set; }
        public DataSession Session { get; set; }

        public VideoShowViewModel()
        {
        }
    }
}
