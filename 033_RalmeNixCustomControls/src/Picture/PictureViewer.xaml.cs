/*
 * Shows one image at a time from a list of paths or URLs, fits it into the grid above the toolbar,
 * and lets the user zoom, pan, rotate and step through the items. All view state lives in the
 * current ImageData. LoadImage builds it; Zoom and ZoomTo, the drag handlers and Rotate change it;
 * RenderImage copies it onto the image element's size, source and transforms. A clone taken at
 * load time lets Toggle return to the fitted view. Nothing loads until the Loaded handler sets
 * _bLoaded, and each user action reports a snapshot through the bubbling StateChanged routed
 * event.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.CustomControls.Args;
using RalmeNix.CustomControls.Gif;
using MelroRex.LaunchUtils;
using System.Threading;

namespace RalmeNix.CustomControls.Picture
{
    /// <summary>
    /// PictureViewer.xaml 的交互逻辑
    /// </summary>
    public partial class PictureViewer
    {
        /// <summary>
        /// Set while a wheel step is handled and cleared by a 50 ms timeout, so faster wheel events
        /// are dropped instead of piling up zoom steps.
        /// </summary>
        private bool _wheeling;
        /// <summary>
        /// Added to or subtracted from the current scale per wheel notch or button press, e.g. 0.4
        /// becomes 0.5.
        /// </summary>
        private const double _zoomRatio = 0.1; // 缩放比例基数
        /// <summary>
        /// Lowest scale ZoomTo allows; Zoom also treats a current scale below it as zero before
        /// adding the step.
        /// </summary>
        private const double _minZoomRatio = 0.01;
        private const double _epsilon = 0.0001;
        /// <summary>
        /// Upper scale limit, also used as the multiplier that turns a scale into the tooltip
        /// percentage.
        /// </summary>
        private const double _maxZoomRatio = 100;

        /// <summary>
        /// Live position, size, scale and rotation of the shown image; null until an image has been
        /// loaded.
        /// </summary>
        private ImageData _imageData;
        /// <summary>
        /// Copy of the fitted state taken at load time, restored by Toggle.
        /// </summary>
        private ImageData _initImageData;
        private System.Timers.Timer _tooltipTimer;
        /// <summary>
        /// Set by the Loaded handler; LoadImage and the size handler do nothing while it is false.
        /// </summary>
        private bool _bLoaded;
        /// <summary>
        /// Flipped on every Toggle and reported in StateChanged.
        /// </summary>
        private bool _bFullScreen;

        /// <summary>
        /// Image being dragged; set on left button down and cleared on release, so a move only pans
        /// while a drag that started on the same element is in progress.
        /// </summary>
        private GifImage _movingObj;
        private Point _previousPoint;

        public PictureViewer()
        {
            InitializeComponent();
            // Gives each instance its own collection instead of the single default collection in
            // the metadata, which every viewer would otherwise share.
            SetCurrentValue(ItemSourceProprty, new ObservableCollection<string>());
        }

        #region Property
		
        /// <summary>
        /// Defaults to -1, so View shows nothing until a valid index is set.
        /// </summary>
        public static readonly DependencyProperty IndexProperty = DependencyProperty.Register("Index", typeof(int), typeof(PictureViewer), new PropertyMetadata(-1));

        public int Index
        {
            set { SetValue(IndexProperty, value); }
            get { return (int) GetValue(IndexProperty); }
        }

        /// <summary>
        /// When true, Prev and Next wrap around the ends of the list; when false they stop at the
        /// first or last item.
        /// </summary>
        public static readonly DependencyProperty LoopProperty = DependencyProperty.Register("Loop", typeof(bool), typeof(PictureViewer), new PropertyMetadata(true));

        public bool Loop
        {
            set { SetValue(LoopProperty, value); }
            get { return (bool) GetValue(LoopProperty); }
        }

        private static readonly DependencyProperty ItemSourceProprty = DependencyProperty.Register("ItemSource",
            typeof(ObservableCollection<string>), typeof(PictureViewer),
            new PropertyMetadata(new ObservableCollection<string>(), PropertyChangedCallback));

        public ObservableCollection<string> ItemSource
        {
            set { SetValue(ItemSourceProprty, value); }
            get { return GetValue(ItemSourceProprty) as ObservableCollection<string>; }
        }

        /// <summary>
        /// Runs only when ItemSource is given a new collection; with exactly one path it hides the
        /// previous and next buttons, while a null or empty collection changes nothing.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctr = obj as PictureViewer;
            if (ctr == null || args.NewValue == null) return;

            var value = args.NewValue as ObservableCollection<string>;
            if (CollectionUtils.IsEmpty(value)) return;

            if (value.Count == 1)
            {
                DispatcherUtils.Invoke(() =>
                {
                    ctr.BtnPreview.Visibility = Visibility.Hidden;
                    ctr.BtnNext.Visibility = Visibility.Hidden;
                });
            }
        }

        /// <summary>
        /// Bubbling event whose new value carries the change type plus a snapshot of angle, index,
        /// scale, path and full-screen flag.
        /// </summary>
        public static readonly RoutedEvent StateChangedEvent = EventManager.RegisterRoutedEvent(
            "StateChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<PictureViewStateChangedEventArgs>), typeof(PictureViewer));


        public event RoutedPropertyChangedEventHandler<PictureViewStateChangedEventArgs> StateChanged
        {
            add { AddHandler(StateChangedEvent, value); }
            remove { RemoveHandler(StateChangedEvent, value); }
        }

        #endregion
		
        #region Event Handler

        private void PictureViewer_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Must be set before View, since LoadImage returns early while it is false.
            _bLoaded = true;
            View();
        }

        private void PictureViewer_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_bLoaded || _imageData == null) return;
            // Passing resize forces a reload of the same path, which refits it to the new size and
            // also resets any zoom, pan and rotation.
            LoadImage(_imageData.Path, true);
        }

        private void ScrollViewerContent_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled keeps the wheel from scrolling the ScrollViewer, so it
            // only zooms.
            e.Handled = true;

            if (_wheeling) return;
            _wheeling = true;

            TimerUtils.SetTimeout((o, args) =>
            {
                _wheeling = false;
            }, 50);

            // Wheel up zooms in and wheel down zooms out by one step, anchored at the mouse
            // position passed as e.
            var direct = e.Delta > 0 ? 1 : -1;
            Zoom(direct * _zoomRatio, true, e);
        }

        private void BtnPreview_OnClick(object sender, RoutedEventArgs e)
        {
            Prev(Loop);
        }

        private void ButtonNext_OnClick(object sender, RoutedEventArgs e)
        {
            Next(Loop);
        }

        private void BtnMagnify_OnClick(object sender, RoutedEventArgs e)
        {
            // Buttons pass no mouse args, so ZoomTo keeps the image centred on its current middle.
            Zoom(_zoomRatio, true, null);
        }

        private void BtnShrink_OnClick(object sender, RoutedEventArgs e)
        {
            Zoom(-_zoomRatio, true, null);
        }

        private void BtnRestore_OnClick(object sender, RoutedEventArgs e)
        {
            Toggle();
        }

        private void BtnRotate_OnClick(object sender, RoutedEventArgs e)
        {
            // Each click adds 90 degrees; the drag handler relies on the angle staying a multiple
            // of 90.
            Rotate(90);
        }

        #region Mouse event

        private void ImgContent_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _movingObj = sender as GifImage;

            if (_movingObj != null)
            {
                // The grab point is taken relative to the image itself, so it lies in the image's
                // own rotated frame.
                _previousPoint = e.GetPosition(_movingObj);
            }
        }

        private void ImgContent_OnMouseMove(object sender, MouseEventArgs e)
        {
            var movingObj = sender as GifImage;
            if (movingObj == null || e.LeftButton != MouseButtonState.Pressed || !Equals(movingObj, _movingObj)) return;
            var newPoint = e.GetPosition(movingObj);

            // The position is measured against the image, which moves with its translate
            // transform, so the grab point needs no update during the drag: after each move the
            // cursor sits on the same spot of the image again.
            var subX = newPoint.X - _previousPoint.X;
            var subY = newPoint.Y - _previousPoint.Y;

            // The delta is in the rotated image frame while Left and Top are applied after the
            // rotation, so the axes are swapped or negated for each quarter turn; e.g. at 90
            // degrees a move of 10 along the image's x moves Top by 10. An angle of 450 maps to 90
            // through the modulo, and an angle that is not a multiple of 90 matches no case and
            // does not pan.
            switch (Math.Abs((int) _imageData.Rotate % 360))
            {
                case 0:
                    _imageData.Left += subX;
                    _imageData.Top += subY;
                    break;
                case 90:
                    _imageData.Top += subX;
                    _imageData.Left -= subY;
                    break;
                case 180:
                    _imageData.Left -= subX;
                    _imageData.Top -= subY;
                    break;
                case 270:
                    _imageData.Top -= subX;
                    _imageData.Left += subY;
                    break;
            }
            RenderImage();
        }

        private void ImgContent_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_movingObj != null)
            {
                _movingObj = null;
            }
        }

        #endregion

        #endregion

        #region Public method

        /// <summary>
        /// 查看当前
        /// </summary>
        public void View()
        {
            // Needs a valid Index and a non-empty list; LoadImage then skips a path that is
            // already shown.
            if (Index < 0 || CollectionUtils.IsEmpty(ItemSource) || Index >= ItemSource.Count) return;
            LoadImage(ItemSource[Index]);
        }

        private void View(int index)
        {
            // Returning when index equals Index means Prev or Next at a non-looping end neither
            // reassigns nor reloads.
            if (index < 0 || index >= ItemSource.Count || index == Index) return;
            Index = index;
            LoadImage(ItemSource[index]);
        }

        private void LoadRemoteImage(string url)
        {
            // The Refresh cache level keeps the local cache from answering the request.
            using (var client = new WebClient() { CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Refresh) })
            {
                // Downloads into the temp folder under the application path, using a fresh GUID
                // name plus the URL's extension, so repeated downloads do not overwrite each
                // other.
                var localName = AppUtils.CURRENT_PATH + "temp\\" + Guid.NewGuid() + FileUtils.GetFileExt(url);
                client.DownloadFileCompleted += (sender, args) =>
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // The user may have moved on during the download, so the file is shown
                        // only if the current item is still this URL; the local path then goes
                        // through LoadImage like any file.
                        if (Index < 0 || CollectionUtils.IsEmpty(ItemSource) || Index >= ItemSource.Count || ItemSource[Index] != url) return;
                        LoadImage(localName);
                    });
                };
                client.DownloadFileAsync(new Uri(url), localName);
            }
        }


        #endregion


        #region Method

        private void RaiseStateChanged(StateChangeTypeEnum changeType, bool bFullscreen = false)
        {
            // The old value is always null; the snapshot fields fall back to 0 or null when no
            // image is loaded.
            var arg = new RoutedPropertyChangedEventArgs<PictureViewStateChangedEventArgs>(null,
                new PictureViewStateChangedEventArgs
                {
                    StateChangeType = changeType,
                    Angle = _imageData == null ? 0 : _imageData.Rotate,
                    Index = Index,
                    Ratio = _imageData == null ? 0 : _imageData.Ratio,
                    Path = _imageData == null ? null : _imageData.Path,
                    IsFullscreen = bFullscreen
                }, StateChangedEvent);
            RaiseEvent(arg);
        }

        private void LoadImage(string path, bool resize = false)
        {
            // The same path is skipped unless resize is set, so View, Prev and Next do not reset
            // the current zoom.
            if (!resize && _imageData != null && Equals(_imageData.Path, path)) return;
            // Needs the control loaded and the grid measured, since the fit below is computed from
            // the grid space; an empty path is ignored.
            if (!_bLoaded || GridImage.ActualWidth < _epsilon || string.IsNullOrEmpty(path)) return;

            // Web URLs are downloaded first, and LoadImage runs again on the local file.
            if (path.StartsWith("http://") || path.StartsWith("https://"))
            {
                LoadRemoteImage(path);
                return;
            }

            ImageLaunchUtils.ExifImage(path);

            var size = ImageLaunchUtils.GetImageSize(path);
            var naturalWidth = size.Width;
            var naturalHeight = size.Height;
            // Zero width or height means the size could not be read; ratio 1 keeps the fit from
            // dividing by zero, and the error tooltip is shown below.
            var bError = naturalHeight < _epsilon || naturalWidth < _epsilon;
            var ratio = bError ? 1 : naturalWidth/naturalHeight;
            var gridWidth = GridImage.ActualWidth;
            var gridHeight = GridImage.ActualHeight - BdPicToolbar.ActualHeight; // 除去工具栏
            // True when the area is relatively narrower than the image, so width is the limiting
            // side. Example: a 2000x1000 image (ratio 2) in an 800x600 area gives 1200 > 800, so
            // width becomes 800 and height 400.
            var height = gridHeight*ratio > gridWidth;

            var width = naturalWidth;
            var finHeight = naturalHeight;

            //已知width、height的情况下，根据图片宽高比决定图片宽高
            if (height)
            {
                // Min keeps smaller images at natural size, so the fit only shrinks and never
                // enlarges.
                width = Math.Min(width, gridWidth);
                finHeight = width/ratio;
            }
            else
            {
                finHeight = Math.Min(finHeight, gridHeight);
                width = finHeight*ratio;
            }

            // Ratio is the displayed scale, and Left and Top centre the image. For the 2000x1000
            // example this gives Ratio 0.4, Left 0 and Top (600 - 400)/2 = 100.
            _imageData = new ImageData
            {
                Path = path,
                NaturalWidth = naturalWidth,
                NaturalHeight = naturalHeight,
                Width = width,
                Height = finHeight,
                Rotate = 0,
                Ratio = width / naturalWidth,
                Left = (gridWidth - width)/2,
                Top = (gridHeight - finHeight)/2
            };

            // A separate copy is needed because zoom, drag and rotate change _imageData in place.
            _initImageData = _imageData.Clone() as ImageData;
            RenderImage();
            // ShowTooltip works out the error itself from the natural size, so the argument it
            // receives has no effect.
            if (bError)
            {
                ShowTooltip(false);
            }
            else
            {
                BdTips.Visibility = Visibility.Hidden;
            }
        }

        private void RenderImage()
        {
            ImgContent.Width = _imageData.Width;
            ImgContent.Height = _imageData.Height;
            ImgContent.Source = _imageData.Path;

            var tg = ImgContent.RenderTransform as TransformGroup;
            if (tg == null) return;

            // Expects the rotation at position 1 and the translation at position 2 of the group;
            // an entry of another type is skipped.
            var rotateTransform = tg.Children[1] as RotateTransform;
            if (rotateTransform != null)
            {
                rotateTransform.Angle = _imageData.Rotate;
            }

            var translateTransform = tg.Children[2] as TranslateTransform;
            if (translateTransform != null)
            {
                translateTransform.X = _imageData.Left;
                translateTransform.Y = _imageData.Top;
            }
        }

        private void ShowTooltip(bool bError = false)
        {
            // The parameter is overwritten here, so callers cannot force the error text.
            bError = _imageData.NaturalWidth < _epsilon || _imageData.NaturalHeight < _epsilon;
            DispatcherUtils.Invoke(() =>
            {
                // Shows the scale as a rounded percentage, e.g. 0.4 gives 40%.
                TbRatioTip.Text = bError ? "图片过大或已损坏" : Math.Round(_imageData.Ratio*_maxZoomRatio) + "%";
                BdTips.Visibility = Visibility.Visible;
            });

            // Cancelling the pending timeout restarts the one-second countdown, so the tip stays
            // visible while the user keeps zooming.
            if (_tooltipTimer != null)
            {
                TimerUtils.ClearTimeout(_tooltipTimer);
            }

            _tooltipTimer = TimerUtils.SetTimeout((sender, args) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    BdTips.Visibility = Visibility.Hidden;
                });
            }, 1000);
        }

        private void Zoom(double ratio, bool hasTooltip, MouseEventArgs e)
        {
            if (_imageData == null) return;
            // The current scale is derived from the size, not read from Ratio. Example: width 400
            // of a natural 1000 gives 0.4, and a wheel-up step makes 0.5.
            var curRatio = _imageData.Width/_imageData.NaturalWidth;
            // A scale under 0.01 counts as 0, so the next step starts from zero; ZoomTo then
            // raises anything below 0.01 back to the minimum.
            if (curRatio < _minZoomRatio) curRatio = 0;
            ratio = ratio + curRatio; // 相对于原始大小缩放ratio
            ZoomTo(ratio, hasTooltip, e);
            RaiseStateChanged(StateChangeTypeEnum.Ratio);
        }

        private void ZoomTo(double ratio, bool hasTooltip, MouseEventArgs e, bool zoomable = false)
        {
            // With zoomable set only the lower bound applies; otherwise the scale is clamped to
            // 0.01 through 100.
            ratio = Math.Max(ratio, _minZoomRatio);
            if (!zoomable)
            {
                ratio = Math.Min(Math.Max(ratio, _minZoomRatio), _maxZoomRatio);
            }

            // Scales within 5% of natural size snap to exactly 1, so stepping from an uneven
            // fitted scale (0.86 + 0.1 = 0.96) lands on 100%, the value Toggle tests for.
            if (ratio > 0.95 && ratio < 1.05)
            {
                ratio = 1;
            }

            var width = _imageData.NaturalWidth * ratio;
            var height = _imageData.NaturalHeight * ratio;

            if (e != null)
            {
                var offset = new Point(0, 0);
                var mousePos = e.GetPosition(this);
                // Keeps the point under the cursor fixed: Left shifts by the growth times the
                // cursor's fraction across the image. Example: width 400 to 500, Left 100, cursor
                // at 300 gives a fraction of 0.5, so Left becomes 50. The cursor is measured
                // against the whole control, and offset is zero.
                _imageData.Left -= (width - _imageData.Width)*((mousePos.X - offset.X - _imageData.Left)/_imageData.Width);
                _imageData.Top -= (height - _imageData.Height)*((mousePos.Y - offset.Y - _imageData.Top)/_imageData.Height);
            }
            else
            {
                // Without a mouse position the growth is split evenly, so the image stays centred
                // on its middle.
                _imageData.Left -= (width - _imageData.Width) / 2;
                _imageData.Top -= (height - _imageData.Height) / 2;
            }

            _imageData.Width = width;
            _imageData.Height = height;
            _imageData.Ratio = ratio;

            RenderImage();
            if (hasTooltip)
            {
                ShowTooltip();
            }
        }

        private void Prev(bool loop)
        {
            // Going below 0 wraps to the last item when looping and otherwise stays at 0; the
            // event is raised even if the index did not change.
            var index = Index - 1;
            if (index < 0)
            {
                index = loop ? ItemSource.Count - 1 : 0;
            }
            View(index);
            RaiseStateChanged(StateChangeTypeEnum.Index);
        }

        private void Next(bool loop)
        {
            // Going past the end wraps to 0 when looping and otherwise stays on the last item.
            var maxIndex = ItemSource.Count - 1;
            var index = Index + 1;
            if (index > maxIndex)
            {
                index = loop ? 0 : maxIndex;
            }
            View(index);
            RaiseStateChanged(StateChangeTypeEnum.Index);
        }

        private void Toggle()
        {
            if (_imageData == null) return;
            // At natural size the clone of the fitted state is restored, which also resets
            // rotation and pan; at any other scale the image zooms to 100% around its centre.
            if (Math.Abs(_imageData.Ratio - 1) < _epsilon) // 原始大小则还原
            {
                _imageData = _initImageData.Clone() as ImageData;
                RenderImage();
                ShowTooltip(false);
            }
            else
            {
                ZoomTo(1, true, null);
            }
            // The flag flips in either branch.
            _bFullScreen = !_bFullScreen;

            RaiseStateChanged(StateChangeTypeEnum.Toggle, _bFullScreen);
        }

        private void Rotate(double degree)
        {
            // The angle accumulates without being normalised, e.g. four clicks give 360; the drag
            // handler reduces it modulo 360.
            _imageData.Rotate = _imageData.Rotate + degree;
            RenderImage();
            RaiseStateChanged(StateChangeTypeEnum.Angle);
        }

        #endregion

    }
}
