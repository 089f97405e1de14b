/*
 * Renders one student's projected video into a WriteableBitmap and tracks the projection's state
 * for the surrounding UI. InitDataSession attaches a DataSession, whose render callback then
 * delivers raw frames to RenderOneFrame. Those frames are copied and drawn on the dispatcher under
 * a lock on the control itself. StateEnum drives a one-shot 20-second timer: Loading starts it,
 * the first drawn frame moves the state to Projecting and stops it, and if it fires the state
 * becomes Failed. Clear and SetUserName tear the session down, while the rotate and stretch
 * handlers change only the image's render transform.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalmeNix.Projection.Enum;
using RalmeNix.Projection.Model;
using static RalmeNix.Projection.Utils.DecodeOut;
using RalmeNix.Projection.View;
using RalmeNix.UIResources.Controls;
using System.Windows.Threading;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using AddinService.Message;
using System.Timers;
using System.Runtime.InteropServices;
using RalmeNix.Projection.Handler;

namespace RalmeNix.Projection.View
{
    public partial class VideoShowView
    {
        /// <summary>
        /// Set while the control is unloaded; any frame drawn during that time is discarded in
        /// RenderOneFrame.
        /// </summary>
        private bool _bUnloaded = false;
        /// <summary>
        /// The control itself is the lock that guards the bitmap, _isClear and _session between the
        /// frame callback and UI-thread code.
        /// </summary>
        protected object SyncRoot { get { return this; } }

        public static readonly DependencyProperty StateEnumProperty = DependencyProperty.Register("StateEnum", typeof(ProjectionStateEnum), typeof(VideoShowView), new PropertyMetadata(ProjectionStateEnum.None, StatePropertyChanged));

        private const ProjectionStateEnum DefaultState = ProjectionStateEnum.None;

        private WriteableBitmap WriteableBitmapSource { get; set; }

        private const int DefaultTimeOut = 20000;

        /// <summary>
        /// A one-shot timer (AutoReset false), so it fires at most once per Start. Its Elapsed
        /// handler runs on a thread-pool thread.
        /// </summary>
        private readonly Timer _checkTimer;

        private DataSession _session;

        private string _position;

        /// <summary>
        /// Set on entering None and reset on Loading or Projecting; while it is true, incoming
        /// frames are dropped.
        /// </summary>
        private volatile bool _isClear = false;

        /// <summary>
        /// Rotation in degrees, changed in steps of 90 and never wrapped, so it can reach 360 or go
        /// negative.
        /// </summary>
        private int _angle;

        public DataSession Session { get { return _session; } private set { this._session = value; } }


        public ProjectionStateEnum StateEnum
        {
            get { return (ProjectionStateEnum)GetValue(StateEnumProperty); }
            set { SetValue(StateEnumProperty, value); }
        }

        /// <summary>
        /// 状态改变时引发的事务
        /// </summary>
        public static void StatePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var videoShow = (VideoShowView)obj;
            videoShow.StateEnum = (ProjectionStateEnum)args.NewValue;
            // None stops the timer, marks the view cleared so late frames are ignored, drops the
            // bitmap and undoes rotation. Failed only drops the bitmap, so any frame that still
            // arrives rebuilds it and returns the state to Projecting.
            switch (videoShow.StateEnum)
            {
                case ProjectionStateEnum.None:
                    videoShow._checkTimer.Stop();
                    lock (videoShow.SyncRoot)
                    {
                        videoShow._isClear = true;
                        videoShow.WriteableBitmapSource = null;
                    }
                    videoShow.ResetScaleRotate();
                    break;
                case ProjectionStateEnum.Loading:
lock(videoShow.SyncRoot){
                    videoShow._isClear = false;
}
                    videoShow._checkTimer.Start();
                    break;
                case ProjectionStateEnum.Projecting:
lock(videoShow.SyncRoot){
                    videoShow._isClear = false;
}
                    videoShow._checkTimer.Stop();
                    break;
                case ProjectionStateEnum.Failed:
                    lock (videoShow.SyncRoot)
                    {
                        videoShow.WriteableBitmapSource = null;
                    }
                    break;
            }
        }

        private void _checkTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            MelroRex.LaunchUtils.DispatcherUtils.Invoke(delegate
            {
                // Marshalled to the UI thread because the timer's thread cannot set a dependency
                // property. Reached only when 20 seconds pass in Loading without a frame moving
                // the state to Projecting.
                StateEnum = ProjectionStateEnum.Failed;
            });
        }

        public string UserId { get; private set; }

        public int RenderOneFrame(IntPtr data, int w, int h, int pixelFmt, int strade)
        {
            // Copies w*h*3 bytes, three bytes per Bgr24 pixel, before returning, so the queued UI
            // work holds its own buffer. Example: a 1280x720 frame copies 2,764,800 bytes.
            var frame = new byte[w * h * 3];
            Marshal.Copy(data, frame, 0, frame.Length);
            DispatcherUtils.BeginInvoke(() =>
            {
                lock (SyncRoot)
                {
                    try
                    {
                        // Frames that arrive after Clear, after unloading or after the session is
                        // disposed are dropped silently.
                        if (_isClear || _bUnloaded || _session == null || _session.Disposed)
                        {
                            return;
                        }
                        // A null bitmap (first frame, after Failed, after RotateProjection or
                        // after an error) is rebuilt at this frame's size.
                        if (WriteableBitmapSource == null)
                        {
                            StateEnum = ProjectionStateEnum.Projecting;
                            WriteableBitmapSource = new WriteableBitmap(w, h, 96, 96, PixelFormats.Bgr24, null);
                            RenderProjection.Source = WriteableBitmapSource;
                        }
                        WriteableBitmapSource.Lock();
                        var rect = new Int32Rect(0, 0, WriteableBitmapSource.PixelWidth, WriteableBitmapSource.PixelHeight);
                        // The stride is w*3 bytes per row, matching the Bgr24 buffer copied above.
                        WriteableBitmapSource.WritePixels(rect, frame, w * 3, 0);
                        WriteableBitmapSource.AddDirtyRect(rect);
                        WriteableBitmapSource.Unlock();
                        StateEnum = ProjectionStateEnum.Projecting;
                    }
                    catch (Exception e)
                    {
                        // After a drawing error, the next frame rebuilds the bitmap, and Loading
                        // restarts the failure timer.
                        WriteableBitmapSource = null;
                        StateEnum = ProjectionStateEnum.Loading;
                        Log.Write(Log.LogType.Error, (string)null, "Render Projection error", e.Message);
                    }
                }
            });
            // Returns at once; the frame is drawn later on the dispatcher.
            return 0;
        }

        public void RotateProjection(int rotateType)
        {
            lock (SyncRoot)
            {
                // Drops the bitmap so the next frame recreates it from that frame's dimensions.
                WriteableBitmapSource = null;
            }
        }

        public void SetUserName(string userName, string userId, string position)
        {
            // Clear disposes the previous session first; Loading then starts the 20-second timer
            // for the new user.
            Clear();
            UserId = userId;
            TextBlockUserName.Text = userName;
            TextBlockUserNameFailed.Text = userName;
            StateEnum = ProjectionStateEnum.Loading;
            _position = position;
        }

        /// <summary>
        /// 重加载（数据已有）
        /// </summary>
        public void ReaLoad()
        {
            StateEnum = ProjectionStateEnum.Loading;
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        public void Clear()
        {
            // Moves to None, which also marks the view cleared. Then, under the lock, the render
            // callback is detached before disposal, so the disposed session no longer points back
            // at this view.
            _checkTimer.Stop();
            StateEnum = ProjectionStateEnum.None;
            ResetScaleRotate();
            lock (SyncRoot)
            {
                WriteableBitmapSource = null;
                RenderProjection.Source = null;
                if (_session != null)
                {
                    _session.Rendercallback = null;
                    _session.Dispose();
                    _session = null;
                }
            }
        }

        public void InitDataSession(DataSession session, int index)
        {
lock(SyncRoot){
                // Binding the same session again keeps it. A different session already held is
                // detached and disposed before the new one replaces it.
                if (!Equals(_session, session) && !Equals(_session, null))
                {
                    _session.Rendercallback = null;
                    _session.Dispose();
                    _session = null;
                }
                _session = session;
                _session.Index = index;
                _session.Rendercallback = RenderOneFrame;
                _session.RotateProjectionCallback = RotateProjection;
}
        }

        public VideoShowView()
        {
            InitializeComponent();

            // 20000 ms is the longest Loading may last before the view shows Failed.
            _checkTimer = new Timer(DefaultTimeOut) { AutoReset = false };
            _checkTimer.Elapsed += this._checkTimer_Elapsed;

            // Keeps StackPanelRender drawn above the video image.
            Panel.SetZIndex(StackPanelRender, 100);
            Panel.SetZIndex(RenderProjection, 50);
        }

        private void OnProjectionDisconnected(DataSession dataSession)
        {
            if (Equals(dataSession, _session))
            {
                Clear();
            }
        }

        private void ButtonReProjection_Click(object sender, RoutedEventArgs e)
        {
            int pos;
            // _position comes from SetUserName; if it is missing or not numeric, the button does
            // nothing.
            if (int.TryParse(_position, out pos))
            {
                // The request runs off the UI thread. The view moves to Loading straight away,
                // starting the failure timer, without waiting for the request.
                AsyncInvokeUtils.Invoke(()=>
                {
                    RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GeTeachControlMessageService().AddSingleStudentProjection(UserId, (uint)pos);
                });
                StateEnum = ProjectionStateEnum.Loading;
            }
        }

        private void ButtonRight_OnClick(object sender, RoutedEventArgs e)
        {
            RenderProjection.BeginInit();
            _angle += 90;
            RenderProjection.RenderTransform = ScaleRotate();
            RenderProjection.EndInit();
        }
        private void ButtonLeft_OnClick(object sender, RoutedEventArgs e)
        {
            RenderProjection.BeginInit();
            _angle -= 90;
            RenderProjection.RenderTransform = ScaleRotate();
            RenderProjection.EndInit();
        }

        private void VideoShow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RenderProjection.BeginInit();
            RenderProjection.RenderTransform = ScaleRotate();
            RenderProjection.EndInit();
        }

        private TransformGroup ScaleRotate()
        {
            var tg = new TransformGroup();

            // Both axes use height over width, so for a quarter turn the image shrinks until its
            // rotated width fits the control's height. Example: 400 wide and 300 high gives 0.75,
            // so the turned 400-pixel side becomes 300.
            var scaleX = RenderProjection.ActualHeight / RenderProjection.ActualWidth;
            var scaleY = RenderProjection.ActualHeight / RenderProjection.ActualWidth;
            // In C#, -90 % 180 is -90, so negative quarter turns are scaled as well.
            if (_angle % 180 != 0)
            {
                tg.Children.Add(new ScaleTransform(scaleX, scaleY, RenderProjection.ActualWidth / 2, RenderProjection.ActualHeight / 2));
            }
            tg.Children.Add(new RotateTransform(_angle, RenderProjection.ActualWidth / 2, RenderProjection.ActualHeight / 2));

            return tg;
        }
        private void ResetScaleRotate()
        {
            _angle = 0;
            RenderProjection.BeginInit();
            RenderProjection.RenderTransform = new RotateTransform(_angle, RenderProjection.ActualWidth / 2, RenderProjection.ActualHeight / 2);
            RenderProjection.EndInit();
        }

        private void CbImgStretch_OnClick(object sender, RoutedEventArgs e)
        {
            // Rotation is removed and layout updated so the new Stretch is measured unrotated.
            // ResetScaleRotate sets _angle to zero, so it is restored from tmpAngle before the
            // transform is rebuilt.
            var tmpAngle = _angle;
            if (tmpAngle != 0)
            {
                ResetScaleRotate();
                this.UpdateLayout();
            }
            RenderProjection.Stretch = CbImgStretch.IsChecked == true ? Stretch.Fill : Stretch.Uniform;
            if (tmpAngle != 0)
            {
                this.UpdateLayout();
                RenderProjection.BeginInit();
                _angle = tmpAngle;
                RenderProjection.RenderTransform = ScaleRotate();
                RenderProjection.EndInit();
            }
        }

        private void VideoShow_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The disconnect subscription lives only while the control is loaded.
            // OnProjectionDisconnected clears the view when the disconnected session is the one
            // shown here.
            _bUnloaded = true;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(ProjectionMsg.MSG_PROJECTION_DISCONNECT, this);
        }

        private void VideoShow_OnLoaded(object sender, RoutedEventArgs e)
        {
            _bUnloaded = false;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<DataSession>(ProjectionMsg.MSG_PROJECTION_DISCONNECT, OnProjectionDisconnected, this);
        }
    }
}
