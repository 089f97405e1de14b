/*
 * Lays out up to DefaultMaxProjection VideoShowView tiles in a WrapPanel and switches between two
 * views: a grid, where each tile is half size, and a single enlarged tile with the others
 * collapsed. Once the panel has loaded, it subscribes to projection messages that bind sessions,
 * set user names, reload, zoom, clear and shut down tiles. These messages address tiles by child
 * index, which matches the screen position. Mouse clicks toggle the zoom locally and report it to
 * ProjectionService's ControlService. Layout changes go through ZoomInOut, which applies SetSize
 * and Visibility.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Interface.Projection;
using AddinService.Message;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;
using RalmeNix.Projection.Service;
using RalmeNix.Projection.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.Utils;

namespace RalmeNix.Projection.View
{
    /// <summary>
    /// ProjectionPanel.xaml 的交互逻辑
    /// </summary>
    public partial class ProjectionPanel
    {
        /// <summary>
        /// Number of tile slots. Positions arriving in messages are accepted only below this value
        /// and are used directly as child indexes of the WrapPanel.
        /// </summary>
        public static uint DefaultMaxProjection = 4;
        /// <summary>
        /// Set by the WrapPanel's Loaded event; until then, the handlers that check it do nothing.
        /// </summary>
        private WrapPanel _videoWrapPanel;

        public ProjectionPanel()
        {
            InitializeComponent();
        }
        #region 事件
        private void VideoWrapPanel_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Stored first, because ZoomOut and the registered handlers read _videoWrapPanel.
            _videoWrapPanel = sender as WrapPanel;
            ZoomOut();
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Calling UnRegister before each Register means that a repeated Loaded event, such as
            // when the panel is shown again, does not subscribe this view twice to the same
            // message.
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_RELOAD, this);
            messanger.Register<int>(ProjectionMsg.MSG_PROJECTION_RELOAD, Reload, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_SET_NAME, this);
            messanger.Register<UserInfo>(ProjectionMsg.MSG_PROJECTION_SET_NAME, RefreshUserInfo, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_DATA_INIT, this);
            messanger.Register<DataInitModel>(ProjectionMsg.MSG_PROJECTION_DATA_INIT, OnDataInit, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_ZOOM_IN, this);
            messanger.Register<DataSession>(ProjectionMsg.MSG_PROJECTION_ZOOM_IN, ZoomIn, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_ZOOM_OUT, this);
            messanger.Register(ProjectionMsg.MSG_PROJECTION_ZOOM_OUT, ZoomOut, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_CLEAR_ONE, this);
            messanger.Register<string>(ProjectionMsg.MSG_PROJECTION_CLEAR_ONE, RemoveUnSuccess, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_RESET_ZOOM_STATE, this);
            messanger.Register(ProjectionMsg.MSG_PROJECTION_RESET_ZOOM_STATE, ResetPadZoomState, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_SHUTDOWN_ONE, this);
            messanger.Register<DataSession>(ProjectionMsg.MSG_PROJECTION_SHUTDOWN_ONE, ShutdownSession, this);

            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_REMOVE_ALL_SESSION, this);
            messanger.Register(ProjectionMsg.MSG_PROJECTION_REMOVE_ALL_SESSION, OnRemoveAllSession, this);

            // Announced last, so listeners hear Loaded only after every handler is in place.
            messanger.NotifyColleagues(ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, ViewLoadedStateEnum.Loaded);
        }

        /// <summary>
        /// Drops the subscriptions listed below and announces Unloaded to listeners.
        /// </summary>
        private void ProjectionPanel_OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_RELOAD, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_SET_NAME, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_DATA_INIT, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_ZOOM_OUT, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_CLEAR_ONE, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_RESET_ZOOM_STATE, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_SHUTDOWN_ONE, this);
            messanger.UnRegister(ProjectionMsg.MSG_PROJECTION_REMOVE_ALL_SESSION, this);
            messanger.NotifyColleagues(ProjectionMsg.MSG_PROJECTION_VIEW_LOADED_CHANGED, ViewLoadedStateEnum.Unloaded);
        }

        /// <summary>
        /// Enlarges the tile at index and collapses every other tile; indexes outside 0 to
        /// DefaultMaxProjection-1 are ignored. Because isUiThread is left false, each change is
        /// queued through BeginInvoke rather than applied at once.
        /// </summary>
        public void ZoomIn(int index)
        {
            if (index >= DefaultMaxProjection || index < 0)
            {
                return;
            }
            if (_videoWrapPanel == null)
            {
                return;
            }
            for (var x = 0; x < _videoWrapPanel.Children.Count; x++)
            {
                var itemVideo = _videoWrapPanel.Children[x] as VideoShowView;
                if (itemVideo == null)
                {
                    continue;
                }
                if (index == x)
                {
                    ZoomInOut(itemVideo, System.Windows.Visibility.Visible, true);
                }
                else
                {
                    ZoomInOut(itemVideo, System.Windows.Visibility.Collapsed, false);
                }
            }
        }

        /// <summary>
        /// Finds the tile whose Session equals the given one, enlarges it and collapses the others;
        /// if no tile holds the session, nothing changes. Because it runs inside
        /// DispatcherUtils.Invoke, ZoomInOut is told it is already on the UI thread and applies the
        /// sizes directly.
        /// </summary>
        public void ZoomIn(DataSession session)
        {
            DispatcherUtils.Invoke(() =>
            {
                var videoShow = _videoWrapPanel.Children.Cast<VideoShowView>().FirstOrDefault(videoShow1 => videoShow1 != null && Equals(videoShow1.Session, session));
                if (videoShow == null || _videoWrapPanel == null)
                {
                    return;
                }
                foreach (var item in _videoWrapPanel.Children)
                {
                    var videoShowItem = item as VideoShowView;
                    if (videoShowItem != null)
                    {
                        if (videoShowItem.Equals(videoShow))
                        {
                            ZoomInOut(videoShow, Visibility.Visible, true, true);

                        }
                        else
                        {
                            ZoomInOut(videoShowItem, Visibility.Collapsed, false, true);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Returns to the grid, with every tile visible at the half size from GetZoomOutSize.
        /// </summary>
        public void ZoomOut()
        {
            DispatcherUtils.Invoke(() =>
            {
                if (_videoWrapPanel == null)
                {
                    return;
                }
                for (var x = 0; x < _videoWrapPanel.Children.Count; x++)
                {
                    var itemVideo = _videoWrapPanel.Children[x] as VideoShowView;
                    if (itemVideo == null)
                    {
                        continue;
                    }
                    ZoomInOut(itemVideo, System.Windows.Visibility.Visible, false);
                }
            });
        }

        /// <summary>
        /// Sizes are measured from GrdContent, not from the WrapPanel itself.
        /// </summary>
        private void SetSize(VideoShowView videoShow, bool isZoomIn)
        {
            var size = isZoomIn
                ? DataUtils.GetZoomInSize(GrdContent)
                : DataUtils.GetZoomOutSize(GrdContent);
            videoShow.Width = size.Width;
            videoShow.Height = size.Height;
        }

        /// <summary>
        /// When isUiThread is false, the change is queued with BeginInvoke and runs later, so a
        /// caller cannot read the new size right after the call. When it is true, the change is
        /// applied immediately. In both cases nothing happens while _videoWrapPanel is null.
        /// </summary>
        public void ZoomInOut(VideoShowView videoShow, System.Windows.Visibility visibility, bool isZoomIn, bool isUiThread = false)
        {
            if (!isUiThread)
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    if (_videoWrapPanel != null)
                    {
                        SetSize(videoShow, isZoomIn);
                        videoShow.Visibility = visibility;
                    }
                });
                return;
            }

            if (_videoWrapPanel != null)
            {
                SetSize(videoShow, isZoomIn);
                videoShow.Visibility = visibility;
            }
        }

        /// <summary>
        /// Asks the tile at position to reload through ReaLoad; positions outside the slot range
        /// are ignored.
        /// </summary>
        public void Reload(int position)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (position >= 0 && position < DefaultMaxProjection)
                {
                    var itemVideo = _videoWrapPanel.Children[position] as VideoShowView;
                    if (itemVideo != null)
                    {
                        itemVideo.ReaLoad();
                    }
                }
            });
        }

        /// <summary>
        /// ScreenPosition arrives as text, and anything that is not an integer from 0 to
        /// DefaultMaxProjection-1 is dropped. Otherwise the tile at that index gets the name, and
        /// the layout is recomputed from how many users ContextService lists. With one user, for
        /// example at position 2, tile 2 is enlarged; with any other count, the grid is shown.
        /// </summary>
        private void RefreshUserInfo(UserInfo user)
        {
            int pos;
            if (int.TryParse(user.ScreenPosition, out pos))
            {
                if (pos >= 0 && pos < DefaultMaxProjection)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        var item = _videoWrapPanel.Children[pos] as VideoShowView;
                        if (item != null)
                        {
                            item.SetUserName(user.UserName, user.UserId, user.ScreenPosition);
                        }
                        //只有一个用户全屏显示
                        if (ContextService.AddInDataCtx.Status.UserInfoList.Count == 1)
                        {
                            ZoomIn(pos);
                        }
                        else
                        {
                            ZoomOut();
                        }
                    });
                }
            }
        }
        /// <summary>
        /// Binds model.Session to the tile at model.Position, which must be below
        /// DefaultMaxProjection, and also tells the tile its position.
        /// </summary>
        private void OnDataInit(DataInitModel model)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (model.Position < DefaultMaxProjection)
                {
                    var itemVideo = _videoWrapPanel.Children[(int)model.Position] as VideoShowView;
                    if (itemVideo == null)
                    {
                        return;
                    }
                    itemVideo.InitDataSession(model.Session, (int)model.Position);
                }
            });
        }

        /// <summary>
        /// Tells the two states apart by the height of the clicked element. When it is within 75 of
        /// the panel's height, the tile is taken to be enlarged and the click returns to the grid;
        /// otherwise the clicked tile is enlarged. For example, a 600-high panel with a 598-high
        /// tile gives a difference of 2, below 75, so the view zooms out, while a 298-high tile
        /// gives 302 and zooms in. ControlService is then told which session changed.
        /// </summary>
        private void ProjectionControl_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = VisualHelperUtils.GetElementFromPoint(_videoWrapPanel, e.GetPosition(this));
            if (element == null)
            {
                return;
            }
            if (_videoWrapPanel.ActualHeight - element.ActualHeight < 75)
            {
                if (_videoWrapPanel.Children.Count <= 1)
                {
                    //如果只有自己的投影
                    return;
                }
                foreach (var t in _videoWrapPanel.Children)
                {
                    if (t != null)
                    {
                        ZoomInOut((VideoShowView)t, System.Windows.Visibility.Visible, false);
                    }
                }
                var serviceFactory =
                CoreFactory.GetInstance()
                    .GetServiceFactory<IProjectionServiceFactory>();
                if (serviceFactory == null)
                {
                    return;
                }

                // Only the concrete ProjectionService exposes ControlService. For any other
                // implementation, the handler ends here, after the local layout has already
                // changed.
                var projectionControl = serviceFactory.GetProjectionService() as ProjectionService;
                if (projectionControl == null)
                {
                    return;
                }
                projectionControl.ControlService.SendZoomOut(element is VideoShowView ? (element as VideoShowView).Session : null);
            }
            else
            {
                var videoShowElem = element as VideoShowView;
                // A tile whose StateEnum is None, as ShutdownSession leaves it, is not enlarged.
                if (videoShowElem != null && videoShowElem.StateEnum == ProjectionStateEnum.None)
                {
                    return;
                }
                foreach (var t in _videoWrapPanel.Children)
                {
                    if (t != null)
                    {
                        if (t.Equals(element))
                        {
                            ZoomInOut((VideoShowView)t, System.Windows.Visibility.Visible, true);

                        }
                        else
                        {
                            ZoomInOut((VideoShowView)t, System.Windows.Visibility.Collapsed, false);
                        }
                    }
                }
                var serviceFactory =
                    CoreFactory.GetInstance()
                        .GetServiceFactory<IProjectionServiceFactory>();
                if (serviceFactory == null)
                {
                    return;
                }

                var projectionControl = serviceFactory.GetProjectionService() as ProjectionService;
                if (projectionControl == null)
                {
                    return;
                }
                projectionControl.ControlService.SendZoomIn(element is VideoShowView ? (element as VideoShowView).Session : null);
            }
            
        }

        /// <summary>
        /// Clears the first tile whose UserId equals userId and then stops. A null or empty id does
        /// nothing, and any later tile with the same id is left as it is.
        /// </summary>
        public void RemoveUnSuccess(string userId)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (string.IsNullOrEmpty(userId))
                {
                    return;
                }
                if (_videoWrapPanel == null)
                {
                    return;
                }
                foreach (var videoShowView in _videoWrapPanel.Children.OfType<VideoShowView>().Where(videoShowView => userId.Equals(videoShowView.UserId)))
                {
                    videoShowView.Clear();
                    return;
                }

            });
        }
        /// <summary>
        /// Sends one zoom-out notice to ControlService for each child's session without changing
        /// the local layout. FrameworkElement children that are not VideoShowView send null.
        /// </summary>
        private void ResetPadZoomState()
        {
            DispatcherUtils.Invoke(() =>
            {
                if (_videoWrapPanel == null)
                {
                    return;
                }
                var serviceFactory =
                    CoreFactory.GetInstance()
                        .GetServiceFactory<IProjectionServiceFactory>();
                if (serviceFactory == null)
                {
                    return;
                }

                var projectionControl = serviceFactory.GetProjectionService() as ProjectionService;
                if (projectionControl == null)
                {
                    return;
                }
                foreach (var videoShowView in _videoWrapPanel.Children)
                {
                    var frameworkElement = videoShowView as System.Windows.FrameworkElement;
                    if (frameworkElement == null)
                    {
                        continue;
                    }
                    projectionControl.ControlService.SendZoomOut(frameworkElement is VideoShowView ? (frameworkElement as VideoShowView).Session : null);
                }
            });
        }
        /// <summary>
        /// Marks the tile holding session as None, counts the tiles still active to choose the
        /// layout, and then clears that tile. With exactly one tile left, that tile is enlarged;
        /// with two or more, every slot is shown at grid size; with none, every slot is collapsed.
        /// For example, with sessions on tiles 0, 1 and 3, shutting down 1 leaves 2 active and the
        /// grid stays, while shutting down 0 after that leaves tile 3 alone and enlarged.
        /// </summary>
        private void ShutdownSession(DataSession session)
        {
            DispatcherUtils.Invoke(() =>
            {
                var videoShow =
                _videoWrapPanel.Children.Cast<VideoShowView>().FirstOrDefault(videoShow1 => videoShow1 != null && Equals(videoShow1.Session, session));
                if (videoShow != null)
                {
                    // Set before counting so that the tile being shut down is left out of the
                    // count.
                    videoShow.StateEnum = ProjectionStateEnum.None;
                    var count =
                        _videoWrapPanel.Children.Cast<VideoShowView>()
                            .Count(
                                videoShow1 =>
                                    videoShow1 != null &&
                                    !Equals(videoShow1.StateEnum, ProjectionStateEnum.None));
                    if (count == 1)
                    {
                        var videoShowView = _videoWrapPanel.Children.Cast<VideoShowView>().FirstOrDefault(videoShow1 => videoShow1 != null && !Equals(videoShow1.StateEnum, ProjectionStateEnum.None));
                        ZoomIn(videoShowView.Session);
                    }
                    else
                    {
                        for (var i = 0; i < DefaultMaxProjection; i++)
                        {
                            ZoomInOut(_videoWrapPanel.Children[i] as VideoShowView, count > 1 ? Visibility.Visible : Visibility.Collapsed, false, true);
                        }
                    }
                    videoShow.Clear();
                }
            });
        }

        /// <summary>
        /// Clears every tile and resets the layout so that every tile is visible, with the first
        /// slot at full size and the rest at grid size. i advances for null entries too, so it
        /// always equals the child index.
        /// </summary>
        private void OnRemoveAllSession()
        {
            DispatcherUtils.Invoke(() =>
            {
                if (_videoWrapPanel == null || _videoWrapPanel.Children.Count < 1)
                {
                    return;
                }
                int i = 0;
                foreach (VideoShowView videoShow in _videoWrapPanel.Children)
                {
                    if (videoShow == null) {
                        i++;
                        continue;
                    }
                    videoShow.Clear();
                    ZoomInOut(videoShow, Visibility.Visible, i == 0,true);
                    i++;
                }
            }); 
        }
        #endregion
    }
}
