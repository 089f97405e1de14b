using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.GeneralFile.Model;

namespace RalmeNix.GeneralFile.Control
{
    /// <summary>
    /// Shows one picture of a list (a local path or an http address) in the web view, zoomed by
    /// Ratio and turned by Degree. A page shown in it reports its own paging, zoom and rotation back
    /// through ImageJsCallback.
    /// </summary>
    public partial class ImageViewer : UserControl, IDisposable
    {
        private ObservableCollection<string> _imageFiles;
        private int _currentIndex;
        private double _ratio = 1;
        private int _degree;
        private bool _created;

        public ImageViewer()
        {
            InitializeComponent();
            WebKit.RegisterJsObject(new ImageJsCallback(this));
            WebKit.AfterCreated += WebKit_AfterCreated;
        }

        /// <summary>
        /// The pictures; setting them shows the first.
        /// </summary>
        public ObservableCollection<string> ImageFiles
        {
            get { return _imageFiles; }
            set
            {
                _imageFiles = value;
                _currentIndex = 0;
                Show();
            }
        }

        /// <summary>
        /// The index of the picture shown in ImageFiles; an index outside the list is ignored.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                if (_imageFiles == null || value < 0 || value >= _imageFiles.Count || value == _currentIndex)
                {
                    return;
                }
                _currentIndex = value;
                Show();
            }
        }

        /// <summary>
        /// The zoom, 1 for the picture's own size; 0 or less is ignored.
        /// </summary>
        public double Ratio
        {
            get { return _ratio; }
            set
            {
                if (value <= 0)
                {
                    return;
                }
                _ratio = value;
                ZoomTransform.ScaleX = value;
                ZoomTransform.ScaleY = value;
            }
        }

        /// <summary>
        /// The clockwise turn in degrees.
        /// </summary>
        public int Degree
        {
            get { return _degree; }
            set
            {
                _degree = value;
                RotateTransform.Angle = value;
            }
        }

        public void Dispose()
        {
            WebKit.AfterCreated -= WebKit_AfterCreated;
            WebKit.Dispose();
        }

        private void WebKit_AfterCreated()
        {
            DispatcherUtils.Invoke(() =>
            {
                _created = true;
                Show();
            });
        }

        /// <summary>
        /// Navigates to the current picture once the browser exists.
        /// </summary>
        private void Show()
        {
            if (!_created || _imageFiles == null || _currentIndex >= _imageFiles.Count || string.IsNullOrEmpty(_imageFiles[_currentIndex]))
            {
                return;
            }
            var file = _imageFiles[_currentIndex];
            WebKit.Url = Path.IsPathRooted(file) && !file.Contains("://") ? new Uri(file).AbsoluteUri : file;
        }
    }
}
