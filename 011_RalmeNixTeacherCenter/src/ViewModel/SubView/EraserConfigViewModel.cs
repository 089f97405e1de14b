/*
 * Keeps the eraser settings: a size multiplier starting at 2.5 and a flag for erasing whole
 * strokes, each raising a change notification only when the value really changes.
 */
using System;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.TeacherCenter.ViewModel.SubView
{
    /// <summary>
    /// 橡皮擦配置类
    /// </summary>
    public class EraserConfigViewModel : ViewModelBase
    {
        private double _eraserShapeyRate = 2.5;
        /// <summary>
        /// 橡皮大小倍率
        /// </summary>
        public double EraserShapeRate
        {
            get { return _eraserShapeyRate; }
            set
            {
                // Changes of 0.1 or less are ignored: from 2.5, setting 2.55 keeps 2.5 and raises
                // nothing, while 2.7 is stored.
                if (Math.Abs(_eraserShapeyRate - value) > 0.1)
                {
                    _eraserShapeyRate = value;
                    RaisePropertyChanged("EraserShapeRate");
                }
            }
        }

        private bool _isStroke;
        /// <summary>
        /// 是否以笔画作为擦除笔画的单位
        /// </summary>
        public bool IsStroke
        {
            get { return _isStroke; }
            set
            {
                if (_isStroke != value)
                {
                    _isStroke = value;
                    RaisePropertyChanged("IsStroke");                  
                }
            }
        }
    }
}
