/*
 * Holds a whole mind-map canvas response: the topic list plus canvas-level settings. Text written
 * through the lowercase setters is parsed once into typed backing fields and read back through the
 * matching PascalCase getters. A typed getter read before its text setter runs returns the field
 * default, which is 0 for numbers and null for the brush.
 */
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows;

namespace RalmeNix.MindMap.Model
{
    public class NewMindMapResp
    {
        #region 属性

        /// <summary>
        /// 思维导图Model集合
        /// </summary>
        public ObservableCollection<Subject> subjectList { get; set; }

        /// <summary>
        /// Parsed with double.TryParse, so unparsable or null text gives 0 instead of an exception;
        /// for example "1.5" gives 1.5 and "abc" gives 0.
        /// </summary>
        private double _zoomRatio;
        /// <summary>
        /// 放大比例
        /// </summary>
        public string zoomRatio
        {
            set { double.TryParse(value, out _zoomRatio); }
        }

        /// <summary>
        /// 放大比例
        /// </summary>
        public double ZoomRatio
        {
            get { return _zoomRatio; }
        }

        /// <summary>
        /// Stays null until backgroundColor is written, so BackgroundColor can be null.
        /// </summary>
        private Brush _backgroundColor;
        /// <summary>
        /// 画布背景色
        /// </summary>
        public string backgroundColor
        {
            set
            {
                try
                {
                    // Null or empty text is replaced by #000000 before conversion, so a missing
                    // value yields black; "#FF0000" gives a red brush.
                    var color = System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value) ? "#000000" : value);
                    if (color != null)
                    {
                        _backgroundColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                    // ConvertFromString throws on text it does not recognize, and this catch
                    // stores the same black brush instead.
                    var color = System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _backgroundColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }
        /// <summary>
        /// 画布背景色
        /// </summary>
        public Brush BackgroundColor
        {
            get { return _backgroundColor; }
        }

        /// <summary>
        /// 画布壁纸
        /// </summary>
        public WallPaper wallPaper
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器返回值
        /// </summary>
        public ServerResult serverResult
        {
            get;
            set;
        }

        private int _curSelectedSubId;
        /// <summary>
        /// 当前选择的主题Id
        /// </summary>
        public string curSelectedSubId
        {
            // "12" gives 12, while non-integer text such as "12.5", or null, gives 0.
            set { int.TryParse(value, out _curSelectedSubId); }
        }

        /// <summary>
        /// 当前选择的主题Id
        /// </summary>
        public int CurSelectedSubId
        {
            get { return _curSelectedSubId; }
        }

        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public class ServerResult
        {
            /// <summary>
            /// 服务器返回的状态码
            /// </summary>
            public string resultCode { get; set; }
            /// <summary>
            /// 服务器返回的状态信息
            /// </summary>
            public string resultMessage { get; set; }
        }

        #endregion
    }
}
