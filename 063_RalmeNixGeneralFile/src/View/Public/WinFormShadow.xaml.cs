/*
 * Shows an image file, given by path through the ShadowUri dependency property, in the Shadow
 * image element. Setting ShadowUri to the path of an existing file loads its bytes into memory and
 * makes them the image source. A null value, an empty string or a path with no file leaves the
 * current image in place.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.IO;
using System.Windows.Media.Imaging;

namespace RalmeNix.GeneralFile.View.Public
{
    /// <summary>
    /// 用于winform宿主显示的阴影控件
    /// </summary>
    public partial class WinFormShadow : UserControl
    {
        //构造函数
        public WinFormShadow()
        {
            InitializeComponent();
        }

        public string ShadowUri
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Registered under the name ShadowUri although the field is ValueProperty. The default is
        /// an empty string, so nothing loads until a path is set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                DependencyProperty.Register("ShadowUri", typeof(string), typeof(WinFormShadow),
                    new PropertyMetadata(string.Empty, new PropertyChangedCallback(ValuePropertyChanged)));

        /// <summary>
        /// ShadowUri值发生变化时的回调
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void ValuePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            WinFormShadow _WinFormShadow = (WinFormShadow)obj;
            if (args.NewValue != null)
            {
                _WinFormShadow.SetShadow((string)args.NewValue);
            }
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        /// <param name="uri"></param>
        private void SetShadow(string uri)
        {
            if (File.Exists(uri))
            {
                BitmapImage _bi;
                // The whole file is read into a byte array and the reader disposed before
                // decoding. The image is therefore built from a MemoryStream, and the file itself
                // is not held open afterwards.
                using (BinaryReader br = new BinaryReader(File.Open(uri, FileMode.Open)))
                {
                    FileInfo fi = new FileInfo(uri);
                    byte[] bs = br.ReadBytes((int)fi.Length);
                    br.Close();
                    _bi = new BitmapImage();
                    _bi.BeginInit();
                    _bi.StreamSource = new MemoryStream(bs);
                    _bi.EndInit();
                    _bi.CacheOption = BitmapCacheOption.OnLoad;
                }
                Shadow.Source = _bi;
            }
        }
    }
}
