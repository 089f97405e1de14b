/*
 * Shows a resource in the teaching setting, given one of three inputs: a meta type, a user control
 * with a title, or a resource object. Show and ShowAsDialog pass a resource object to a new
 * ResourcePlayerPrepareService in the Player environment, whose flow fetches it. A meta type or
 * user control goes straight into a parentless ResouceWindow holding a ResoucePanelForPrepareView.
 * ShowAsUserControl returns a panel view instead of a window; for objects it converts the resource
 * and picks an audio panel for MP3 or Music. Windows are not counted here, so GetWinCount returns
 * 0.
 */
using AddinService.EventArgs.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourceFlow;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.ResourcePlayer.View;
using RalmeNix.ResourcePlayer.View.Panels;
using System.Windows;
using System.Windows.Controls;


namespace RalmeNix.ResourcePlayer.Services
{
    class ResourcePlayerTeachService : AddinService.Interface.ResourcePlayer.Service.IResourcePlayerService
    {
        /// <summary>
        /// _userControl is set only by the user control constructor, and
        /// _resourceInfo.ResourceDetails only by the object constructor; IsResourceObject tells the
        /// cases apart from these two.
        /// </summary>
        private readonly UserControl _userControl;
        private readonly ResourceInfo _resourceInfo;
        /// <summary>
        /// Set to true by both the meta type and the user control constructors, and passed on to
        /// every panel.
        /// </summary>
        private readonly bool _isMetaType;
        /// <summary>
        /// When true, the delegated flow uses ResourceFlowEnum.Cache instead of Default, and the
        /// panels receive the flag.
        /// </summary>
        private bool _isJustFile;

        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="resourceMetaType"></param>
        /// <param name="reserve"></param>
        public ResourcePlayerTeachService(ResourceMetaType resourceMetaType, object reserve = null)
        {
            // Builds the full resource info from the meta type, so no flow is needed.
            _isMetaType = true;
            _resourceInfo = new ResourceInfo
            {
                TypeInfo = new ResourceTypeInfo
                {
                    TypeFile = resourceMetaType.TypeFormat,
                    TypeHot = resourceMetaType.TypeHot
                },
                UsageEnvironment = resourceMetaType.UageEnvironment,
                ShowType = resourceMetaType.ShowType,
                AddInfo = new ResourceAddInfo
                {
                    Reserve = reserve
                }
            };
        }

        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="userControl"></param>
        /// <param name="uageEnvironment"></param>
        /// <param name="reserve"></param>
        public ResourcePlayerTeachService(UserControl userControl, ResourceEnvironment uageEnvironment, string title, object reserve = null)
        {
            // Leaves the type info empty and marks the instance as a meta type, like the meta type
            // constructor.
            _userControl = userControl;
            _isMetaType = true;
            _resourceInfo = new ResourceInfo
            {
                TypeInfo = new ResourceTypeInfo(),
                UsageEnvironment = uageEnvironment,
                AddInfo = new ResourceAddInfo
                {
                    Reserve = reserve
                },
                Title = title
            };
        }


        /// <summary>
        /// 资源播放需要资源购买的校验
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="uageEnvironment"></param>
        /// <param name="resourceShowType"></param>
        /// <param name="isJustFile"></param>
        /// <param name="reserve"></param>
        public ResourcePlayerTeachService(object resource, ResourceEnvironment uageEnvironment,
            ResourceShowType resourceShowType = ResourceShowType.VCP, object reserve = null, bool isJustFile = false)
        {
            // Keeps the raw resource in ResourceDetails for later conversion by a flow or by
            // ShowAsUserControl.
            _isMetaType = false;
            _resourceInfo = new ResourceInfo
            {
                TypeInfo = new ResourceTypeInfo(),
                UsageEnvironment = uageEnvironment,
                ShowType = resourceShowType,
                AddInfo = new ResourceAddInfo
                {
                    Reserve = reserve
                },
                ResourceDetails = resource
            };
            _isJustFile = isJustFile;
        }

        /// <summary>
        /// 非对话框模式
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="completedEventHandler"></param>
        /// <param name="joint"></param>
        /// <param name="level"></param>
        public void Show(Window parentWindow, ResourceCompletedEventHandler completedEventHandler , ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free)
        {
            // The window of ShowAsDialog, without waiting for it to close.
            if (IsResourceObject)
            {
                // The caller's completion handler is passed through to the delegated service's
                // flow.
                GetPlayerWindowService().Show(parentWindow, completedEventHandler, joint, level);
                return;
            }
            GetResourceWindow(joint, level).Show();
        }

        /// <summary>
        /// 对话框模式
        /// </summary>
        /// <param name="parentWindow"></param>
        /// <param name="joint"></param>
        /// <param name="level"></param>
        /// <param name="isFullScreen"></param>
        public void ShowAsDialog(Window parentWindow, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free, bool isFullScreen = false)
        {
            if (IsResourceObject)
            {
                GetPlayerWindowService().ShowAsDialog(parentWindow, joint, level, isFullScreen);
                return;
            }
            // Meta type and user control windows have no parent and block until they close.
            GetResourceWindow(joint, level).ShowDialog();
        }

        /// <summary>
        /// A resource object, not a meta type or a user control.
        /// </summary>
        private bool IsResourceObject
        {
            get { return _resourceInfo.ResourceDetails != null && _userControl == null; }
        }

        /// <summary>
        /// A resource object opens in the player's window: the prepare service's flow converts and
        /// fetches it, and its panel builds the view in the Player environment.
        /// </summary>
        private ResourcePlayerPrepareService GetPlayerWindowService()
        {
            // A new instance for each call, so every run starts with a fresh loading window, flags
            // and flow, while WindowStorage stays shared.
            return new ResourcePlayerPrepareService(_resourceInfo.ResourceDetails, ResourceEnvironment.Player,
                _resourceInfo.ShowType, _resourceInfo.AddInfo.Reserve,
                _isJustFile ? ResourceFlowEnum.Cache : ResourceFlowEnum.Default);
        }

        /// <summary>
        /// The window for a meta type, whose view the panel builds, or a user control, shown as it is.
        /// </summary>
        private ResouceWindow GetResourceWindow(ResourceJoint joint, ResourceLevel level)
        {
            _resourceInfo.Joint = joint;
            _resourceInfo.Level = level;
            // The panel gets no resource center joint and receives _isMetaType, so it builds the
            // view itself.
            var panel = new ResoucePanelForPrepareView(_resourceInfo, _userControl, ResourceCenterJoint.None, _isMetaType);
            var resouceWindow = new ResouceWindow(null, false,false)
            {
                Content = panel
            };
            panel.Owner = resouceWindow;
            return resouceWindow;
        }

        public IResourcePanelView ShowAsUserControl(Window owner, ResourceJoint joint = ResourceJoint.All, ResourceLevel level = ResourceLevel.Free)
        {
            // The owner is stored for the panel; for an object it is copied onto the converted
            // info below.
            _resourceInfo.Joint = joint;
            _resourceInfo.Owner = owner;
            _resourceInfo.Level = level;

            if (_resourceInfo.ResourceDetails != null && _userControl == null)
            {
                // Conversion returns a new info, so the caller's show type, environment, owner,
                // details, joint and level are copied onto it.
                var resourceInfo = FlowFactory.ResourceInfoService().Convert(_resourceInfo.ResourceDetails);
                resourceInfo.ShowType = _resourceInfo.ShowType;
                resourceInfo.UsageEnvironment = _resourceInfo.UsageEnvironment;
                resourceInfo.Owner = _resourceInfo.Owner;
                resourceInfo.ResourceDetails = _resourceInfo.ResourceDetails;
                resourceInfo.Joint = joint;
                resourceInfo.Level = level;
                // A missing AddInfo is created first; a null reserve keeps the one produced by
                // conversion.
                if (_resourceInfo.AddInfo != null)
                {
                    if (resourceInfo.AddInfo == null)
                    {
                        resourceInfo.AddInfo = new ResourceAddInfo();
                    }
                    if (_resourceInfo.AddInfo.Reserve != null)
                    {
                        resourceInfo.AddInfo.Reserve = _resourceInfo.AddInfo.Reserve;
                    }
                }
                // MP3 and Music formats both get the audio panel; every other format gets the
                // general teaching panel.
                if (resourceInfo.TypeInfo.TypeFile == FormatType.MP3)
                {
                    return new AudioPanelForTeachView(resourceInfo, _isMetaType, _isJustFile);
                }
                if (resourceInfo.TypeInfo.TypeFile == FormatType.Music)
                {
                    return new AudioPanelForTeachView(resourceInfo, _isMetaType, _isJustFile);
                }
                return new ResoucePanelForTeachView(resourceInfo, _isMetaType, _userControl, _isJustFile);
            }
            // Meta types and user controls use the stored info unchanged.
            return new ResoucePanelForTeachView(_resourceInfo, _isMetaType, _userControl, _isJustFile);
        }


        public void ControlWinShow(bool isHide)
        {
        }

        public int GetWinCount()
        {
            return 0;
        }
    }
}
