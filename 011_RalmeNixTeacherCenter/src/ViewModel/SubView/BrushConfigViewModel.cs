/*
 * Holds the pen settings a drawing surface can bind to: a fixed palette of six colour strings, a
 * line mode, a highlight flag and a current colour. The drawing-attributes property is rebuilt
 * from the highlight flag and the colour on every read, so those two values decide stroke size and
 * transparency. The setters raise change notifications, and LineMode raises one only on a real
 * change.
 */
using System.Collections.Generic;
using System.Windows.Ink;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.Helper;

namespace RalmeNix.TeacherCenter.ViewModel.SubView
{
    /// <summary>
    /// 笔配置类
    /// </summary>
    public class BrushConfigViewModel : ViewModelBase
    {
        private DrawingAttributes _currentDrawingAttribute;
        private bool _isHightlight;

        private List<string> _penColors = new List<string>();

        private LineModeEnum _lineMode;
        private Color _currentColor = Colors.Red;

        public BrushConfigViewModel()
        {
            // Entries are colour strings in #AARRGGBB form, and the palette order follows the
            // order of these calls.
            PenColors.Add("#FF52BF4E");
            PenColors.Add("#FF4466F5");
            PenColors.Add("#FF2E2E2E");
            PenColors.Add("#FFFAFAFA");
            PenColors.Add("#FFFAFA2E");
            PenColors.Add("#FFF84343");
        }

        public List<string> PenColors
        {
            get { return _penColors; }
            set
            {
                _penColors = value;
                RaisePropertyChanged("PenColors");
            }
        }
        /// <summary>
        /// 画笔属性
        /// </summary>
        public DrawingAttributes CurrentDrawingAttribute
        {
            get
            {
                // Each read starts from one of two helper attribute sets, chosen by IsHighlight,
                // and then overwrites size and colour, so a value stored by the setter is replaced
                // at the next read.
                _currentDrawingAttribute =  IsHighlight
                    ? TeachToolbarHelper.LightPenDrawAttr
                    : TeachToolbarHelper.PenDrawAttr;
                // Highlight gives 3 × 5 = 15 for height and width; the normal pen gives 0.5 × 5 =
                // 2.5.
                _currentDrawingAttribute.Height = (IsHighlight ? 3 : 0.5) * 5;
                _currentDrawingAttribute.Width = (IsHighlight ? 3 : 0.5) * 5;
                // Reading CurrentColor here applies the alpha that matches the current highlight
                // state.
                _currentDrawingAttribute.Color = CurrentColor;
                return _currentDrawingAttribute;
            }
            set
            {
                _currentDrawingAttribute = value;
                RaisePropertyChanged("CurrentDrawingAttribute");
            }
        }

        /// <summary>
        /// 画笔颜色
        /// </summary>
        public Color CurrentColor
        {
            get
            {
                // Alpha is reapplied on each read because IsHighlight may have changed since the
                // colour was set: 90 for highlight, 255 (opaque) otherwise. Red is the starting
                // colour.
                _currentColor.A = (byte) (IsHighlight ? 90 : 255);
                return _currentColor;
            }
            set
            {
                _currentColor = value;
                _currentColor.A = (byte)(IsHighlight ? 90 : 255);
                RaisePropertyChanged("CurrentColor");
            }
        }

        /// <summary>
        /// 是否是高亮笔
        /// </summary>
        public bool IsHighlight
        {
            get { return _isHightlight; }
            set
            {
                _isHightlight = value;
                RaisePropertyChanged("IsHighlight");
            }
        }

        /// <summary>
        /// 笔显示模式
        /// </summary>
        public LineModeEnum LineMode
        {
            get { return _lineMode; }
            set
            {
                if (_lineMode != value)
                {
                    _lineMode = value;
                    RaisePropertyChanged("LineMode");
                }
            }
        }
    }
}
