/*
 * Builds the hardware and software rows of an environment-detection window from the static
 * arrResult array, once, when the view model is constructed. The array must be filled before
 * construction and hold at least five states. Indexes 0 to 2 feed the CPU, memory and disk rows,
 * and indexes 3 and 4 feed the system and Office rows. Each group's result area is shown only when
 * one of its rows has a state below 1. With a missing or short array, both areas are collapsed and
 * no rows are added.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using RalmeNix.LaunchMVVM.ViewModel;
using static RalmeNix.PrepareCenter.Language.LanguageFactory;

namespace RalmeNix.PrepareCenter.ViewModel.EnviromentDetect
{
    public class DetectInfoWindowViewModel : ViewModelBase
    {
        #region 环境检测

        private const int MinDetectInfoNum = 5;
        /// <summary>
        /// The array is shared across instances and read only in InitData, so changing it after
        /// construction does not update an existing view model.
        /// </summary>
        public static int[] arrResult;
        private Visibility _hardwareResultVisibility;
        private Visibility _softwareResultVisibility;
        #endregion

        public DetectInfoWindowViewModel()
        {
            InitData();
        }

        /// <summary>
        /// The setter raises change notification only when the value differs, so assigning the same
        /// visibility again does not refresh bindings.
        /// </summary>
        public Visibility HardwareResultVisibility
        {
            get
            {
                return _hardwareResultVisibility;
            }
            set
            {
                if (value != _hardwareResultVisibility)
                {
                    _hardwareResultVisibility = value;

                    base.RaisePropertyChanged("HardwareResultVisibility");
                }
            }
        }

        public Visibility SoftwareResultVisibility
        {
            get
            {
                return _softwareResultVisibility;
            }
            set
            {
                if(value != _softwareResultVisibility)
                {
                    _softwareResultVisibility = value;

                    base.RaisePropertyChanged("SoftwareResultVisibility");
                }
            }
        }

        #region 属性

        private ObservableCollection<DetectInfo> _hardwareInfos;

        public ObservableCollection<DetectInfo> HardwareInfos
        {
            // The getter creates the collection on first access, so bindings and InitData always
            // receive an instance from it.
            get { return _hardwareInfos ?? (_hardwareInfos = new ObservableCollection<DetectInfo>()); }
            set
            {
                if (!value.Equals(_hardwareInfos))
                {
                    _hardwareInfos = value;
                    base.RaisePropertyChanged("HardwareInfos");
                }
            }
        }

        private ObservableCollection<DetectInfo> _softwareInfos;

        public ObservableCollection<DetectInfo> SoftwareInfos
        {
            get { return _softwareInfos ?? (_softwareInfos = new ObservableCollection<DetectInfo>()); }
            set
            {
                if (!value.Equals(_softwareInfos))
                {
                    _softwareInfos = value;
                    base.RaisePropertyChanged("SoftwareInfos");
                }
            }
        }

        #endregion

        private void InitData()
        {
            // With fewer than five results, the indexed reads below could not all be served, so
            // both result areas are hidden and no rows are built.
            if (arrResult == null || !arrResult.Any() || arrResult.Count() < MinDetectInfoNum)
            {
                HardwareResultVisibility = Visibility.Collapsed;
                SoftwareResultVisibility = Visibility.Collapsed;
                return;
            }
            // Clearing first leaves exactly three hardware rows in CPU, memory and disk order.
            HardwareInfos.Clear();
            HardwareInfos.Add(new DetectInfo()
                {
                    ImgSource = "/RalmeNix.PrepareCenter;component/Themes/Default/Image/CPU.png",
                    InfoTooltip = LanguageKeys.PrepareCenter_LowCoreTips,
                    State = arrResult[0]
                });
            HardwareInfos.Add(new DetectInfo()
                {
                    ImgSource = "/RalmeNix.PrepareCenter;component/Themes/Default/Image/Memory.png",
                    InfoTooltip = LanguageKeys.PrepareCenter_LowNeicunTips,
                    State = arrResult[1]
                });
            HardwareInfos.Add(new DetectInfo()
                {
                    ImgSource = "/RalmeNix.PrepareCenter;component/Themes/Default/Image/Disk.png",
                    InfoTooltip = LanguageKeys.PrepareCenter_Limit10G,
                    State = arrResult[2]
                });
            // For example, hardware states {1, 2, 0} give a disk row below 1, so the hardware
            // result is Visible, while {1, 1, 1} collapses it.
            HardwareResultVisibility = HardwareInfos.All(o => o.State >= 1) ? Visibility.Collapsed : Visibility.Visible;

            SoftwareInfos.Clear();
            SoftwareInfos.Add(new DetectInfo()
                {
                    ImgSource = "/RalmeNix.PrepareCenter;component/Themes/Default/Image/System.png",
                    InfoTooltip = LanguageKeys.PrepareCenter_LowSystemVersionTips,
                    State = arrResult[3]
                });
            // A negative Office state selects the NullOffice tooltip, and 0 or above selects the
            // low-version one. For example, -1 picks PrepareCenter_NullOfficeTips and also makes
            // the software result visible.
            SoftwareInfos.Add(new DetectInfo()
                {
                    ImgSource = "/RalmeNix.PrepareCenter;component/Themes/Default/Image/Office.png",
                    InfoTooltip = arrResult[4] < 0 ? LanguageKeys.PrepareCenter_NullOfficeTips : LanguageKeys.PrepareCenter_LowOfficeTips,
                    State = arrResult[4]
                });
            SoftwareResultVisibility = SoftwareInfos.All(o => o.State >= 1) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
