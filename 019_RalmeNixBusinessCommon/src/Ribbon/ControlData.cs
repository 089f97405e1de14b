/*
 * Holds the display and command state of one ribbon control (key, texts, images, tooltip parts,
 * command, visibility and flags) and reports each change through PropertyChanged so that bound
 * views can refresh. Each property setter stores its backing field and then calls
 * OnPropertyChanged. Most setters skip the notification when the new value equals the old one,
 * while ModuleName, Label, ToolTipTitle, Content, CanSetting and OnSetting notify on every
 * assignment. Visibility has two paths: the IsVisible setter raises VisiableChanged and then
 * PropertyChanged, while SetVisible raises only PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;

namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// Contains information about a Ribbon control.
    /// </summary>
    public class ControlData : INotifyPropertyChanged
    {

        /// <summary>
        /// Backing fields start at their type defaults unless given an initializer, so a new
        /// instance has null texts, images and command, zero ShowNumber and false flags.
        /// </summary>
        private string _moduleName;
        private string _textKey;
        private string _toolTipTitleKey;
        private string _label;
        private Uri _largeImage;
        private Uri _largeImage_MouseOn;
        private Uri _largeImage_Disable;
        private Uri _smallImage_MouseOn;
        private Uri _smallImage;
        private Uri _smallImage_Disable;
        private string _toolTipTitle;
        private object _toolTipDescription;
        private Uri _toolTipImage;
        private string _toolTipFooterTitle;
        private string _toolTipFooterDescription;
        private Uri _toolTipFooterImage;
        private ICommand _command;
        private object _commandParameter;
        /// <summary>
        /// Starts as true so a newly created control is usable before anything sets IsEnabled.
        /// </summary>
        private bool _isEnabled = true;
        private string _keyTip;
        /// <summary>
        /// Not initialized, so ImageMode starts at the enum's zero value until it is assigned.
        /// </summary>
        private ImageMode _imageMode;
        private int _showNumber;
        private object _tag;
        /// <summary>
        /// Not initialized; Visibility's zero value is Visible, so a new control starts visible,
        /// and a first assignment of Visible raises no event.
        /// </summary>
        private Visibility _isVisible;
        private object _content;
        private bool _canSetting;
        private bool _onSetting;

        /// <summary>
        /// Delegate for Visible or Collapse值
        /// </summary>
        /// <param name="sender"></param>
        public delegate void VisiableChangedHandler(object sender);

        /// <summary>
        /// Event which is triggered by Visible or Collapse值.
        /// </summary>
        public event VisiableChangedHandler VisiableChanged;
       
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        public ControlData(string key)
        {
            // Only the key is set; every other property keeps its default until a caller assigns
            // it.
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        public ControlData(string key, string textKey)
        {
            // Key is an auto-property with no notification, so setting it here raises nothing.
            Key = key;
            // Goes through the TextKey setter rather than the field, so a null textKey leaves the
            // key null, and a non-null one raises PropertyChanged while no handler can be attached
            // yet.
            TextKey = textKey;
        }

        /// <summary>
        /// 控件关键字
        /// </summary>
        public string Key { get; set; }

        
        /// <summary>
        /// 工具条所在的模块名
        /// </summary>
        public string ModuleName
        {
            get { return this._moduleName; }
            set
            {
                // Stores and notifies without comparing, so assigning the same module name again
                // still raises PropertyChanged.
                this._moduleName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("ModuleName"));
            }
        }


       /// <summary>
       /// Gets or sets the localization key that is used to retrieve the translation of the text from the dictionary (optional).
       /// </summary>
       /// <value>The text key.</value>
        public string TextKey
        {
            get { return _textKey; }
            set
            {
                // Null is ignored rather than stored, so once TextKey has a value it cannot be
                // cleared back to null through this setter; an equal string is also ignored and
                // raises nothing.
                if (value != null && value != _textKey)
                {
                    _textKey = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("_textKey"));
                }
            }
        }


        /// <summary>
        /// Gets or sets the localization key of the control's TooltipTitle (optional).
        /// </summary>
        /// <value>The tool tip title key.</value>
        public string ToolTipTitleKey
        {
            get { return _toolTipTitleKey; }
            set
            {
                // Same rule as TextKey: null and unchanged values are dropped, so the title key
                // can be replaced but never cleared.
                if (value != null && value != _toolTipTitleKey)
                {
                    _toolTipTitleKey = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipTitleKey"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the text which should be displayed by the control.
        /// </summary>
        /// <value>The text.</value>
        public string Label
        {
            get { return _label; }
            set
            {
                // Unlike most setters there is no equality check, so each assignment notifies even
                // when the label text is unchanged.
                _label = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Label"));
            }
        } 
     
        /// <summary>
        /// 大图标资源文件
        /// </summary>
        public Uri LargeImage
        {
            get { return _largeImage; }
            set
            {
                // Uri defines its own equality operators, so two separately created Uri objects
                // for the same address count as equal here and raise no event; the other image
                // setters compare the same way.
                if (_largeImage != value)
                {
                    _largeImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LargeImage"));
                }
            }
        }

        /// <summary>
        /// 大图标资源文件(当鼠标经过时)
        /// </summary>
        public Uri LargeImage_MouseOn
        {
            get { return _largeImage_MouseOn; }
            set
            {
                if (_largeImage_MouseOn != value)
                {
                    _largeImage_MouseOn = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LargeImage_MouseOn"));
                }
            }
        }

        /// <summary>
        /// 大图标资源文件(当控件不可用时)
        /// </summary>
        public Uri LargeImage_Disable
        {
            get { return _largeImage_Disable; }
            set
            {
                if (_largeImage_Disable != value)
                {
                    _largeImage_Disable = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("LargeImage_Disable"));
                }
            }
        }

        /// <summary>
        /// 小图标资源文件(当鼠标经过时改变)
        /// </summary>
        public Uri SmallImage_MouseOn
        {
            get { return _smallImage_MouseOn; }
            set
            {
                if (_smallImage_MouseOn != value)
                {
                    _smallImage_MouseOn = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SmallImage_MouseOn"));
                }
            }
        }

        /// <summary>
        /// 小图标资源文件
        /// </summary>
        public Uri SmallImage
        {
            get { return _smallImage; }
            set
            {
                if (_smallImage != value)
                {
                    _smallImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SmallImage"));
                }
            }
        }

        /// <summary>
        /// 小图标资源文件(当控件不可用时)
        /// </summary>
        public Uri SmallImage_Disable
        {
            get { return _smallImage_Disable; }
            set
            {
                if (_smallImage_Disable != value)
                {
                    _smallImage_Disable = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("SmallImage_Disable"));
                }
            }
        }

        /// <summary>
        /// 当鼠标经过时出现的标题
        /// </summary>
        public string ToolTipTitle
        {
            get { return _toolTipTitle; }
            set
            {
                // Always notifies, so re-setting the same tooltip title still causes a refresh.
                _toolTipTitle = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ToolTipTitle"));
            }
        }
        
        /// <summary>
        /// 当鼠标经过时，控件出现的Tooltip说明
        /// </summary>
        public object ToolTipDescription
        {
            get { return _toolTipDescription; }
            set
            {
                // The field is typed object, so this is a reference comparison: setting a new but
                // equal boxed value, for example a second boxed 5 after a first, still counts as a
                // change and raises the event.
                if (_toolTipDescription != value)
                {
                    _toolTipDescription = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipDescription"));
                }
            }
        }

        /// <summary>
        /// The resource link (Uri) to the tool tip image {optional}
        /// </summary>
        public Uri ToolTipImage
        {
            get { return _toolTipImage; }
            set
            {
                if (_toolTipImage != value)
                {
                    _toolTipImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipImage"));
                }
            }
        }

        /// <summary>
        /// 鼠标经过时，ControlToolTip显示的底部标题{ optional}
        /// </summary>
        public string ToolTipFooterTitle
        {
            get { return _toolTipFooterTitle; }
            set
            {
                if (_toolTipFooterTitle != value)
                {
                    _toolTipFooterTitle = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipFooterTitle"));
                }
            }
        }

        /// <summary>
        /// The text displayed in the control tool tip footer {optional}
        /// </summary>
        public string ToolTipFooterDescription
        {
            get { return _toolTipFooterDescription; }
            set
            {
                if (_toolTipFooterDescription != value)
                {
                    _toolTipFooterDescription = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipFooterDescription"));
                }
            }
        }


        /// <summary>
        /// 鼠标经过时，ControlToolTip显示的图像{optional}
        /// </summary>
        public Uri ToolTipFooterImage
        {
            get { return _toolTipFooterImage; }
            set
            {
                if (_toolTipFooterImage != value)
                {
                    _toolTipFooterImage = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ToolTipFooterImage"));
                }
            }
        }

        /// <summary>
        /// 控件绑定的ICommand
        /// </summary>
        public ICommand Command
        {
            get { return _command; }
            set
            {
                // ICommand is compared by reference, so only assigning a different command
                // instance notifies.
                if (_command != value)
                {
                    _command = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Command"));
                }
            }
        }

        /// <summary>
        /// 命令参数
        /// </summary>
        public object CommandParameter
        {
            get { return _commandParameter; }
            set
            {
                // Also compares object references; the same rule as ToolTipDescription applies to
                // boxed or rebuilt parameters.
                if (_commandParameter != value)
                {
                    _commandParameter = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("CommandParameter"));
                }
            }
        }

        /// <summary>
        /// 绑定控件的快捷键
        /// </summary>
        public string KeyTip
        {
            get { return _keyTip; }
            set
            {
                // Strings compare by value, so assigning an equal key tip built elsewhere raises
                // nothing.
                if (_keyTip != value)
                {
                    _keyTip = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("KeyTip"));
                }
            }
        }

        /// <summary>
        /// 图标类型
        /// </summary>
        public ImageMode ImageMode
        {
            get { return _imageMode; }
            set
            {
                if (_imageMode != value)
                {
                    _imageMode = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ImageMode"));
                }
            }
        }

        /// <summary>
        /// 显示的数字
        /// </summary>
        public int ShowNumber
        {
            get { return this._showNumber; }
            set
            {
                // Integer comparison; setting ShowNumber from 3 to 3 raises nothing, while 3 to 4
                // notifies once.
                if (this._showNumber != value)
                {
                    this._showNumber = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("ShowNumber"));
                }
            }
        }

        /// <summary>
        /// 标签
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set
            {
                // Reference comparison on object, as with ToolTipDescription.
                if (_tag != value)
                {
                    _tag = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Tag"));
                }
            }
        }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                // Only a real change notifies; setting true on a new instance, where the field
                // already starts true, is silent.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsEnabled"));
                }
            }
        }

        /// <summary>
        /// 控件显示或隐藏
        /// </summary>
        public Visibility IsVisible
        {
            get { return _isVisible; }
            set
            {
                // The change check guards both events, so neither VisiableChanged nor
                // PropertyChanged fires when the visibility is unchanged.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    // VisiableChanged runs before PropertyChanged, and the field has already been
                    // updated, so its handlers read the new IsVisible value through the sender.
                    if (VisiableChanged != null)
                    {
                        VisiableChanged(this);
                    }
                    // Raised last, after the VisiableChanged handlers have returned.
                    OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }

        /// <summary>
        /// 控件内容（比如显示数字或文字）
        /// </summary>
        public object Content
        {
            get { return this._content; }
            set
            {
                // No equality check, so assigning the same content object again still notifies.
                this._content = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("Content"));
            }
        }

        /// <summary>
        /// 表示该工具按钮可以被设置成自动加载
        /// </summary>
        public bool CanSetting
        {
            get { return this._canSetting; }
            set
            {
                // Always notifies, even when the flag keeps its value.
                this._canSetting = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("CanSetting"));
            }
        }

        /// <summary>
        /// 表示该工具按钮是否被设置成自动加载
        /// </summary>
        public bool OnSetting
        {
            get { return this._onSetting; }
            set
            {
                // Always notifies, like CanSetting.
                this._onSetting = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("OnSetting"));
            }
        }

        /// <summary>
        /// 设置当前控件是否可见
        /// </summary>
        /// <param name="visiable">指定控件可见或不可见</param>
        public void SetVisible(Visibility visiable)
        {
            // Writes the field directly, so VisiableChanged is not raised, and PropertyChanged for
            // IsVisible fires even when the visibility is unchanged; use the IsVisible setter when
            // VisiableChanged listeners must hear about the change.
            this._isVisible = visiable;
            this.OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
        }

        

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Event which is raised when a property has been changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls the PropertyChanged event.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the call does nothing; otherwise every handler receives this
            // instance as sender together with the given event arguments.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
