/*
 * A templated list item for a resource: it looks up named parts of its template, wires mouse and
 * click handlers to them, and turns user actions into bubbling routed events or command calls.
 * Pressing on the file-info grid and then moving with the left button held raises QuoteResource,
 * and clicking the refer button raises QuoteResourceClick. A left press on the sync border runs
 * SyncResouceCommand. The split button has its double clicks swallowed and closes its drop-down
 * when an inner AiButton is clicked. The part fields are filled in and the handlers attached only
 * in OnApplyTemplate, so nothing here reacts before the template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.ResourceCenter.Controls
{
    /// <summary>
    /// 资源列表项控件
    /// </summary>
    [TemplatePart(Name = FileInfoGridName, Type = typeof(Grid))]
    [TemplatePart(Name = ReferButtonName, Type = typeof(AiButton))]
    [TemplatePart(Name = SyncBorderButtonName, Type = typeof(Border))]
    public class ResourceItemControl : Control
    {

        /// <summary>
        /// Each name constant must match the x:Name of an element in the control template. A part
        /// that is missing or has another type leaves its field null, and its behaviour is then
        /// absent.
        /// </summary>
        private const string FileInfoGridName = "gdFileInfo";
        private Grid _fileInfoGrid;
        private const string ReferButtonName = "abReferButton";
        private AiButton _referButton;
        private const string AiSplitButtonName = "btAiSplitButton";
        private AiSplitButton _aiSplitButton;
        private const string SyncBorderButtonName = "bdSycnButton";
        private Border _syncBorderButton;

        /// <summary>
        /// Registered in the static constructor as a bubbling event, so an ancestor such as the
        /// hosting list can handle it for every item.
        /// </summary>
        public static RoutedEvent QuoteResourceEvent;
        public event RoutedEventHandler QuoteResource
        {
            add { AddHandler(QuoteResourceEvent, value); }
            remove { RemoveHandler(QuoteResourceEvent, value); }
        }

        /// <summary>
        /// Raised with the file-info grid as its source when the refer button is clicked.
        /// </summary>
        public static RoutedEvent QuoteResourceClickEvent;
        public event RoutedEventHandler QuoteResourceClick
        {
            add { AddHandler(QuoteResourceClickEvent, value); }
            remove { RemoveHandler(QuoteResourceClickEvent, value); }
        }

        /// <summary>
        /// Set by a mouse press on the file-info grid and cleared only when the mouse leaves that
        /// grid. It gates QuoteResource in the move handler.
        /// </summary>
        private bool _isOnMouseDown;

        #region Dependency

        /// <summary>
        /// These commands are dependency properties so they can be bound per item. Of them, only
        /// SyncResouceCommand is invoked in this class.
        /// </summary>
        public static readonly DependencyProperty OpenResourceCommandProperty =
            DependencyProperty.Register("OpenResourceCommand", typeof(ICommand),
                                        typeof(ResourceItemControl));

        public static readonly DependencyProperty FlashResourceListCommandProperty =
           DependencyProperty.Register("FlashResourceListCommand", typeof(ICommand),
                                       typeof(ResourceItemControl));

        public static readonly DependencyProperty QuoteCommandProperty =
            DependencyProperty.Register("QuoteCommand", typeof(ICommand),
                                        typeof(ResourceItemControl));

        public static readonly DependencyProperty CollectionResouceCommandProperty =
         DependencyProperty.Register("CollectionResouceCommand", typeof(ICommand),
                                     typeof(ResourceItemControl));

        public static readonly DependencyProperty DownResouceCommandProperty =
       DependencyProperty.Register("DownResouceCommand", typeof(ICommand),
                                   typeof(ResourceItemControl));

        public static readonly DependencyProperty SyncResouceCommandProperty =
      DependencyProperty.Register("SyncResouceCommand", typeof(ICommand),
                                  typeof(ResourceItemControl));

        public static readonly DependencyProperty DelResouceCommandProperty =
     DependencyProperty.Register("DelResouceCommand", typeof(ICommand),
                                 typeof(ResourceItemControl));


        public ICommand OpenResourceCommand
        {
            get
            {
                return (ICommand)GetValue(OpenResourceCommandProperty);
            }
            set
            {
                SetValue(OpenResourceCommandProperty, value);
            }
        }

        public ICommand QuoteCommand
        {
            get
            {
                return (ICommand)GetValue(QuoteCommandProperty);
            }
            set
            {
                SetValue(QuoteCommandProperty, value);
            }
        }

        public ICommand CollectionResouceCommand
        {
            get
            {
                return (ICommand)GetValue(CollectionResouceCommandProperty);
            }
            set
            {
                SetValue(CollectionResouceCommandProperty, value);
            }
        }

        public ICommand DownResouceCommand
        {
            get
            {
                return (ICommand)GetValue(DownResouceCommandProperty);
            }
            set
            {
                SetValue(DownResouceCommandProperty, value);
            }
        }

        public ICommand SyncResouceCommand
        {
            get
            {
                return (ICommand)GetValue(SyncResouceCommandProperty);
            }
            set
            {
                SetValue(SyncResouceCommandProperty, value);
            }
        }
        

        public ICommand DelResouceCommand
        {
            get
            {
                return (ICommand)GetValue(DelResouceCommandProperty);
            }
            set
            {
                SetValue(DelResouceCommandProperty, value);
            }
        }
        #endregion
   
        static ResourceItemControl()
        {
            QuoteResourceEvent = EventManager.RegisterRoutedEvent("QuoteResource",
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ResourceItemControl));

            QuoteResourceClickEvent = EventManager.RegisterRoutedEvent("QuoteResourceClick",
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ResourceItemControl));

            // Makes the theme style keyed by ResourceItemControl, and with it the template holding
            // the named parts, the default look.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ResourceItemControl),
              new FrameworkPropertyMetadata(typeof(ResourceItemControl)));
        }

        /// <summary>
        /// Each part is looked up and hooked only if it is present with the expected type.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _fileInfoGrid = GetTemplateChild(FileInfoGridName) as Grid;
            if (_fileInfoGrid != null)
            {
                _fileInfoGrid.MouseDown += _fileInfoGrid_MouseDown;
                _fileInfoGrid.MouseMove += _fileInfoGrid_MouseMove;
                _fileInfoGrid.MouseLeave += _fileInfoGrid_MouseLeave;
            }

            _referButton = GetTemplateChild(ReferButtonName) as AiButton;
            if (_referButton != null)
            {
                _referButton.Click += _buttonCombox_OnLeftBtnClick;
            }

            _syncBorderButton = GetTemplateChild(SyncBorderButtonName) as Border;
            if (_syncBorderButton != null)
            {
                _syncBorderButton.MouseLeftButtonDown += SyncBorderButtonOnMouseLeftButtonDown;
            }

            _aiSplitButton = GetTemplateChild(AiSplitButtonName) as AiSplitButton;
            if (_aiSplitButton != null)
            {
                _aiSplitButton.MouseDoubleClick += _aiSplitButton_MouseDoubleClick;
                _aiSplitButton.PreviewMouseDoubleClick += _aiSplitButton_PreviewMouseDoubleClick;
                // AddHandler on the split button catches Button.Click events that bubble up from
                // buttons inside it.
                _aiSplitButton.AddHandler(Button.ClickEvent, new RoutedEventHandler(OnButtonClick));
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Closes the drop-down only when the click came from an element whose exact type is
        /// AiButton. Subclasses do not match this GetType comparison.
        /// </summary>
        protected void OnButtonClick(object sender, RoutedEventArgs e)
        {
            if (e.Source.GetType() == typeof(AiButton))
            {
                _aiSplitButton.IsDropDownOpen = false;
            }
        }

        void _fileInfoGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            _isOnMouseDown = false;
        }

        void _fileInfoGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _isOnMouseDown = true;
        }

        /// <summary>
        /// Marking both the preview and the bubbling double click as handled keeps a double click
        /// on the split button from reaching ordinary handlers further along the route.
        /// </summary>
        void _aiSplitButton_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        void _aiSplitButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Executes the sync command with the item's DataContext as its parameter. Nothing happens
        /// when no command is bound.
        /// </summary>
        private void SyncBorderButtonOnMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if(SyncResouceCommand != null)
                SyncResouceCommand.Execute(DataContext);
        }

        void _buttonCombox_OnLeftBtnClick(object sender, RoutedEventArgs e)
        {
            // The new event's source is the file-info grid field, which is null if that part was
            // not found.
            var args = new RoutedEventArgs(QuoteResourceClickEvent, _fileInfoGrid);
            RaiseEvent(args);
        }

        /// <summary>
        /// Raises the event on every move while the conditions hold, so one press and drag can
        /// raise QuoteResource many times. For example, pressing on the grid and then moving three
        /// times with the left button held gives three events, until the mouse leaves the grid.
        /// </summary>
        void _fileInfoGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Mouse.LeftButton reads the live button state, so a move after release stops here
            // even while _isOnMouseDown is still true. Moves whose original source is exactly an
            // AiSplitButton are ignored too.
            if (Mouse.LeftButton != MouseButtonState.Pressed ||
                e.OriginalSource.GetType() == typeof(AiSplitButton))
            {
                return;
            }

            if (_isOnMouseDown)
            {
                // The grid that received the move becomes the event's source.
                var args = new RoutedEventArgs(QuoteResourceEvent, sender);
                RaiseEvent(args);
            }
        }
    }
}
