/*
 * Backs the toolbar that stays on screen during a lesson. It owns one settings object each for
 * pen, eraser, magnifier and spotlight, keeps the three drawing modes mutually exclusive, and
 * persists the settings per portal, port and user in an XML file under the user path. The
 * constructor fixes the file path, user account and portal. Load then copies a matching saved
 * record into the settings objects, and Save writes them back by updating that record or appending
 * a new one. The settings objects are created lazily on first read, so Load and Save never meet a
 * null one.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Xml.Linq;
using AddinService.Enum.TeachCenter;
using static AddinService.Interface.CoreService;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.ViewModel.SubView;

namespace RalmeNix.TeacherCenter.ViewModel.ToolBar
{
    /// <summary>
    /// MiniToolBar类 
    /// 老师端上课后在屏幕上常驻的工具栏
    /// </summary>
    public class MiniToolBarViewModel : ViewModelBase
    {
        /// <summary>
        /// 当前登录门户ip
        /// </summary>
        private readonly PortalSetitingInfo _currentPortal;
        /// <summary>
        /// 工具栏配置文件
        /// </summary>
        private readonly string _toolbarConfigFile;

        /// <summary>
        /// 登录账户
        /// </summary>
        private readonly string _loginUserId;

        //当前笔对象
        private BrushConfigViewModel _brushConfig;

        //当前橡皮擦对象
        private EraserConfigViewModel _eraserConfig;

        //当前放大镜对象
        private MagnifyConfigViewModel _magnifyConfig;

        //当前聚光灯对象
        private SpotLightConfigViewModel _spotlightConfig;

        /// <summary>
        /// 标记，是否开始进入橡皮擦
        /// </summary>
        private bool _isEraserWorking;

        /// <summary>
        /// 标记，是否开始进入画笔状态
        /// </summary>
        private bool _isBrushWorking;

        /// <summary>
        /// 标记，是否开始进入放大镜状态
        /// </summary>
        private bool _isMagnifyWorking;

        private bool _isMoreToolExpand;
        /// <summary>
        /// 是否是小图标模式
        /// </summary>
        private bool _isSmallModel;

        /// <summary>
        /// 手势是否可用
        /// </summary>
        private bool _isHandWriteEnable;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MiniToolBarViewModel()
        {
            // All users share one file, and the records inside it are told apart by portal, port
            // and user id.
            _toolbarConfigFile = SystemConstValue.USER_PATH + "\\toolbar.xml";

            // The account name is read once here, so a later login change doesn't reach Load or
            // Save of this instance.
            _loginUserId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.userAccount;

            // Prefers the portal flagged as last used and falls back to the first in the list.
            // With an empty list the portal stays null and Load does nothing.
            var portalList = BusinessLaunchCommonFactory.GetInstance().
                GetServerConfigService().GetPortalSetitingInfos().ToObservableCollection();
            if (portalList.Any())
            {
                _currentPortal = portalList.FirstOrDefault(p => p.IsLastConfig) ?? portalList[0];
            }
        }

        /// <summary>
        /// 加载用户设置信息
        /// </summary>
        public void Load()
        {
            // Without a saved file or a known portal there is nothing to match, so the current
            // settings stay as they are.
            if (!FileUtils.Exists(_toolbarConfigFile) || _currentPortal == null) return;
            try
            {
                var doc = XElement.Load(_toolbarConfigFile);
                var toolBarInfos = doc.Elements();
                // Because of the break at the end of the loop body, only the first record whose
                // Portal, Port and UserId all match is applied. Records missing any of the three
                // are skipped.
                foreach (var toolBarInfo in toolBarInfos)
                {
                    var xePortal = toolBarInfo.Element("Portal");
                    if (xePortal == null || !Equals(xePortal.Value, _currentPortal.Portal)) continue;

                    var xePort = toolBarInfo.Element("Port");
                    if (xePort == null || !Equals(xePort.Value, _currentPortal.Port)) continue;

                    var xeUserId = toolBarInfo.Element("UserId");
                    if (xeUserId == null || !Equals(_loginUserId, xeUserId.Value)) continue;

                    //高亮设置
                    var xeHilight = toolBarInfo.Element("IsHighlight");
                    // Highlight is applied before the pen colour so that the CurrentColor setter
                    // gives the loaded colour the right alpha, 90 for highlight or 255 otherwise.
                    // Only the text "1" means true.
                    if (xeHilight != null)
                    {
                        BrushConfig.IsHighlight = xeHilight.Value == "1";
                    }

                    //笔模式设置
                    var xeLinemode = toolBarInfo.Element("LineMode");
                    if (xeLinemode != null)
                    {
                        var lineMode = 0;
                        // An unparsable value leaves 0, so the mode falls back to the enum's zero
                        // value.
                        int.TryParse(xeLinemode.Value, out lineMode);
                        BrushConfig.LineMode = (LineModeEnum)lineMode;
                    }

                    //笔颜色设置
                    var xePenColor = toolBarInfo.Element("PenColor");
                    if (xePenColor != null)
                    {
                        // ConvertFromString reads the #AARRGGBB text that Color.ToString writes in
                        // Save. A value it can't parse throws, which leaves the loop through the
                        // catch and keeps the settings applied so far.
                        var penColor = (Color) ColorConverter.ConvertFromString(xePenColor.Value);
                        BrushConfig.CurrentColor = penColor;
                    }

                    //擦除模式
                    var xeIsStroke = toolBarInfo.Element("IsStroke");
                    if (xeIsStroke != null)
                    {
                        EraserConfig.IsStroke = xeIsStroke.Value == "1";
                    }

                    //放大倍数
                    var xeRatio = toolBarInfo.Element("RatioIndex");
                    if (xeRatio != null)
                    {
                        var ratioIndex = 0;
                        int.TryParse(xeRatio.Value, out ratioIndex);
                        // Only indexes 1 to 9 are taken, giving ratios 1.0 to 5.0. A value of 0, a
                        // failed parse or anything larger keeps the current index.
                        if (ratioIndex > 0 && ratioIndex < 10)
                        {
                            MagnifyConfig.CurrentRatioIndex = ratioIndex;
                            // LastWorkedIndex is set too because Save writes that one, not
                            // CurrentRatioIndex.
                            MagnifyConfig.LastWorkedIndex = ratioIndex;
                        }
                    }

                    var xeCurrentShape = toolBarInfo.Element("CurrentShape");
                    if (xeCurrentShape != null)
                    {
                        var currentShape = 0;
                        // As with the line mode, a failed parse sets the enum's zero value. A
                        // changed shape also triggers the spotlight's messenger broadcast.
                        int.TryParse(xeCurrentShape.Value, out currentShape);
                        SpotlightConfig.CurrentShape = (SpotlightShapeEnum)currentShape;
                    }
                    break;
                }

            }
            catch (Exception ex)
            {
                // Any failure, such as malformed XML or an unreadable file, is only logged with
                // its stack trace, and the toolbar keeps whatever was applied before the error.
                Log.Write(Log.LogType.Error, ex.StackTrace, "加载用户工具栏设置信息失败");
            }
        }

        /// <summary>
        /// 保存用户设置
        /// </summary>
        public void Save()
        {
            try
            {
                // A missing file is first created with an empty ToolbarSetInfos root, so the load
                // below has a document to read.
                if (!FileUtils.Exists(_toolbarConfigFile))
                {
                    var info = new XElement("ToolbarSetInfos");
                    info.Save(_toolbarConfigFile);
                }
                var doc = XElement.Load(_toolbarConfigFile);
                var toolBarInfos = doc.Elements();
                // Matching uses the same three keys as Load, so a record saved here is the one
                // Load finds next time.
                foreach (var toolbarInfo in toolBarInfos)
                {
                    var xePortal = toolbarInfo.Element("Portal");
                    if (xePortal == null || !Equals(xePortal.Value, _currentPortal.Portal)) continue;

                    var xePort = toolbarInfo.Element("Port");
                    if (xePort == null || !Equals(xePort.Value, _currentPortal.Port)) continue;

                    var xeUserId = toolbarInfo.Element("UserId");
                    if (xeUserId == null || !Equals(_loginUserId, xeUserId.Value)) continue;

                    //高亮设置
                    toolbarInfo.SetElementValue("IsHighlight", BrushConfig.IsHighlight ? "1" : "0");

                    //笔模式设置
                    toolbarInfo.SetElementValue("LineMode", EnumUtils.EnumToString(BrushConfig.LineMode));

                    //笔颜色设置
                    toolbarInfo.SetElementValue("PenColor", BrushConfig.CurrentColor.ToString());

                    //擦除模式
                    toolbarInfo.SetElementValue("IsStroke", EraserConfig.IsStroke ? "1" : "0");

                    //放大倍数
                    toolbarInfo.SetElementValue("RatioIndex", MagnifyConfig.LastWorkedIndex.ToString());

                    //当前形状
                    toolbarInfo.SetElementValue("CurrentShape", EnumUtils.EnumToString(SpotlightConfig.CurrentShape));

                    // SetElementValue above replaced or created each child of the matching record.
                    // The whole document is written back, and the method returns so that no
                    // duplicate record is appended.
                    doc.Save(_toolbarConfigFile);
                    return;
                }
                // This point is reached only when no record matches. A new ToolbarSetInfo is built
                // with the three keys followed by the same six settings, and the stored ratio is
                // LastWorkedIndex, which can differ from CurrentRatioIndex.
                var element = new XElement("ToolbarSetInfo");
                element.SetElementValue("Portal", _currentPortal.Portal);
                element.SetElementValue("Port", _currentPortal.Port);
                element.SetElementValue("UserId", _loginUserId);

                //高亮设置
                element.SetElementValue("IsHighlight", BrushConfig.IsHighlight ? "1" : "0");

                //笔模式设置
                element.SetElementValue("LineMode", EnumUtils.EnumToString(BrushConfig.LineMode));

                //笔颜色设置
                element.SetElementValue("PenColor", BrushConfig.CurrentColor.ToString());

                //擦除模式
                element.SetElementValue("IsStroke", EraserConfig.IsStroke ? "1" : "0");

                //放大倍数
                element.SetElementValue("RatioIndex", MagnifyConfig.LastWorkedIndex.ToString());

                //当前形状
                element.SetElementValue("CurrentShape", EnumUtils.EnumToString(SpotlightConfig.CurrentShape));

                // The new record goes at the end of the root, after any records of other portals
                // or users.
                doc.Add(element);
                doc.Save(_toolbarConfigFile);
            }
            catch (Exception ex)
            {
                // Save failures are logged in the same way as in Load, so the caller gets no
                // exception.
                Log.Write(Log.LogType.Error, ex.StackTrace, "保存用户工具栏设置信息失败");
            }
        }
        #region 属性

        /// <summary>
        /// 当前笔对象
        /// </summary>
        public BrushConfigViewModel BrushConfig
        {
            // The object is created on first read and then reused. Assigning the same instance
            // raises nothing, and assigning null makes the next read create a fresh object.
            get { return _brushConfig ?? (_brushConfig = new BrushConfigViewModel()); }
            set
            {
                if (_brushConfig == value) return;
                _brushConfig = value;
                RaisePropertyChanged("BrushConfig");
            }
        }

        /// <summary>
        /// 当前橡皮擦对象
        /// </summary>
        public EraserConfigViewModel EraserConfig
        {
            get { return _eraserConfig ?? (_eraserConfig = new EraserConfigViewModel()); }
            set
            {
                if (_eraserConfig == value) return;
                _eraserConfig = value;
                RaisePropertyChanged("EraserConfig");
            }
        }

        /// <summary>
        /// 当前放大镜对象
        /// </summary>
        public MagnifyConfigViewModel MagnifyConfig
        {
            get { return _magnifyConfig ?? (_magnifyConfig = new MagnifyConfigViewModel()); }
            set
            {
                if (_magnifyConfig == value) return;
                _magnifyConfig = value;
                RaisePropertyChanged("MagnifyConfig");
            }
        }

        /// <summary>
        /// 当前聚光灯对象
        /// </summary>
        public SpotLightConfigViewModel SpotlightConfig
        {
            get { return _spotlightConfig ?? (_spotlightConfig = new SpotLightConfigViewModel()); }
            set
            {
                if (_spotlightConfig == value) return;
                _spotlightConfig = value;
                RaisePropertyChanged("SpotlightConfig");
            }
        }

        /// <summary>
        /// 是否开始擦除状态
        /// </summary>
        public bool IsEraserWorking
        {
            get { return _isEraserWorking; }
            set
            {
                if (_isEraserWorking == value) return;
                _isEraserWorking = value;
                RaisePropertyChanged("IsEraserWorking");
                // Turning one of the three working modes on switches the other two off through
                // their own setters, which raise their own notifications. Turning a mode off
                // leaves the others alone, so these nested calls stop after one level.
                if (_isEraserWorking)
                {
                    if (IsBrushWorking)
                    {
                        IsBrushWorking = false;
                    }
                    if (IsMagnifyWorking)
                    {
                        IsMagnifyWorking = false;
                    }
                }
            }
        }

        /// <summary>
        /// 是否开始画笔状态
        /// </summary>
        public bool IsBrushWorking
        {
            get { return _isBrushWorking; }
            set
            {
                if (_isBrushWorking == value) return;
                _isBrushWorking = value;
                RaisePropertyChanged("IsBrushWorking");
                // This is the same exclusion as for the eraser. For example, with the eraser on,
                // enabling the brush sets IsEraserWorking to false, which raises IsEraserWorking
                // and cascades no further.
                if (_isBrushWorking)
                {
                    if (IsEraserWorking)
                    {
                        IsEraserWorking = false;
                    }
                    if (IsMagnifyWorking)
                    {
                        IsMagnifyWorking = false;
                    }
                }
            }
        }

        /// <summary>
        /// 是否开始放大镜状态
        /// </summary>
        public bool IsMagnifyWorking
        {
            get { return _isMagnifyWorking; }
            set
            {
                if (_isMagnifyWorking == value) return;
                _isMagnifyWorking = value;
                RaisePropertyChanged("IsMagnifyWorking");
                // Completes the three-way exclusion. All three being false is allowed, so it is
                // possible for no tool to be active.
                if (_isMagnifyWorking)
                {
                    if (IsEraserWorking)
                    {
                        IsEraserWorking = false;
                    }
                    if (IsBrushWorking)
                    {
                        IsBrushWorking = false;
                    }
                }
            }
        }

        /// <summary>
        /// 是否是显示更多其他工具
        /// </summary>
        public bool IsMoreToolExpand
        {
            get { return _isMoreToolExpand; }
            set
            {
                if (_isMoreToolExpand == value) return;
                _isMoreToolExpand = value;
                RaisePropertyChanged("IsMoreToolExpand");
            }
        }

        /// <summary>
        /// 是否是小图标模式
        /// </summary>
        public bool IsSmallModel
        {
            get { return _isSmallModel; }
            set
            {
                if (_isSmallModel == value) return;
                // The global teaching config is written before the local field, so code that reads
                // that config already sees the new mode when the notification fires.
                TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.IsSmallModel = value;
                _isSmallModel = value;
                RaisePropertyChanged("IsSmallModel");
            }
        }

        /// <summary>
        /// 实物展台是否可用
        /// </summary>
        public bool IsScanCaptureEnable
        {
            get
            {
                // The value is asked for again on every read, with no caching. The setter discards
                // values, so a binding can't change it.
                return CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.GeneralFile.IGeneralFileServiceFactory>()
                    .ScanCaptureService.Check();
            }
            set
            {
                
            }
        }

        /// <summary>
        /// 手势批注是否可用
        /// </summary>
        public bool IsHandWriteEnable
        {
            get
            {
                // Only a positive result is cached. While the check returns false it is repeated
                // on every read, and once it returns true it isn't asked again.
                if (!_isHandWriteEnable)
                {
                    _isHandWriteEnable = GeneralFileFactory.GetHandWriteCheck().Check();
                }
                return _isHandWriteEnable;
            }
            set
            {

            }
        }
        #endregion
    }
}
