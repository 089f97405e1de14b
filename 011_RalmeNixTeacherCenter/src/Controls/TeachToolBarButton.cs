/*
 * A toolbar button with an optional drop-down popup, status flags and a short lock-out after each
 * click. Clicking disables the button for ClickDelayTime milliseconds and toggles IsOpen when
 * MenuContent is set; a one-shot timer re-enables it unless ManualEnable has marked it manually
 * disabled. Hovering over a working button opens the menu. OnApplyTemplate hooks the template's
 * popup so that, once loaded, it is placed beside the button on the side named by PopPosition.
 * Changes to IsWarning are broadcast through the core messenger, and the CLR setters of Text and
 * IsWorking add side effects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using RalmeNix.Core;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using AddinService.Interface.TeachCenter;
using AddinService.Message;

namespace RalmeNix.TeacherCenter.Controls
{
    /// <summary>
    /// Declares the popup part that OnApplyTemplate looks up by this name.
    /// </summary>
    [TemplatePart(Name = PopUpName, Type = typeof(Popup))]
    public class TeachToolBarButton : Button
    {
        const string PopUpName = "PART_Popup";
        /// <summary>
        /// Never null after OnApplyTemplate: a template without the part yields a fresh, unattached
        /// Popup instead.
        /// </summary>
        private Popup _popUp;
        /// <summary>
        /// Updated only by the Text CLR setter. Bindings and direct SetValue calls bypass that
        /// setter, so text set that way is not remembered.
        /// </summary>
        private string _lastNotEmptyText;
        /// <summary>
        /// Filled lazily by TeachCenterService and cleared by LayerManagerService to force a fresh
        /// lookup.
        /// </summary>
        private ITeachCenterService _teachCenterService;

        #region 依赖属性

        public static readonly DependencyProperty MenuContentProperty =
            DependencyProperty.Register("MenuContent", typeof(object), typeof(TeachToolBarButton),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// 类似下拉框可选联内容区域
        /// </summary>
        public object MenuContent
        {
            get { return GetValue(MenuContentProperty); }
            set { SetValue(MenuContentProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(TeachToolBarButton),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// 类似下拉框可选联内容区域是否打开
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>
        /// When true, opening the menu by hover also sends MSG_CHILDTOOLOPENED with this button as
        /// payload.
        /// </summary>
        public bool NotifyOpenWithMouseEnter { get; set; }

        /// <summary>
        /// Set by ManualEnable. While true, the post-click timer does not re-enable the button.
        /// </summary>
        public bool ManualDisabled { get; set; }

        public static readonly DependencyProperty NormalImageProperty =
            DependencyProperty.Register("NormalImage", typeof(Uri), typeof(TeachToolBarButton),
                                        new PropertyMetadata(null));

        public Uri NormalImage
        {
            get { return (Uri)GetValue(NormalImageProperty); }
            set { SetValue(NormalImageProperty, value); }
        }

        public static readonly DependencyProperty HasTitleProperty =
         DependencyProperty.Register("HasTitle", typeof(bool), typeof(TeachToolBarButton),
                                     new PropertyMetadata(true));

        public bool HasTitle
        {
            get { return (bool)GetValue(HasTitleProperty); }
            set { SetValue(HasTitleProperty, value); }
        }

        private DockPositionEnum _popPosition = DockPositionEnum.Top;
        /// <summary>
        /// Plain CLR property, read only in PART_Popup_OnLoaded, so it must be set before the popup
        /// loads to take effect.
        /// </summary>
        public DockPositionEnum PopPosition
        {
            get { return _popPosition; }
            set { _popPosition = value; }
        }

        private double _verOffset;
        /// <summary>
        /// Used as a negated vertical offset for the side placements. For example, VerOffset 10
        /// moves a Left or Right popup 10 units up.
        /// </summary>
        public double VerOffset
        {
            get { return _verOffset; }
            set { _verOffset = value; }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TeachToolBarButton),
                                        new PropertyMetadata(""));

        /// <summary>
        /// Besides storing the value, the setter remembers each non-empty value for RecoverText.
        /// Null or "" is stored but not remembered.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                if (!string.IsNullOrEmpty(value))
                {
                    _lastNotEmptyText = value;
                }
            }
        }

        public static readonly DependencyProperty IsWorkingProperty =
            DependencyProperty.Register("IsWorking", typeof(bool), typeof(TeachToolBarButton),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Setting false through this setter also clears IsWarning, which can fire the
        /// warning-changed message. Bindings bypass this side effect.
        /// </summary>
        public bool IsWorking
        {
            get { return (bool)GetValue(IsWorkingProperty); }
            set
            {
                SetValue(IsWorkingProperty, value);
                if (!value)
                {
                    SetValue(IsWarningProperty, false);
                }
            }
        }

        public static readonly DependencyProperty IsWarningProperty =
           DependencyProperty.Register("IsWarning", typeof(bool), typeof(TeachToolBarButton),
                                       new PropertyMetadata(false, IsWarningPropertyChangedCallback));

        public bool IsWarning
        {
            get { return (bool)GetValue(IsWarningProperty); }
            set { SetValue(IsWarningProperty, value); }
        }

        /// <summary>
        /// WPF calls this only on a real value change, so each true/false flip sends exactly one
        /// MSG_WARNING_VALUECHANGED carrying the button.
        /// </summary>
        private static void IsWarningPropertyChangedCallback(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var btn = o as TeachToolBarButton;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_WARNING_VALUECHANGED, btn);
        }

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(TeachToolBarButton),
                                        new PropertyMetadata(Orientation.Vertical));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty TextAlignmentProperty =
            DependencyProperty.Register("TextAlignment", typeof(TextAlignment), typeof(TeachToolBarButton),
                                        new PropertyMetadata(TextAlignment.Center));

        public TextAlignment TextAlignment
        {
            get { return (TextAlignment)GetValue(TextAlignmentProperty); }
            set { SetValue(TextAlignmentProperty, value); }
        }

        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize", typeof(Double), typeof(TeachToolBarButton),
                                        new PropertyMetadata(32.0));

        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        public static readonly DependencyProperty HasBackgroundProperty =
            DependencyProperty.Register("HasBackground", typeof(bool), typeof(TeachToolBarButton),
                                        new PropertyMetadata(false));

        public bool HasBackground
        {
            get { return (bool)GetValue(HasBackgroundProperty); }
            set { SetValue(HasBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HasHoverEffectProperty =
            DependencyProperty.Register("HasHoverEffect", typeof(bool), typeof(TeachToolBarButton),
                                        new PropertyMetadata(true));

        public bool HasHoverEffect
        {
            get { return (bool)GetValue(HasHoverEffectProperty); }
            set { SetValue(HasHoverEffectProperty, value); }
        }

        public static readonly DependencyProperty ClickDelayTimeProperty =
                    DependencyProperty.Register("ClickDelayTime", typeof(int), typeof(TeachToolBarButton),
                                                new PropertyMetadata(100));

        /// <summary>
        /// 点击按钮后禁用时间
        /// </summary>
        public int ClickDelayTime
        {
            get { return (int)GetValue(ClickDelayTimeProperty); }
            set { SetValue(ClickDelayTimeProperty, value); }
        }
        #endregion

        static TeachToolBarButton()
        {
            // Makes the control pick up the theme style keyed to this type, which supplies the
            // template and its PART_Popup.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TeachToolBarButton), new FrameworkPropertyMetadata(typeof(TeachToolBarButton)));
        }

        public TeachToolBarButton()
        {
            MouseEnter += TeachToolBarButton_OnMouseEnter;
            Click += TeachToolBarButton_OnClick;
        }

        /// <summary>
        /// Looked up on first use and cached. While the factory returns null, every access retries.
        /// </summary>
        internal ITeachCenterService TeachCenterService
        {
            get
            {
                if (_teachCenterService == null)
                {
                    _teachCenterService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
                }
                return _teachCenterService;
            }
        }

        /// <summary>
        /// If the cached service has no layer manager, the cache is dropped. The return line then
        /// calls TeachCenterService again, which fetches a fresh instance and returns its
        /// LayerManagerService, possibly still null.
        /// </summary>
        internal ILayerManagerService LayerManagerService
        {
            get
            {
                if (TeachCenterService.LayerManagerService == null)
                {
                    _teachCenterService = null;
                }
                return TeachCenterService.LayerManagerService;
            }
        }

        private void TeachToolBarButton_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as TeachToolBarButton;
            // The handler is attached only to this button's own Click, so this check passes on
            // normal clicks.
            if (object.Equals(btn, this))
            {
                if (ClickDelayTime > 0)
                {
                    DispatcherUtils.Invoke(() =>
                                               {
                                                   if (btn != null)
                                                   {
                                                       btn.IsEnabled = false;
                                                   }
                                               });

                    // A new one-shot timer per click. AutoReset false makes Elapsed fire once.
                    var timer = new Timer
                                    {
                                        Interval = ClickDelayTime,
                                        AutoReset = false,
                                    };
                    // Elapsed runs on a thread-pool thread, so the enable step goes through
                    // DispatcherUtils.Invoke and rechecks ManualDisabled at that moment.
                    timer.Elapsed += (object o, ElapsedEventArgs args) =>
                                         {
                                             DispatcherUtils.Invoke(() =>
                                                                        {
                                                                            if (btn != null && !btn.ManualDisabled)
                                                                            {
                                                                                btn.IsEnabled = true;
                                                                            }
                                                                        });
                                         };
                    timer.Start();
                }
            }
            // The menu toggle is independent of the lock-out, so a click both disables the button
            // and opens or closes the menu.
            if (MenuContent != null)
            {
                IsOpen = !IsOpen;
            }
        }

        private void PART_Popup_OnLoaded(object sender, RoutedEventArgs e)
        {
            var popup = sender as Popup;
            if (popup == null)
            {
                return;
            }
            // The side placements subtract VerOffset, and every case leaves a 2-unit gap from the
            // button. LeftOrRight and TopOrBottom behave exactly like Left and Top. Any other enum
            // value leaves the popup's placement unchanged.
            switch (PopPosition)
            {
                case DockPositionEnum.Left:
                    popup.Placement = PlacementMode.Left;
                    popup.VerticalOffset = -VerOffset;
                    popup.HorizontalOffset = -2;
                    break;
                case DockPositionEnum.Top:
                    popup.Placement = PlacementMode.Top;
                    popup.VerticalOffset = -2;
                    popup.HorizontalOffset = 0;
                    break;
                case DockPositionEnum.Right:
                    popup.Placement = PlacementMode.Right;
                    popup.VerticalOffset = -VerOffset;
                    popup.HorizontalOffset = 2;
                    break;
                case DockPositionEnum.Bottom:
                    popup.Placement = PlacementMode.Bottom;
                    popup.VerticalOffset = 2;
                    popup.HorizontalOffset = 0;
                    break;
                case DockPositionEnum.LeftOrRight:
                    popup.Placement = PlacementMode.Left;
                    popup.VerticalOffset = -VerOffset;
                    popup.HorizontalOffset = -2;
                    break;
                case DockPositionEnum.TopOrBottom:
                    popup.Placement = PlacementMode.Top;
                    popup.VerticalOffset = -2;
                    popup.HorizontalOffset = 0;
                    break;
            }
        }

        private void TeachToolBarButton_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Hover opens the menu only while IsWorking is true and a menu exists. Unlike a click,
            // it only opens and never closes.
            if (!IsWorking) return;
            if (MenuContent == null) return;
            IsOpen = true;
            if (NotifyOpenWithMouseEnter)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeachCenterBookMsg.MSG_CHILDTOOLOPENED, this);
            }
        }

        private void CloseMenu()
        {
            // Clears IsOpen if set and always releases mouse capture.
            if (IsOpen)
            {
                IsOpen = false;
            }

            ReleaseMouseCapture();
        }

        /// <summary>
        /// Restores the last non-empty text set through the Text setter. If none was ever set, Text
        /// stays as it is.
        /// </summary>
        public void RecoverText()
        {
            if (!string.IsNullOrEmpty(_lastNotEmptyText))
            {
                Text = _lastNotEmptyText;
            }
        }

        public override void OnApplyTemplate()
        {
            // The Loaded hook means placement is applied when the popup loads, not when the
            // template is applied.
            _popUp = GetTemplateChild<Popup>(PopUpName);
            if (_popUp != null)
            {
                _popUp.Loaded += PART_Popup_OnLoaded;
            }
        }

        /// <summary>
        /// The new() constraint lets a missing or wrongly typed part be replaced by a default
        /// instance rather than null.
        /// </summary>
        private T GetTemplateChild<T>(string childName) where T : FrameworkElement, new()
        {
            var controlTemp = GetTemplateChild(childName) as T;
            if (controlTemp == null)
            {
                controlTemp = new T();
            }

            return controlTemp;
        }

        /// <summary>
        /// Sets ManualDisabled together with IsEnabled so that a pending post-click timer respects
        /// it. For example, calling ManualEnable(false) 50 ms into a 100 ms lock-out keeps the
        /// button disabled when the timer fires.
        /// </summary>
        public void ManualEnable(bool bEnable = true)
        {
            DispatcherUtils.Invoke(() =>
                                       {
                                           ManualDisabled = !bEnable;
                                           IsEnabled = bEnable;
                                       });
        }
    }
}
