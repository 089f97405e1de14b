/*
 * Builds a ribbon-style tab strip on TabControl whose items are RibbonTabItem containers, and runs
 * a window-wide "setting" mode. When the tab reaches a presentation source whose root is a Window,
 * it adds two key bindings to that window: Ctrl+Shift+A enters the mode and Escape leaves it.
 * TabOnSetting copies the mode flag to every RibbonTabItem at once, then starts a 200 ms timer
 * whose handler copies it to every RibbonButton on the UI thread. A tab change while in the mode
 * repeats this pass. The template's title TextBlock drags or maximizes the host when that host is
 * a RibbonWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Automation.Peers;
using System.Windows.Interop;
using System.Collections.Specialized;
using System.Windows.Controls.Primitives;

namespace RibbonControl
{
    /// <summary>
    /// Both parts are read in OnApplyTemplate. The template must supply a TextBlock named tbTitle,
    /// because a click handler is attached to it without a null check.
    /// </summary>
    [TemplatePart(Name = PopupTemplatePartName, Type = typeof(Popup))]
    [TemplatePart(Name = TextBlockTitle, Type = typeof(TextBlock))]
    public class RibbonTab : TabControl
    {
        private const string PopupTemplatePartName = "PART_Popup";
        private const string TextBlockTitle = "tbTitle";

        /// <summary>
        /// Set only when the host window is a RibbonWindow, and cleared when an HwndSource goes
        /// away. While it is null the title TextBlock ignores clicks.
        /// </summary>
        private RibbonWindow _window;
        private TextBlock _tbTitle;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why its handler
        /// goes through the Dispatcher. AutoReset is left at true, so the handler stops the timer
        /// to make each Start fire only once.
        /// </summary>
        private Timer _timer = new Timer(200);

        public RibbonTab()
        {
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
            SelectionChanged += new SelectionChangedEventHandler(RibbonTab_SelectionChanged);
            // The handler runs each time the element's presentation source changes, for example
            // when the tab is first shown in a window. This is where the window key bindings get
            // attached.
            PresentationSource.AddSourceChangedHandler(this, OnSourceChangedHandler);
        }

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(RibbonTab) , new PropertyMetadata(""));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value);}
        }

        /// <summary>
        /// Protected, so only this class and subclasses set the flag directly; outside code changes
        /// the mode through TabOnSetting or the key gestures. The RibbonTabItem and RibbonButton
        /// flags are separate properties, copied from this one.
        /// </summary>
        protected static readonly DependencyProperty OnSettingProperty = DependencyProperty.Register("OnSetting", typeof(bool), typeof(RibbonTab), new PropertyMetadata(false));
        protected bool OnSetting
        {
            get { return (bool)GetValue(OnSettingProperty); }
            set { SetValue(OnSettingProperty, value); }
        }

        public static readonly DependencyProperty PopupContentProperty = DependencyProperty.Register("PopupContent", typeof(object), typeof(RibbonTab), new PropertyMetadata());
        public object PopupContent
        {
            get { return GetValue(PopupContentProperty); }
            set{ SetValue(PopupContentProperty, value);}
        }

        public delegate void OnSettingHandler();
        public event OnSettingHandler OnSettingEvent;

        public delegate void SettingExitingHandler();
        public event SettingExitingHandler SettingExiting;

        public Popup PopupPanel{get;set;}

        /// <summary>
        /// Each RibbonTab creates its own command instances, so two tabs in one window bind
        /// separate commands even though they share the same gestures.
        /// </summary>
        RoutedUICommand uiOnSettingCommand = new RoutedUICommand("OnSetting", "OnSetting", typeof(RibbonTab));

        RoutedUICommand uiCancelSettingCommand = new RoutedUICommand("CancelSetting", "CancelSetting", typeof(RibbonTab));

        static RibbonTab()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTab), new FrameworkPropertyMetadata(typeof(RibbonTab)));
        }
        /// <summary>
        /// Items that are not already a RibbonTabItem are wrapped in a new RibbonTabItem, so every
        /// generated tab header uses that class and its template.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new RibbonTabItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is RibbonTabItem;
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The cast leaves PopupPanel null if the template has no Popup named PART_Popup.
            PopupPanel = GetTemplateChild(PopupTemplatePartName) as Popup;
            _tbTitle = GetTemplateChild(TextBlockTitle) as TextBlock;
            _tbTitle.MouseLeftButtonDown += new MouseButtonEventHandler(_tbTitle_MouseLeftButtonDown);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return base.OnCreateAutomationPeer();
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
        }

        /// <summary>
        /// This is static, so the tab is recovered from the sender. If the old source was an
        /// HwndSource, the stored window is dropped first. Only then is the new root checked, so
        /// moving the tab from one window to another re-targets _window.
        /// </summary>
        private static void OnSourceChangedHandler(object o, SourceChangedEventArgs e)
        {
            RibbonTab ribbonTab = o as RibbonTab;
            if (e.OldSource is HwndSource && ribbonTab._window != null)
            {
                ribbonTab.UnhookWindowListeners(ribbonTab._window);
                ribbonTab._window = null;
            }
            if (e.NewSource != null && e.NewSource.RootVisual is System.Windows.Window)
            {
                // The result is null for a Window that is not a RibbonWindow; the key
                // bindings are still added to the hosting window itself.
                ribbonTab._window = e.NewSource.RootVisual as RibbonWindow;
                ribbonTab.HookWindowListeners((System.Windows.Window)e.NewSource.RootVisual);
            }
        }

        private void UnhookWindowListeners(Window win)
        {
        }
        
        private void HookWindowListeners(Window win)
        {
            ShortcutKeySetting(win);
        }

        /// <summary>
        /// The actual switch happens inside the CanExecute handlers, which WPF runs when it checks
        /// a command after a gesture matches. No Executed handler is attached, and the handlers do
        /// not set CanExecute.
        /// </summary>
        private void ShortcutKeySetting(Window win)
        {
            KeyGestureConverter keyGestureConverter = new KeyGestureConverter();
            KeyGesture onSettingKey = keyGestureConverter.ConvertFromString("Ctrl+Shift+A") as KeyGesture;
            KeyGesture cancelKey = keyGestureConverter.ConvertFromString("ESC") as KeyGesture;


            KeyBinding onSettingKeyBing = new KeyBinding();
            CommandBinding onSettingCommandBing = new CommandBinding();
            onSettingKeyBing.Gesture = onSettingKey;
            onSettingKeyBing.Command = uiOnSettingCommand;
            onSettingCommandBing.Command = uiOnSettingCommand;
            onSettingCommandBing.CanExecute += (sender, e) =>
            {
                // The guard makes a repeated Ctrl+Shift+A do nothing while already in the mode.
                // OnSettingEvent is raised before TabOnSetting(true) runs, so subscribers see the
                // flags still false.
                if (OnSetting)
                {
                    return;
                }
                if (OnSettingEvent != null)
                    OnSettingEvent();
                TabOnSetting(true);
            };

            KeyBinding cancelKeyBing = new KeyBinding();
            CommandBinding cancelCommadBinding = new CommandBinding();
            cancelKeyBing.Gesture = cancelKey;
            cancelKeyBing.Command = uiCancelSettingCommand;
            cancelCommadBinding.Command = uiCancelSettingCommand;
            cancelCommadBinding.CanExecute += (sender, e) =>
            {
                // Escape only acts while in the mode. SettingExiting is raised after
                // TabOnSetting(false) has cleared the flags.
                if (!OnSetting)
                {
                    return;
                }
                TabOnSetting(false);
                if(SettingExiting!=null)
                    SettingExiting();
            };
            // The bindings go on the window, not on the tab, so the gestures work wherever
            // keyboard focus sits inside that window.
            win.InputBindings.Add(onSettingKeyBing);
            win.CommandBindings.Add(onSettingCommandBing);
            win.InputBindings.Add(cancelKeyBing);
            win.CommandBindings.Add(cancelCommadBinding);
        }

        /// <summary>
        /// This is the routed SelectionChanged event, so it also fires for selection changes that
        /// bubble up from selectors nested in the tab content. In the mode, the full pass is
        /// repeated so that newly shown RibbonButtons get the flag after the timer delay.
        /// </summary>
        void RibbonTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!OnSetting)
            {
                return;
            }
            TabOnSetting(true);
        }

        public void TabOnSetting(bool isOnSetting)
        {
            OnSetting = isOnSetting;
            var tabItems = Helper.GetChildObjects<RibbonTabItem>(this, "");
            var selectedrti = tabItems.Where(o => o.IsSelected).FirstOrDefault();
            foreach (var item in tabItems)
            {
                item.OnSetting = isOnSetting;
            }
            // RibbonTabItem flags are set at once, while RibbonButton flags are set only when the
            // timer elapses 200 ms later, in _timer_Elapsed.
            _timer.Start();
        }

        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _timer.Stop();
            // The visual tree and the dependency properties can only be touched on the UI thread.
            // The current OnSetting is read inside the delegate, so if the mode flips during the
            // delay, the latest value is applied.
            Dispatcher.Invoke(new Action(() => 
            {
                var rbs = Helper.GetChildObjects<RibbonButton>(this, "");
                foreach (var item in rbs)
                {
                    item.OnSetting = OnSetting;
                }
            }), new object[0]);
        }

        void _tbTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (_window == null)
                return;
            // DragMove throws unless the left button is down, hence the Mouse.LeftButton check. A
            // click with ClickCount 2 or more is treated as a maximize toggle instead.
            if (e.ClickCount == 1 && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                _window.DragMove();
            }
            else
            {
                if (!_window.CanMaximized)
                    return;
                // Toggles the state: Maximized becomes Normal, and Normal or Minimized becomes
                // Maximized.
                _window.ChangeWindowState(_window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            }
        }
    }
}
