using System;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MelroRex.LaunchUtils;

namespace RalmeNix.CustomControls.Gif
{
    /// <summary>
    /// Shows the picture at Source (a file path or an http(s) address), stretched to the
    /// control's size; an animated GIF plays its frames in a loop.
    /// </summary>
    public class GifImage : UserControl
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(string),
            typeof(GifImage), new PropertyMetadata(null, (d, e) => ((GifImage)d).Load((string)e.NewValue)));

        /// <summary>
        /// 图片加载失败
        /// </summary>
        public static readonly RoutedEvent ImageFailedEvent = EventManager.RegisterRoutedEvent("ImageFailed",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GifImage));

        private readonly Image _image = new Image { Stretch = Stretch.Fill };

        public GifImage()
        {
            Content = _image;
        }

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public event RoutedEventHandler ImageFailed
        {
            add { AddHandler(ImageFailedEvent, value); }
            remove { RemoveHandler(ImageFailedEvent, value); }
        }

        private void Load(string source)
        {
            _image.BeginAnimation(Image.SourceProperty, null);
            _image.Source = null;
            if (string.IsNullOrEmpty(source)) return;
            try
            {
                if (source.StartsWith("http://") || source.StartsWith("https://"))
                {
                    var state = new WebReadState
                    {
                        webRequest = WebRequest.Create(source),
                        memoryStream = new MemoryStream(),
                        buffer = new byte[8192]
                    };
                    state.webRequest.BeginGetResponse(OnWebResponse, state);
                    return;
                }
                Show(new MemoryStream(File.ReadAllBytes(source)));
            }
            catch (Exception ex)
            {
                OnFailed(ex);
            }
        }

        private void OnWebResponse(IAsyncResult result)
        {
            var state = (WebReadState)result.AsyncState;
            try
            {
                state.readStream = state.webRequest.EndGetResponse(result).GetResponseStream();
                state.readStream.BeginRead(state.buffer, 0, state.buffer.Length, OnWebRead, state);
            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(new Action(() => OnFailed(ex)));
            }
        }

        private void OnWebRead(IAsyncResult result)
        {
            var state = (WebReadState)result.AsyncState;
            try
            {
                var read = state.readStream.EndRead(result);
                if (read > 0)
                {
                    state.memoryStream.Write(state.buffer, 0, read);
                    state.readStream.BeginRead(state.buffer, 0, state.buffer.Length, OnWebRead, state);
                    return;
                }
                state.readStream.Close();
                state.memoryStream.Position = 0;
                // A download that finishes after Source has moved on is dropped.
                var address = state.webRequest.RequestUri.OriginalString;
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (address != Source) return;
                    try
                    {
                        Show(state.memoryStream);
                    }
                    catch (Exception ex)
                    {
                        OnFailed(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(new Action(() => OnFailed(ex)));
            }
        }

        /// <summary>
        /// A still picture is shown as it is; the frames of an animation are drawn one over the
        /// other at their offsets, as GIF frames only hold what changed, and played with their
        /// delays.
        /// </summary>
        private void Show(Stream stream)
        {
            var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            var frames = decoder.Frames;
            if (frames.Count == 1)
            {
                _image.Source = frames[0];
                return;
            }

            var width = Query(decoder.Metadata, "/logscrdesc/Width", frames[0].PixelWidth);
            var height = Query(decoder.Metadata, "/logscrdesc/Height", frames[0].PixelHeight);
            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = RepeatBehavior.Forever };
            var time = TimeSpan.Zero;
            BitmapSource previous = null;
            foreach (var frame in frames)
            {
                var metadata = frame.Metadata as BitmapMetadata;
                var visual = new DrawingVisual();
                using (var context = visual.RenderOpen())
                {
                    if (previous != null) context.DrawImage(previous, new Rect(0, 0, width, height));
                    context.DrawImage(frame, new Rect(Query(metadata, "/imgdesc/Left", 0), Query(metadata, "/imgdesc/Top", 0),
                        frame.PixelWidth, frame.PixelHeight));
                }
                var composed = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
                composed.Render(visual);
                composed.Freeze();
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(composed, KeyTime.FromTimeSpan(time)));
                // The delay is in hundredths of a second; a frame without one shows for 0.1 s.
                var delay = Query(metadata, "/grctlext/Delay", 0);
                time += TimeSpan.FromMilliseconds(delay > 0 ? delay * 10 : 100);
                // Disposal 2 clears the frame's area before the next one, 3 goes back to the
                // picture before it.
                var disposal = Query(metadata, "/grctlext/Disposal", 0);
                if (disposal == 2) previous = null;
                else if (disposal != 3) previous = composed;
            }
            animation.Duration = time;
            _image.BeginAnimation(Image.SourceProperty, animation);
        }

        private static int Query(ImageMetadata metadata, string query, int fallback)
        {
            try
            {
                var value = (metadata as BitmapMetadata)?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (NotSupportedException)
            {
                return fallback;
            }
        }

        private void OnFailed(Exception ex)
        {
            Log.Write(Log.LogType.Error, ex, "GifImage", Source);
            RaiseEvent(new GifImageExceptionRoutedEventArgs(ImageFailedEvent, this) { ErrorException = ex });
        }
    }
}
