/*
 * Displays a picture that is loaded off the UI thread, with a waiting animation until it arrives.
 * Setting Source, or the first Loaded event, hands the URL to the nested ImageQueue, which stores
 * a weak reference to the control and wakes a single background thread. That thread loads http,
 * file or pack URIs at a decode size, freezes the bitmap and posts the result to the control's
 * Dispatcher. There the static OnComplete or OnFail handler checks that Source still matches the
 * loaded URL, then fades the picture in or shows the 404 resource. Source changes before the first
 * Loaded are not queued; OnLoaded queues the Source then.
 */
#region

using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using MelroRex.LaunchUtils;
using Image = System.Windows.Controls.Image;

#endregion

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    ///     加载图片
    /// </summary>
    [TemplatePart(Name = ImgLoaderName, Type = typeof(Image))]
    [TemplatePart(Name = ImgContentName, Type = typeof(Image))]
    [TemplatePart(Name = GrdContentName, Type = typeof(Grid))]
    public class AiImage : Control
    {
        /// <summary>
        ///     等待图片加载的动画
        /// </summary>
        private Storyboard _story;

        /// <summary>
        ///     等待图片加载的动画指示
        /// </summary>
        private Image _imgLoader;

        /// <summary>
        ///     显示图片的指示
        /// </summary>
        private Image _imgContent;

        /// <summary>
        ///     放置图片的元素
        /// </summary>
        private Grid _grdContent;

        /// <summary>
        ///     是否已经加载图片
        /// </summary>
        private bool _bLoaded;

        /// <summary>
        ///     放置图片元素的命名
        /// </summary>
        private const string GrdContentName = "GrdContent";

        /// <summary>
        ///     加载图片的命名
        /// </summary>
        private const string ImgLoaderName = "ImgLoader";

        /// <summary>
        ///     显示图片的命名
        /// </summary>
        private const string ImgContentName = "ImgContent";

        /// <summary>
        ///     图片加载失败时，是否显示404图片
        /// </summary>
        public static readonly DependencyProperty ShowImg404OnFailedProperty =
            DependencyProperty.Register("ShowImg404OnFailed", typeof (bool), typeof (AiImage), new PropertyMetadata(true));

        /// <summary>
        ///     等比缩放类型
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
            DependencyProperty.Register("Stretch", typeof (Stretch), typeof (AiImage), new PropertyMetadata(Stretch.UniformToFill));

        /// <summary>
        ///     图片加载失败时，是否显示404图片
        /// </summary>
        public bool ShowImg404OnFailed
        {
            get { return (bool) GetValue(ShowImg404OnFailedProperty); }
            set { SetValue(ShowImg404OnFailedProperty, value); }
        }

        /// <summary>
        ///     图片等比缩放类型
        /// </summary>
        public Stretch Stretch
        {
            get { return (Stretch) GetValue(StretchProperty); }
            set { SetValue(StretchProperty, value); }
        }

        /// <summary>
        ///     忽略图片内存分配，节约内存，但是比较耗CPU
        /// </summary>
        public bool IgnoreDecodeInfo { get; set; }

        /// <summary>
        ///     初始化
        /// </summary>
        static AiImage()
        {
            // Registers the default style key. The two subscriptions below are static, so one pair
            // of handlers serves every AiImage and takes the instance from the weak reference it
            // is given.
            DefaultStyleKeyProperty.OverrideMetadata(typeof (AiImage), new FrameworkPropertyMetadata(typeof (AiImage)));
            // Touching ImageQueue here runs its static constructor, which starts the download
            // thread when AiImage is first initialized.
            ImageQueue.OnComplete += ImageQueue_OnComplate;
            ImageQueue.OnFail += ImageQueueOnOnFail;
        }

        /// <summary>
        ///     图片队列中图片加载失败调用
        /// </summary>
        /// <param name="reference">图片的弱引用</param>
        /// <param name="url">图片地址</param>
        private static void ImageQueueOnOnFail(WeakReference reference, string url)
        {
            // Failures arrive with bNeedCheck and bFailed both true. CheckImage still drops a
            // result whose Source has changed since. A collected control (null Target) makes
            // GetSource throw inside CheckImage, which logs the exception and returns false.
            ShowContent(reference.Target as AiImage, url, true, true);
        }

        #region Source

        /// <summary>
        ///     图片路径属性的校验通知
        /// </summary>
        /// <param name="o">依赖对象</param>
        /// <param name="e">属性改变事件</param>
        private static void OnSourceWithSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var img = o as AiImage;
            if (img == null)
            {
                return;
            }
            // A non-string or null value becomes null. After the first Loaded, a null or empty URL
            // makes ImageQueue.Queue clear the shown picture; before it, Queue does nothing and
            // OnLoaded picks the value up.
            img.Queue(e.NewValue as String);
        }

        #endregion

        #region SourceProperty

        /// <summary>
        ///     图片路径
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.RegisterAttached("Source", typeof (String), typeof (AiImage),
                new PropertyMetadata(OnSourceWithSourceChanged));

        /// <summary>
        ///     图片路径
        /// </summary>
        public string Source
        {
            get { return (string) GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        ///     获取图片路径
        /// </summary>
        /// <param name="image">图片</param>
        /// <returns></returns>
        public static string GetSource(AiImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            return (string) image.GetValue(SourceProperty);
        }

        /// <summary>
        ///     设置图片路径
        /// </summary>
        /// <param name="image"></param>
        /// <param name="value"></param>
        public static void SetSource(AiImage image, string value)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            image.SetValue(SourceProperty, value);
        }
        #endregion

        /// <summary>
        ///     加载图片，显示本地图片的时候，对URL进行处理同时判断图片是否位于加载列表中
        /// </summary>
        /// <param name="img">图片</param>
        /// <param name="loadedUrl">路径</param>
        /// <returns>是否继续加载</returns>
        private static bool CheckImage(AiImage img, string loadedUrl)
        {
            try
            {
                // Source is normalized with the same rules LoadImage applies to the queued URL,
                // because the URL reported back is the rewritten one. Example: ".\Image\a.png"
                // loses the leading dot and backslash and becomes the app path followed by
                // "Image\a.png". A null Source throws here and ends in the catch.
                string url = GetSource(img);
                if (url.StartsWith(".") || url.StartsWith("Image"))
                {
                    url = AppUtils.GetAppPath() + url.TrimStart('.').Trim('\\');
                }
                else if (url.StartsWith("/") && url.Contains(";component"))
                {
                    url = "pack://application:,,," + url;
                }
                // Uses a prefix test rather than equality because LoadImage may strip the query
                // string after its retries: Source "x.png?v=1" still accepts a loaded "x.png". A
                // different current Source means the control has moved on, so the stale result is
                // dropped.
                if (!url.StartsWith(loadedUrl))
                {
                    return false;
                }
                // _imgContent is only null before OnApplyTemplate has run.
                if (img._imgContent == null)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception here, including one from a null img or null Source, counts as "do
                // not show".
                Log.Write(Log.LogType.Error, ex, "异步加载图片CheckImage方法异常：", "");
                return false;
            }
            return true;
        }

        /// <summary>
        ///     显示加载后的图片
        /// </summary>
        /// <param name="img">图片</param>
        /// <param name="loadedUrl">路径</param>
        /// <param name="bNeedCheck"></param>
        /// <param name="bFailed">是否失败</param>
        private static void ShowContent(AiImage img, string loadedUrl, bool bNeedCheck = true, bool bFailed = false)
        {
            // bNeedCheck is false only when the caller, ImageQueue_OnComplate, has already run
            // CheckImage.
            if (bNeedCheck && !CheckImage(img, loadedUrl))
            {
                return;
            }
            // Fades _imgContent from transparent to opaque over 500 ms. The fade also runs on
            // failure, before StopLoading swaps in the 404 picture.
            var story = new Storyboard();
            var animation = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(500)));
            Storyboard.SetTarget(animation, img._imgContent);
            Storyboard.SetTargetProperty(animation, new PropertyPath("Opacity"));
            story.Children.Add(animation);
            story.Begin();
            // Hides the loader through a posted dispatcher call, so it happens after this handler
            // returns.
            img.StopLoading(bFailed);
        }

        /// <summary>
        ///     处理队列返回的图片
        /// </summary>
        /// <param name="reference">队列的弱引用</param>
        /// <param name="loadedUrl">图片路径</param>
        /// <param name="bmp">图片对象</param>
        private static void ImageQueue_OnComplate(WeakReference reference, string loadedUrl, BitmapImage bmp)
        {
            // Runs on the control's UI thread, posted there by CompleteCallbackFunc. A control
            // collected since its request was queued is skipped.
            if (reference == null || reference.Target == null)
            {
                return;
            }
            var img = reference.Target as AiImage;
            if (img == null || !CheckImage(img, loadedUrl))
            {
                return;
            }
            // Stretch is restored from the property because an earlier failure may have set it to
            // None for the 404 picture.
            img._imgContent.Stretch = img.Stretch;
            img._imgContent.Source = bmp;
            ShowContent(img, loadedUrl, false);
        }

        /// <summary>
        ///     模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            // GetTemplateChild<T> puts a new, detached element in place of any missing part, so
            // these fields are never null afterwards. SbWaiting is looked up from the grid's
            // resources upward.
            _imgLoader = GetTemplateChild<Image>(ImgLoaderName);
            _imgContent = GetTemplateChild<Image>(ImgContentName);
            _grdContent = GetTemplateChild<Grid>(GrdContentName);
            _story = (Storyboard) _grdContent.TryFindResource("SbWaiting");
            // Loading is left to the Loaded event, when the template parts are in place.
            Loaded += OnLoaded;
        }

        /// <summary>
        ///     如果图片加载失败的时，获取显示图片
        /// </summary>
        /// <returns>图片</returns>
        private BitmapSource GetImgSourceFor404()
        {
            // Returns null when ShowImg404OnFailed is false, so a failed load leaves the image
            // empty. Otherwise it looks up N_Image404, which is null if that resource is missing
            // or is not a BitmapSource.
            if (!ShowImg404OnFailed)
            {
                return null;
            }
            return TryFindResource("N_Image404") as BitmapSource;
        }

        /// <summary>
        ///     加载时开始加载图片队列对象
        /// </summary>
        /// <param name="sender">图片对象</param>
        /// <param name="routedEventArgs">上下文对象</param>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // _bLoaded makes this run once per control. Once it is set, Queue passes later Source
            // changes straight to ImageQueue.
            if (_bLoaded)
            {
                return;
            }
            _bLoaded = true;
            var uri = (String) GetValue(SourceProperty);
            // An empty Source skips the queue and shows the 404 picture at once, with the loader
            // hidden.
            if (string.IsNullOrEmpty(uri))
            {
                _imgLoader.Visibility = Visibility.Collapsed;
                _imgContent.Source = GetImgSourceFor404();
                return;
            }
            try
            {
                // isControllable true is needed so that StopLoading's Pause(_imgLoader) can act on
                // this storyboard. Exceptions from starting it or from queueing are swallowed.
                _story.Begin(_imgLoader, true);
                Queue(uri);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        ///     队列图片对象
        /// </summary>
        /// <param name="url">图片路径</param>
        private void Queue(string url)
        {
            // Zero means no decode size on that axis; with both zero the picture decodes at full
            // size.
            var iWidth = 0;
            var iHeight = 0;
            // An explicit Width wins; otherwise ActualWidth is used, which is 0 before layout and
            // so leaves the decode width unset. The cast truncates: ActualWidth 120.7 gives 120.
            if (!double.IsNaN(Width))
            {
                iWidth = (int) Width;
            }
            else if (!double.IsNaN(ActualWidth))
            {
                iWidth = (int) ActualWidth;
            }
            if (!double.IsNaN(Height))
            {
                iHeight = (int) Height;
            }
            else if (!double.IsNaN(ActualHeight))
            {
                iHeight = (int) ActualHeight;
            }
            // Nothing is queued before the first Loaded. Example: Width unset, ActualWidth 120 and
            // Height 80 queue width 120 and height 0; with a width of 0, height 80 is passed
            // alone.
            if (_bLoaded)
            {
                // Only one decode size is passed, width first, so the decoder keeps the picture's
                // aspect ratio instead of squeezing it to the control's.
                ImageQueue.Queue(this, url, iWidth, iWidth != 0 ? 0 : iHeight);
            }
        }

        /// <summary>
        ///     停止加载图片显示
        /// </summary>
        /// <param name="bFailed">是否失败</param>
        private void StopLoading(bool bFailed = false)
        {
            // Posted to the Dispatcher rather than run inline. Pause uses the same containing
            // object that OnLoaded gave to Begin.
            Dispatcher.BeginInvoke(new Action(() =>
                                                          {
                                                              _story.Pause(_imgLoader);
                                                              _imgLoader.Visibility = Visibility.Collapsed;
                                                              if (bFailed)
                                                              {
                                                                  // None keeps the 404 bitmap at its own pixel size;
                                                                  // ImageQueue_OnComplate restores Stretch on a later
                                                                  // success.
                                                                  _imgContent.Stretch = Stretch.None;
                                                                  _imgContent.Source = GetImgSourceFor404();
                                                              }
                                                          }));
        }

        /// <summary>
        ///     获取模板对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="childName">对象名称</param>
        /// <returns>指定对象</returns>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement, new()
        {
            // Hides the framework's GetTemplateChild with a typed version. A missing or wrongly
            // typed part is replaced by new T(), which is outside the visual tree, so callers
            // never get null but that element is not shown.
            var obj = GetTemplateChild(childName) as T;
            if (obj == null)
            {
                obj = new T();
            }
            return obj;
        }

        /// <summary>
        ///     图片队列
        /// </summary>
        internal static class ImageQueue
        {
            /// <summary>
            ///     最大重复次数
            /// </summary>
            private const int MaxErrorTime = 5;

            /// <summary>
            ///     异步队列
            /// </summary>
            private static readonly AutoResetEvent autoResetEvent;

            /// <summary>
            ///     图片队列
            /// </summary>
            private static readonly Queue<ImageQueueInfo> Stacks = new Queue<ImageQueueInfo>();

            /// <summary>
            ///     图片加载完成事件
            /// </summary>
            /// <param name="reference">图片的弱引用</param>
            /// <param name="url">图片地址</param>
            /// <param name="bmp">图片</param>
            public delegate void CompleteDelegate(WeakReference reference, string url, BitmapImage bmp);

            /// <summary>
            ///     图片加载完成时触发的事件
            /// </summary>
            public static event CompleteDelegate OnComplete;

            /// <summary>
            ///     图片加载失败提示
            /// </summary>
            /// <param name="reference">图片的弱引用</param>
            /// <param name="url">图片地址</param>
            public delegate void FailDelegate(WeakReference reference, string url);

            /// <summary>
            ///     失败后触发的事件
            /// </summary>
            public static event FailDelegate OnFail;

            /// <summary>
            ///     构造函数
            /// </summary>
            static ImageQueue()
            {
                // Runs once, on first use of ImageQueue. The event starts unsignalled, and one
                // background thread, which does not keep the process alive, serves every request
                // in first-in, first-out order.
                autoResetEvent = new AutoResetEvent(false);
                var thread = new Thread(DownloadImage) {Name = "图片下载", IsBackground = true};
                thread.Start();
            }

            /// <summary>
            ///     加载远端图片对象
            /// </summary>
            /// <param name="uri">路径</param>
            /// <param name="iWidth">宽</param>
            /// <param name="iHeight">高</param>
            /// <param name="bForceRefresh">是否强制刷新</param>
            /// <returns></returns>
            private static BitmapImage DownloadHttpImage(Uri uri, int iWidth, int iHeight, bool bForceRefresh = false)
            {
                // Retries pass bForceRefresh true, which sends the request with NoCacheNoStore and
                // so bypasses the HTTP cache. The first attempt uses the default policy.
                byte[] bytes;
                using (var webClient = new WebClient())
                {
                    webClient.CachePolicy = new System.Net.Cache.HttpRequestCachePolicy(
                        bForceRefresh
                            ? System.Net.Cache.HttpRequestCacheLevel.NoCacheNoStore
                            : System.Net.Cache.HttpRequestCacheLevel.Default);
                    bytes = webClient.DownloadData(uri);
                }
                // OnLoad makes EndInit read and decode the whole stream, so the bitmap stays
                // usable after the MemoryStream is disposed. A width or height of zero leaves that
                // decode size unset.
                using (var ms = new System.IO.MemoryStream(bytes))
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    if (iWidth != 0)
                    {
                        bmp.DecodePixelWidth = iWidth;
                    }
                    if (iHeight != 0)
                    {
                        bmp.DecodePixelHeight = iHeight;
                    }
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bmp.StreamSource = ms;
                    bmp.EndInit();

                    return bmp;
                }
            }

            /// <summary>
            ///     加载包中图片
            /// </summary>
            /// <param name="uri">路径</param>
            /// <param name="iWidth">宽</param>
            /// <param name="iHeight">高</param>
            /// <returns></returns>
            private static BitmapImage LoadResourceImage(Uri uri, int iWidth, int iHeight)
            {
                // Pack resources are read through UriSource. OnLoad makes EndInit load the data
                // instead of waiting for first use.
                var bmp = new BitmapImage();
                bmp.BeginInit();
                if (iWidth != 0)
                {
                    bmp.DecodePixelWidth = iWidth;
                }
                if (iHeight != 0)
                {
                    bmp.DecodePixelHeight = iHeight;
                }
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                bmp.UriSource = uri;
                bmp.EndInit();
                return bmp;
            }

            /// <summary>
            ///     加载本地图片
            /// </summary>
            /// <param name="strPath">路径</param>
            /// <param name="iWidth">宽</param>
            /// <param name="iHeight">高</param>
            /// <returns></returns>
            private static BitmapImage LoadLocalImage(string strPath, int iWidth, int iHeight)
            {
                BitmapImage bmpRet;
                // ReadWrite sharing lets the file be opened while another handle has it open for
                // writing. The bitmap is decoded in EndInit and cloned before the FileStream is
                // closed.
                using (var fileStream = new System.IO.FileStream(strPath, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    if (iWidth != 0)
                    {
                        bmp.DecodePixelWidth = iWidth;
                    }
                    if (iHeight != 0)
                    {
                        bmp.DecodePixelHeight = iHeight;
                    }
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bmp.StreamSource = fileStream;
                    bmp.EndInit();
                    bmpRet = bmp.Clone();
                }
                return bmpRet;
            }

            /// <summary>
            ///     加载图片
            /// </summary>
            /// <param name="t">图片队列信息对象</param>
            private static void LoadImage(ImageQueueInfo t)
            {
                // Runs on the download thread. t.Url is rewritten in place with the same
                // normalization CheckImage uses, so retries start from the rewritten URL and
                // handlers receive it.
                try
                {
                    if (t.Url.StartsWith(".") || t.Url.StartsWith("Image"))
                    {
                        t.Url = AppUtils.GetAppPath() + t.Url.TrimStart('.').Trim('\\');
                    }
                    else if (t.Url.StartsWith("/") && t.Url.Contains(";component"))
                    {
                        t.Url = "pack://application:,,," + t.Url;
                    }
                    // A relative or malformed string makes the Uri constructor throw, and that
                    // failure goes through the retry path below.
                    var uri = new Uri(t.Url);
                    BitmapImage img = null;

                    // Only the http, file and pack schemes are loaded; any other scheme leaves img
                    // null and ends in the exception below. IgnoreDecodeInfo passes 0 for both
                    // sizes, so the picture decodes at full size.
                    if ("http".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                    {
                        img = DownloadHttpImage(uri, t.IgnoreDecodeInfo ? 0 : t.DecodeWidth,
                            t.IgnoreDecodeInfo ? 0 : t.DecodeHeight, t.ErrorTimes > 0);
                    }
                    else if ("file".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // A plain local path such as C:\a.png also parses with the file scheme and
                        // is used as it is. A string starting with "file:" is turned back into a
                        // path through LocalPath.
                        img = LoadLocalImage(t.Url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? uri.LocalPath : t.Url, t.IgnoreDecodeInfo ? 0 : t.DecodeWidth,
                            t.IgnoreDecodeInfo ? 0 : t.DecodeHeight);
                    }
                    else if ("pack".Equals(uri.Scheme, StringComparison.CurrentCultureIgnoreCase))
                    {
                        img = LoadResourceImage(uri, t.IgnoreDecodeInfo ? 0 : t.DecodeWidth,
                            t.IgnoreDecodeInfo ? 0 : t.DecodeHeight);
                    }
                    if (img != null)
                    {
                        // Freezing makes the bitmap, which was created on this thread, usable from
                        // the control's UI thread.
                        if (img.CanFreeze)
                        {
                            img.Freeze();
                        }
                        CompleteCallbackFunc(t, img);
                    }
                    else
                    {
                        throw new Exception("图片地址格式不正确");
                    }
                }
                catch (Exception ex)
                {
                    // Failures are retried at once, recursively, on this thread. ErrorTimes 1 to 4
                    // retry, so the full URL gets five attempts. On the fifth failure a URL with a
                    // query string is tried once more without it. If that attempt also fails,
                    // ErrorTimes reaches 6 and no '?' remains, so OnFail is raised and the error
                    // is logged.
                    if (++t.ErrorTimes < MaxErrorTime)
                    {
                        LoadImage(t);
                    }
                    else
                    {
                        if (t.Url.Contains("?"))
                        {
                            var iIndex = t.Url.IndexOf('?');
                            if (iIndex != -1)
                            {
                                t.Url = t.Url.Substring(0, iIndex);
                                LoadImage(t);
                                return;
                            }
                        }
                        ErrorCallbackFunc(t, t.Url);
                        Log.Write(Log.LogType.Error, ex, "AiImage加载失败：" + t.Url, "");
                    }
                }
            }

            /// <summary>
            ///     获取队列中第一个图片
            /// </summary>
            /// <returns>队列信息</returns>
            private static ImageQueueInfo GetNextImageInfo()
            {
                // Dequeues under the same lock that Queue uses. Returns null when the queue is
                // empty.
                ImageQueueInfo t = null;
                lock (Stacks)
                {
                    if (Stacks.Count > 0)
                    {
                        t = Stacks.Dequeue();
                    }
                }
                return t;
            }

            /// <summary>
            ///     完成图像加载到时执行体
            /// </summary>
            /// <param name="info">队列信息</param>
            /// <param name="image">图像对象</param>
            private static void CompleteCallbackFunc(ImageQueueInfo info, BitmapImage image)
            {
                // A missing or collected control drops the result. Otherwise the event is raised
                // through the control's Dispatcher, so OnComplete handlers run on its UI thread
                // and receive the rewritten URL.
                if (info == null || info.ImageReference == null)
                {
                    return;
                }
                var img = info.ImageReference.Target as AiImage;
                if (img == null)
                {
                    return;
                }
                img.Dispatcher.BeginInvoke(new Action<WeakReference, string, BitmapImage>((refrense, url, bmp) =>
                                                                                           {
                                                                                               if (OnComplete != null)
                                                                                               {
                                                                                                   OnComplete(refrense,
                                                                                                       url, bmp);
                                                                                               }
                                                                                           }),
                    info.ImageReference, info.Url, image);
            }

            /// <summary>
            ///     图片加载失败时执行体
            /// </summary>
            /// <param name="info">队列信息</param>
            /// <param name="url">图像路径</param>
            private static void ErrorCallbackFunc(ImageQueueInfo info, string url)
            {
                // Same routing as CompleteCallbackFunc, but raises OnFail.
                if (info == null || info.ImageReference == null)
                {
                    return;
                }
                var img = info.ImageReference.Target as AiImage;
                if (img == null)
                {
                    return;
                }
                img.Dispatcher.BeginInvoke(
                    new Action<WeakReference, string>(
                        (refrense, path) =>
                        {
                            if (OnFail != null)
                            {
                                OnFail(refrense, path);
                            }
                        }), info.ImageReference, url);
            }

            /// <summary>
            ///     加载图片
            /// </summary>
            private static void DownloadImage()
            {
                // Worker loop: take one request, load it, and block on the event only when the
                // queue looks empty. The count is checked before each wait, so requests added
                // while a load is running are still drained.
                for (; true;)
                {
                    ImageQueueInfo t = GetNextImageInfo();
                    if (t == null || t.ImageReference == null)
                    {
                        if (Stacks.Count <= 0)
                        {
                            autoResetEvent.WaitOne();
                        }
                        continue;
                    }
                    LoadImage(t);
                    if (Stacks.Count <= 0)
                    {
                        autoResetEvent.WaitOne();
                    }
                }
            }

            /// <summary>
            ///     队列图片
            /// </summary>
            /// <param name="img">图片对象</param>
            /// <param name="url">图片路径</param>
            /// <param name="iWidth">宽</param>
            /// <param name="iHeight">高</param>
            public static void Queue(AiImage img, string url, int iWidth, int iHeight)
            {
                // A null or empty URL is not queued; the picture is cleared at once on the calling
                // thread.
                if (string.IsNullOrEmpty(url))
                {
                    if (img._imgContent != null)
                    {
                        img._imgContent.Stretch = img.Stretch;
                        img._imgContent.Source = null;
                    }
                    return;
                }
                lock (Stacks)
                {
                    // The weak reference lets a control removed from the UI be collected while its
                    // request waits. IgnoreDecodeInfo is copied now, so a later change does not
                    // affect this request.
                    Stacks.Enqueue(new ImageQueueInfo
                                   {
                                       Url = url,
                                       DecodeWidth = iWidth,
                                       DecodeHeight = iHeight,
                                       ImageReference = new WeakReference(img),
                                       IgnoreDecodeInfo = img.IgnoreDecodeInfo
                                   });
                    // An AutoResetEvent stays signalled until the worker's next WaitOne, so a Set
                    // made while the worker is busy is not lost.
                    autoResetEvent.Set();
                }
            }

            /// <summary>
            ///     图片队列信息
            /// </summary>
            private class ImageQueueInfo
            {
                /// <summary>
                ///     图片引用
                /// </summary>
                public WeakReference ImageReference { get; set; }

                /// <summary>
                ///     URL
                /// </summary>
                public string Url { get; set; }

                /// <summary>
                ///     解码宽度
                /// </summary>
                public int DecodeWidth { get; set; }

                /// <summary>
                ///     解码高度
                /// </summary>
                public int DecodeHeight { get; set; }

                /// <summary>
                ///     错误次数
                /// </summary>
                public int ErrorTimes { get; set; }

                /// <summary>
                ///     忽略解码大小
                /// </summary>
                public bool IgnoreDecodeInfo { get; set; }
            }
        }
    }
}
