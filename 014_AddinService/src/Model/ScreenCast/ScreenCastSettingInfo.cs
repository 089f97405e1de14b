/*
 * Holds the screen cast picture settings chosen for one user: which kind of setting was picked,
 * plus frame rate, quality, resolution and bitrate as integers. Each property writes its backing
 * field and raises a change notice under its own name, with no range check and no test for an
 * unchanged value, so a bound view updates on every assignment.
 */
using System;
using AddinService.Enum.ScreenCast;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.ScreenCast
{
    /// <summary>
    /// 当前选择画质信息
    /// </summary>
    public class ScreenCastSettingInfo : ModelBase
    {
        private String _userId;

        /// <summary>
        ///     用户ID
        /// </summary>
        public String UserId
        {
            get { return _userId; }
            set
            {
                _userId = value;
                RaisePropertyChanged("UserId");
            }
        }

        /// <summary>
        /// The property below has the same name as its enum type; C# allows this and resolves the
        /// name by context, as a type or as the property.
        /// </summary>
        private ScreenCastSettingType _screenCastSettingType;

        /// <summary>
        ///     标记选择默认画质还是自定义画质
        /// </summary>
        public ScreenCastSettingType ScreenCastSettingType
        {
            get { return _screenCastSettingType; }
            set
            {
                _screenCastSettingType = value;
                RaisePropertyChanged("ScreenCastSettingType");
            }
        }

        private int _frameRate;

        /// <summary>
        /// 帧速
        /// </summary>
        public int FrameRate
        {
            get { return _frameRate; }
            set
            {
                _frameRate = value;
                RaisePropertyChanged("FrameRate");
            }
        }

        private int _quality;

        /// <summary>
        /// 图像质量
        /// </summary>
        public int Quality
        {
            get { return _quality; }
            set
            {
                _quality = value;
                RaisePropertyChanged("Quality");
            }
        }

        private int _resolution;

        /// <summary>
        /// 分辨率
        /// </summary>
        public int Resolustion
        {
            get { return _resolution; }
            set
            {
                _resolution = value;
                // The notice name follows the property spelling Resolustion, not the field name;
                // bindings must use Resolustion.
                RaisePropertyChanged("Resolustion");
            }
        }

        private int _bitrate;

        /// <summary>
        /// 数据压缩
        /// </summary>
        public int Bitrate
        {
            get { return _bitrate; }
            set
            {
                _bitrate = value;
                RaisePropertyChanged("Bitrate");
            }
        }
    }
}
