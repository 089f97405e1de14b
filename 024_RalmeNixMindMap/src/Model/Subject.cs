/*
 * Models one canvas topic and its parts (text, remark icon, picture attachment, priority icon,
 * straight and arc lines, wallpaper), plus attachment and save-parameter records. Most values
 * arrive as text through write-only lowercase setters and are converted at once into typed fields
 * read through PascalCase getters. Numbers go through TryParse and become 0 on bad text; colors
 * become SolidColorBrush with black as fallback; flags come from "1". Each setter works alone, so
 * values can arrive in any order, but a typed getter read before its setter returns the field
 * default.
 */
using System.Collections.Generic;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.Model;
using System;
using System.Windows;

namespace RalmeNix.MindMap.Model
{
    #region 控件模型

    /// <summary>
    /// 主题
    /// </summary>
    public class Subject : ModelBase
    {
        #region 属性

        /// <summary>
        /// This is the backing value for both ID members. The string side only writes it, so the
        /// original text cannot be read back.
        /// </summary>
        private int _subjectID;
        /// <summary>
        /// 节点ID
        /// </summary>
        public string subjectId
        {
            // int.TryParse rejects decimals and blanks: "7" gives 7, while "7.0", "" or null give
            // 0, which cannot be told apart from an ID of 0.
            set { int.TryParse(value, out _subjectID); }
        }

        /// <summary>
        /// 节点ID
        /// </summary>
        public int SubjectID
        {
            get { return _subjectID; }
        }

        /// <summary>
        /// 操作状态 add（新增）update（更新）delete（删除）delFile（删除附件）
        /// </summary>
        public string operateState { get; set; }

        private int _fatherSubjectID;
        /// <summary>
        /// 父节点ID
        /// </summary>
        public string fatherSubjectId
        {
            // Parsed like subjectId, so a missing parent ID and a parent ID of "0" both read as 0.
            set { int.TryParse(value, out _fatherSubjectID); }
        }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public int FatherSubjectID
        {
            get { return _fatherSubjectID; }
        }

        /// <summary>
        /// Defaults to false, so a topic whose data never sets isImportedSub reads as not imported.
        /// </summary>
        private bool _isImportedSub;
        /// <summary>
        /// 是否是导入的主题
        /// </summary>
        public string isImportedSub
        {
            // Only exactly "1" sets the flag; any other value, including null, clears it.
            set { _isImportedSub = value == "1"; }
        }

        /// <summary>
        /// 是否是导入的主题
        /// </summary>
        public bool IsImportedSub
        {
            get { return _isImportedSub; }
        }

        /// <summary>
        /// 主题内容
        /// </summary>
        public SubjectCharacter subjectCharacter { get; set; }

        /// <summary>
        /// 新建主题节点状态
        /// </summary>
        public string state { get; set; }

        /// <summary>
        /// 在新建主题节点中的位置
        /// </summary>
        public string newChildPos { get; set; }

        /// <summary>
        /// Null until subjectBackColor is written; a topic whose data lacks the color has a null
        /// SubjectBackColor rather than a black one.
        /// </summary>
        private Brush _subjectBackColor;
        /// <summary>
        /// 主题背景色
        /// </summary>
        public string subjectBackColor
        {
            set
            {
                try
                {
                    // Empty or null text is replaced with #000000 before conversion. Valid text
                    // such as "#80FF0000", or a named color like "Red", becomes a brush of that
                    // color.
                    var color = System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value) ? "#000000" : value);
                    // ConvertFromString returns object, so this check guards the unboxing cast to
                    // Color.
                    if(color!=null)
                    {
                        _subjectBackColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                    // Text the converter cannot parse throws. The catch swallows the exception and
                    // still stores black, so a bad color does not make the setter throw.
                    var color = System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _subjectBackColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }

        /// <summary>
        /// 主题背景色
        /// </summary>
        public Brush SubjectBackColor
        {
            get { return _subjectBackColor; }
        }

        /// <summary>
        /// Null until frameColor is written.
        /// </summary>
        private Brush _frameColor;
        /// <summary>
        /// 主题框线色
        /// </summary>
        public Brush FrameColor
        {
            get { return _frameColor; }
        }
        /// <summary>
        /// 主题框线色
        /// </summary>
        public string frameColor
        {
            set
            {
                try
                {
                    // Blank text gives black, and unparsable text falls into the catch, which also
                    // gives black.
                    var color = System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value) ? "#000000" : value);
                    if (color != null)
                    {
                        _frameColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                    var color = System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _frameColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }

        /// <summary>
        /// 节点level
        /// </summary>
        public string level { get; set; }

        /// <summary>
        /// 同级节点排序
        /// </summary>
        public string order { get; set; }

        /// <summary>
        /// Coordinates and sizes use double.TryParse with the current culture, so how text like
        /// "12.5" is read depends on that culture's decimal and group separators.
        /// </summary>
        private double _baseX;
        /// <summary>
        /// 位置坐标
        /// </summary>
        public string baseX
        {
            // A failed parse leaves 0, so a missing or malformed baseX reads as 0.
            set { double.TryParse(value, out _baseX); }
        }
        /// <summary>
        /// 位置坐标
        /// </summary>
        public double BaseX
        {
            get { return _baseX; }
        }

        private double _baseY;
        /// <summary>
        /// 位置坐标
        /// </summary>
        public string baseY
        {
            // Parsed the same way as baseX. For example "-40" gives -40, because negative
            // positions pass through unchanged.
            set { double.TryParse(value, out _baseY); }
        }
        /// <summary>
        /// 位置坐标
        /// </summary>
        public double BaseY
        {
            get { return _baseY; }
        }

        private double _height;
        /// <summary>
        /// 高
        /// </summary>
        public string height
        {
            // A bad or missing height reads as 0, the same as an explicit "0".
            set { double.TryParse(value, out _height); }
        }
        /// <summary>
        /// 高
        /// </summary>
        public double Height
        {
            get { return _height; }
        }

        private double _width;
        /// <summary>
        /// 宽
        /// </summary>
        public string width
        {
            // Parsed like height. Nothing bounds the value, so negative text yields a negative
            // width.
            set { double.TryParse(value, out _width); }
        }
        /// <summary>
        /// 宽
        /// </summary>
        public double Width
        {
            get { return _width; }
        }

        private double _areaHight;
        /// <summary>
        /// 区块高
        /// </summary>
        public string areaHeight
        {
            // Parsed independently of height, so nothing ties the area size to the topic size.
            set { double.TryParse(value, out _areaHight); }
        }
        /// <summary>
        /// 区块高
        /// </summary>
        public double AreaHeight
        {
            get { return _areaHight; }
        }

        private double _areaWidth;
        /// <summary>
        /// 区块宽
        /// </summary>
        public string areaWidth
        {
            // Same TryParse rule: "300" gives 300, but "300px" gives 0.
            set { double.TryParse(value, out _areaWidth); }
        }

        /// <summary>
        /// 区块宽
        /// </summary>
        public double AreaWidth
        {
            get { return _areaWidth; }
        }

        private double _buttonX;
        /// <summary>
        /// 续接按钮坐标
        /// </summary>
        public string buttonX
        {
            // buttonX and buttonY parse separately, so one can succeed while the other falls back
            // to 0.
            set { double.TryParse(value, out _buttonX); }
        }
        /// <summary>
        /// 续接按钮坐标
        /// </summary>
        public double ButtonX
        {
            get { return _buttonX; }
        }

        private double _buttonY;
        /// <summary>
        /// 续接按钮坐标
        /// </summary>
        public string buttonY
        {
            set { double.TryParse(value, out _buttonY); }
        }
        /// <summary>
        /// 续接按钮坐标
        /// </summary>
        public double ButtonY
        {
            get { return _buttonY; }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        public MindMapPriority priority { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public MindMapRemark remark { get; set; }

        /// <summary>
        /// 图片附件
        /// </summary>
        public FigureAttachment figureAttachment { get; set; }

        /// <summary>
        /// 本地图片附件集合
        /// </summary>
        public List<FigureAttachmentInfo> figureAttachments { get; set; }

        /// <summary>
        /// 连接线
        /// </summary>
        public List<ConnectLine> lineList { get; set; }

        /// <summary>
        /// 弧线
        /// </summary>
        public List<ArcLine> arcLineList { get; set; }

        /// <summary>
        /// 节点创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 节点更新时间
        /// </summary>
        public string updateTime { get; set; }

        /// <summary>
        /// 节点修改情况 add（新增节点）update（更新节点）delFile（删除附件）
        /// </summary>
        public string changeFlag { get; set; }

        /// <summary>
        /// 节点是否显示
        /// </summary>
        public string isShow { get; set; }

        /// <summary>
        /// 子主题的连线样式
        /// </summary>
        public string childLineStyle { get; set; }

        /// <summary>
        /// 主题的边框样式
        /// </summary>
        public string frameStyle { get; set; }

        #endregion
    }

    /// <summary>
    /// 主题内容
    /// </summary>
    public class SubjectCharacter
    {
        /// <summary>
        /// 主题内容
        /// </summary>
        public string subjectContent { get; set; }

        /// <summary>
        /// Null until subjectContentColor is written.
        /// </summary>
        private Brush _subjectContentColor;
        /// <summary>
        /// 主题内容色
        /// </summary>
        public string subjectContentColor
        {
            set
            {
                try
                {
                    // Blank text gives black. For example "#0000FF" gives a blue brush, and a
                    // value the converter rejects falls into the catch, which also stores black.
                    var color=System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value)?"#000000":value);
                    if(color!=null)
                    {
                        _subjectContentColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                    var color=System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _subjectContentColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }

        /// <summary>
        /// 主题内容色
        /// </summary>
        public Brush SubjectContentColor
        {
            get { return _subjectContentColor; }
        }

        /// <summary>
        /// This FontWeight is set only through isBold.
        /// </summary>
        private FontWeight _isBold;
        /// <summary>
        /// 是否加粗
        /// </summary>
        public string isBold
        {
            // Only the exact text "1" gives Bold; "0", "true", an empty string or null all give
            // Normal.
            set { _isBold=value=="1"?FontWeights.Bold:FontWeights.Normal; }
        }

        /// <summary>
        /// 是否加粗
        /// </summary>
        public FontWeight IsBold
        {
            get { return _isBold; }
        }

        /// <summary>
        /// 区块左上角坐标
        /// </summary>
        public string leftTopX { get; set; }

        /// <summary>
        /// 区块左上角坐标
        /// </summary>
        public string leftTopY { get; set; }

        /// <summary>
        /// 区块宽度
        /// </summary>
        public string characterAreaW { get; set; }

        /// <summary>
        /// 区块高度
        /// </summary>
        public string characterAreaH { get; set; }
    }

    /// <summary>
    /// 备注
    /// </summary>
    public class MindMapRemark
    {
        /// <summary>
        /// 备注内容
        /// </summary>
        public string remarkStr { get; set; }

        /// <summary>
        /// Remark icon geometry follows the topic pattern: each of the four values parses on its
        /// own and reads 0 when its text is missing or bad.
        /// </summary>
        private double _remLeftTopX;
        /// <summary>
        /// 备注图片左上角坐标
        /// </summary>
        public string remLeftTopX
        {
            // For example "15.5" gives 15.5, while "" gives 0.
            set { double.TryParse(value, out _remLeftTopX); }
        }
        /// <summary>
        /// 备注图片左上角坐标
        /// </summary>
        public double RemLeftTopX
        {
            get { return _remLeftTopX; }
        }

        private double _remLeftTopY;
        /// <summary>
        /// 备注图片左上角坐标
        /// </summary>
        public string remLeftTopY
        {
            set { double.TryParse(value, out _remLeftTopY); }
        }
        /// <summary>
        /// 备注图片左上角坐标
        /// </summary>
        public double RemLeftTopY
        {
            get { return _remLeftTopY; }
        }

        private double _remIconWidth;
        /// <summary>
        /// 备注图片宽度
        /// </summary>
        public string remIconWidth
        {
            // Width and height of the remark icon parse the same way. A zero size produced by bad
            // text is kept as is.
            set { double.TryParse(value, out _remIconWidth); }
        }
        /// <summary>
        /// 备注图片宽度
        /// </summary>
        public double RemIconWidth
        {
            get { return _remIconWidth; }
        }

        private double _remIconHeight;
        /// <summary>
        /// 备注图片高度
        /// </summary>
        public string remIconHeight
        {
            set { double.TryParse(value, out _remIconHeight); }
        }
        /// <summary>
        /// 备注图片高度
        /// </summary>
        public double RemIconHeight
        {
            get { return _remIconHeight; }
        }
    }

    /// <summary>
    /// 图片附件
    /// </summary>
    public class FigureAttachment
    {
        /// <summary>
        /// 图片附件内容
        /// </summary>
        public string figureStr { get; set; }

        /// <summary>
        /// Picture attachment geometry is parsed like the remark icon; figureStr itself stays raw
        /// text.
        /// </summary>
        private double _figureLeftTopX;
        /// <summary>
        /// 图片附件图片左上角坐标
        /// </summary>
        public string figureLeftTopX
        {
            // For example "8" gives 8, while null gives 0.
            set { double.TryParse(value, out _figureLeftTopX); }
        }
        /// <summary>
        /// 图片附件图片左上角坐标
        /// </summary>
        public double FigureLeftTopX
        {
            get { return _figureLeftTopX; }
        }

        private double _figureLeftTopY;
        /// <summary>
        /// 图片附件图片左上角坐标
        /// </summary>
        public string figureLeftTopY
        {
            set { double.TryParse(value, out _figureLeftTopY); }
        }
        /// <summary>
        /// 图片附件图片左上角坐标
        /// </summary>
        public double FigureLeftTopY
        {
            get { return _figureLeftTopY; }
        }

        private double _figureIconWidth;
        /// <summary>
        /// 图片附件图片宽度
        /// </summary>
        public string figureIconWidth
        {
            // A missing width reads 0 independently of the height, so an icon can end up with one
            // zero dimension.
            set { double.TryParse(value, out _figureIconWidth); }
        }
        /// <summary>
        /// 图片附件图片宽度
        /// </summary>
        public double FigureIconWidth
        {
            get { return _figureIconWidth; }
        }

        private double _figureIconHeight;
        /// <summary>
        /// 图片附件图片高度
        /// </summary>
        public string figureIconHeight
        {
            set { double.TryParse(value, out _figureIconHeight); }
        }
        /// <summary>
        /// 图片附件图片高度
        /// </summary>
        public double FigureIconHeight
        {
            get { return _figureIconHeight; }
        }
    }

    /// <summary>
    /// 优先级
    /// </summary>
    public class MindMapPriority
    {
        /// <summary>
        /// 优先级数字
        /// </summary>
        public string priorityNum{ get; set; }

        /// <summary>
        /// Priority icon geometry is parsed here, while priorityNum stays a raw string and is never
        /// parsed.
        /// </summary>
        private double _prioLeftTopX;
        /// <summary>
        /// 优先级左上角坐标
        /// </summary>
        public string prioLeftTopX
        {
            set { double.TryParse(value, out _prioLeftTopX); }
        }
        /// <summary>
        /// 优先级左上角坐标
        /// </summary>
        public double PrioLeftTopX
        {
            get { return _prioLeftTopX; }
        }

        private double _prioLeftTopY;
        /// <summary>
        /// 优先级左上角坐标
        /// </summary>
        public string prioLeftTopY
        {
            set { double.TryParse(value, out _prioLeftTopY); }
        }
        /// <summary>
        /// 优先级左上角坐标
        /// </summary>
        public double PrioLeftTopY
        {
            get { return _prioLeftTopY; }
        }

        private double _prioIconWidth;
        /// <summary>
        /// 优先级宽度
        /// </summary>
        public string prioIconWidth
        {
            // For example "20" gives 20; "twenty" gives 0.
            set { double.TryParse(value, out _prioIconWidth); }
        }
        /// <summary>
        /// 优先级宽度
        /// </summary>
        public double PrioIconWidth
        {
            get { return _prioIconWidth; }
        }

        private double _prioIconHeight;
        /// <summary>
        /// 优先级高度
        /// </summary>
        public string prioIconHeight
        {
            set { double.TryParse(value, out _prioIconHeight); }
        }
        /// <summary>
        /// 优先级高度
        /// </summary>
        public double PrioIconHeight
        {
            get { return _prioIconHeight; }
        }
    }

    /// <summary>
    /// 连接线
    /// </summary>
    public class ConnectLine
    {
        /// <summary>
        /// 连接线ID
        /// </summary>
        public string lineId { get; set; }

        /// <summary>
        /// Start and end points parse separately. A line with one bad coordinate keeps the other
        /// three values and reads 0 for the bad one.
        /// </summary>
        private double _startPointX;
        /// <summary>
        /// 起始坐标
        /// </summary>
        public string startPointX
        {
            set { double.TryParse(value, out _startPointX); }
        }
        /// <summary>
        /// 起始坐标
        /// </summary>
        public double StartPointX
        {
            get { return _startPointX; }
        }

        private double _startPointY;
        /// <summary>
        /// 起始坐标
        /// </summary>
        public string startPointY
        {
            set { double.TryParse(value, out _startPointY); }
        }
        /// <summary>
        /// 起始坐标
        /// </summary>
        public double StartPointY
        {
            get { return _startPointY; }
        }

        private double _endPointX;
        /// <summary>
        /// 终点坐标
        /// </summary>
        public string endPointX
        {
            // For example "100.25" gives 100.25 under a culture that uses a dot as the decimal
            // separator.
            set { double.TryParse(value, out _endPointX); }
        }
        /// <summary>
        /// 终点坐标
        /// </summary>
        public double EndPointX
        {
            get { return _endPointX; }
        }

        private double _endPointY;
        /// <summary>
        /// 终点坐标
        /// </summary>
        public string endPointY
        {
            set { double.TryParse(value, out _endPointY); }
        }
        /// <summary>
        /// 终点坐标
        /// </summary>
        public double EndPointY
        {
            get { return _endPointY; }
        }

        /// <summary>
        /// 是否实线
        /// </summary>
        public string isSolidLine { get; set; }

        /// <summary>
        /// 操作状态 add(新增)delete(删除)
        /// </summary>
        public string state { get; set; }

        /// <summary>
        /// Null until lineColor is written.
        /// </summary>
        private Brush _lineColor;
        /// <summary>
        /// 连线颜色
        /// </summary>
        public Brush LineColor
        {
            get { return _lineColor; }
        }
        /// <summary>
        /// 连线颜色
        /// </summary>
        public string lineColor
        {
            // Same color rule as the topic colors: blank or unparsable text gives black.
            set 
            {
                try
                {
                    var color = System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value) ? "#000000" : value);
                    if (color != null)
                    {
                        _lineColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                   var color = System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _lineColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 弧线
    /// </summary>
    public class ArcLine
    {
        /// <summary>
        /// 弧线ID
        /// </summary>
        public string lineId { get; set; }

        /// <summary>
        /// 起始坐标
        /// </summary>
        public string startPointX { get; set; }

        /// <summary>
        /// 起始坐标
        /// </summary>
        public string startPointY { get; set; }

        /// <summary>
        /// 终点坐标
        /// </summary>
        public string endPointX { get; set; }

        /// <summary>
        /// 终点坐标
        /// </summary>
        public string endPointY { get; set; }

        /// <summary>
        /// 弧线中间点坐标
        /// </summary>
        public string centerPointX { get; set; }

        /// <summary>
        /// 弧线中间点坐标
        /// </summary>
        public string centerPointY { get; set; }

        /// <summary>
        /// 弧度
        /// </summary>
        public string arc { get; set; }

        /// <summary>
        /// 操作状态 add(新增)delete(删除)
        /// </summary>
        public string state { get; set; }

        /// <summary>
        /// Unlike ConnectLine, the arc's coordinates and arc value stay raw strings, and only its
        /// color is converted.
        /// </summary>
        private Brush _arcLineColor;
        /// <summary>
        /// 连线颜色
        /// </summary>
        public Brush ArcLineColor
        {
            get { return _arcLineColor; }
        }
        /// <summary>
        /// 连线颜色
        /// </summary>
        public string arcLineColor
        {
            // Blank or unparsable text gives black, as for lineColor.
            set
            {
                try
                {
                    var color = System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(value) ? "#000000" : value);
                    if (color != null)
                    {
                        _arcLineColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
                catch
                {
                    var color = System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                    if (color != null)
                    {
                        _arcLineColor = new SolidColorBrush((System.Windows.Media.Color)color);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 画布壁纸
    /// </summary>
    public class WallPaper
    {
        /// <summary>
        /// 画布壁纸地址
        /// </summary>
        public string wallPaperPath { get; set; }

        /// <summary>
        /// Holds the default enum value until paperShowStyle or PaperShowStyle is written.
        /// </summary>
        private WallPaperStyle _paperShowStyle;
        /// <summary>
        /// 画布壁纸显示样式
        /// </summary>
        public string paperShowStyle
        {
            set 
            {
                try
                {
                    // Enum.Parse needs a member name with matching case. Null, empty or unknown
                    // text throws, and the exception is caught.
                    _paperShowStyle = (WallPaperStyle)Enum.Parse(typeof(WallPaperStyle), value);
                }
                catch
                {
                    // Any failed parse falls back to Tile, for example "tile" in lower case or an
                    // empty string.
                    _paperShowStyle = WallPaperStyle.Tile;
                }
            }
        }

        /// <summary>
        /// 画布壁纸显示样式
        /// </summary>
        public WallPaperStyle PaperShowStyle
        {
            get { return _paperShowStyle; }
            // Unlike the other typed getters, this one can also be set directly, which bypasses
            // text parsing.
            set { _paperShowStyle = value; }
        }
    }

    #endregion

	/// <summary>
    /// 本地化图片附件信息类
    /// </summary>
    public class FigureAttachmentInfo : ModelBase
    {

        /// <summary>
        /// Explicit name; when it is null or empty, the getter derives a name from the file paths
        /// instead.
        /// </summary>
        private string _contentName;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string contentName
        {
            get
            {
                // An empty string set here is treated like null, so the derived name is returned.
                if (string.IsNullOrEmpty(_contentName))
                {
                    // localUrl wins when present. remoteUrl is used only when localUrl is null or
                    // empty, and it is passed on even if it is empty as well.
                    if (!string.IsNullOrEmpty(localUrl))
                        return MelroRex.LaunchUtils.FileUtils.GetFileName(localUrl);
                    else 
                        return MelroRex.LaunchUtils.FileUtils.GetFileName(remoteUrl);
                }
                else return _contentName;
            }
            set
            {
                _contentName = value;
            }
        }

        /// <summary>
        /// 资源id 
        /// </summary>
		public string contentId {get; set;}
        /// <summary>
        /// 资源文件ID
        /// </summary>
		public string fileId {get; set;}
        /// <summary>
        /// 文件路径
        /// </summary>
		public string localUrl { get; set; }
        /// <summary>
        /// 文件路径
        /// </summary>
        public string remoteUrl
        {
            // Used for the derived name when localUrl is empty, and by FigureAttachmentConvert to
            // build the server address.
            get;
            set;
        }
        /// <summary>
        ///文件大小
        /// </summary>
        public string fileSize
        {
            get;
            set;
        }
        /// <summary>
        /// The stored extension is returned only for attachments whose type is not 0.
        /// </summary>
        private string _format;
        /// <summary>
        /// 扩展名
        /// </summary>
        public string format
        {
            get
            {
                // A local attachment (type 0) reports the extension of localUrl and ignores any
                // value set through format. For example, a set value "jpg" is returned only when
                // figureAttachmentType is not 0.
                if (figureAttachmentType == 0)
                    return MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(localUrl);
                else return _format;
            }
            // The value is stored even for local attachments, where the getter does not return it.
            set { _format = value; }
        }
        /// <summary>
        /// 加密内容
        /// </summary>
        public string contentKey
        {
            // Passed as the key in the ResourceEncryptInfo that FigureAttachmentConvert builds.
            get;
            set;
        }
        /// <summary>
        /// 是否加密
        /// </summary>
        public string isEncrypt
        {
            // Passed as text to ResourceEncryptStatus.GetANewStatus during conversion.
            get;
            set;
        }
        /// <summary>
        /// 资源编号 
        /// </summary>
		public string contentNo
        {
            get;
            set;
        }
        /// <summary>
        /// 资源版本 
        /// </summary>
        public string contentVersion
        {
            get;
            set;
        }

        /// <summary>
        /// 是否流媒体文件
        /// </summary>
        public string isStreamFile
        {
            // During conversion, only the exact text "1" marks the attachment as streamed at
            // first.
            get;
            set;
        }
        
        /// <summary>
        /// ImageUrl is the only property in this class that raises a change notification.
        /// </summary>
        private string _imageUrl;
        /// <summary>
        /// 显示在控制面板上的URI
        /// </summary>
        public string ImageUrl
        {
            get
            {
                return this._imageUrl;
            }
            set
            {
                _imageUrl = value;
                // The notification is raised even when the new value equals the old one.
                RaisePropertyChanged("ImageUrl");
            }
        }

		/// <summary>
        /// 文件MD5
        /// </summary>
        public string fileMd5Code
        {
            // Copied into the converted URI info; a server lookup that finds a real file replaces
            // it.
            get;
            set;
        }
        /// <summary>
        /// 子资源类型1:视频(FLV); 2:视频(mp4); 3:图片; 4:压缩文件;  5:文本型(PDF);  6:课件(C);7:课件(AF);8:课件(U3D);9:课件(H5); 10:课件(3dmax);11:课件(SF);12:课件(nd);13:作业;14:音频;  15:文档(doc);16:文档(txt);17:文档(exel);18:文档(ppt); 19:移动课件(nq); 20:移动课件(ar); 21视频(MP4)转码后视频文件(FLV); 22 (课堂)动画
        /// </summary>
        public string subContentType
        {
            // Kept as raw text. FigureAttachmentConvert passes it to the resource type service to
            // choose the hot type for non-local attachments.
            get;
            set;
        }

        /// <summary>
        /// 图片附件类型 0：本地 1：服务器
        /// </summary>
        public int figureAttachmentType { get; set; }

        /// <summary>
        /// 图片附件的位置信息
        /// </summary>
        public double leftTopX { get; set; }

        /// <summary>
        /// These are plain doubles, unlike the string-parsed geometry of FigureAttachment, so
        /// callers set numbers directly.
        /// </summary>
        public double leftTopY { get; set; }

        /// <summary>
        /// Icon width and height are set directly, like leftTopX and leftTopY, with no parsing or
        /// fallback.
        /// </summary>
        public double figureAttachIconW { get; set; }

        public double figureAttachIconH { get; set; }
    }

    /// <summary>
    /// 保存思维导图参数
    /// </summary>
    public class SaveMindMapInfo
    {
        /// <summary>
        /// 思维导图ID
        /// </summary>
        public string MindMapID { get; set; }
        /// <summary>
        /// 导图标题
        /// </summary>
        public string MindMapTitle { get; set; }
        /// <summary>
        /// 所属活动ID
        /// </summary>
        public string PushId { get; set; }
        /// <summary>
        /// 课段
        /// </summary>
        public string SchoolSection { get; set; }
        /// <summary>
        /// 年级
        /// </summary>
        public string GradeId { get; set; }
        /// <summary>
        /// 学科
        /// </summary>
        public string SubjectId { get; set; }
        /// <summary>
        /// 学期ID
        /// </summary>
        public string TermId { get; set; }
        /// <summary>
        /// 共享范围
        /// </summary>
        public string ShareRange { get; set; }
        /// <summary>
        /// 导图码
        /// </summary>
        public string MindMapCode { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionNum { get; set; }
        /// <summary>
        /// 保存方式 SaveWithLocked-加锁保存 Normal-普通保存
        /// </summary>
        public Enums.MindMapSaveType SaveType { get; set; }
        /// <summary>
        /// 思维导图环境
        /// </summary>
        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment { get; set; }
    }
}
