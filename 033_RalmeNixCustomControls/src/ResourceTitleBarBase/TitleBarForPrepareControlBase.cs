/*
 * Provides a title-bar base control whose commands, title, length limit, visibility switches and
 * window and activation state are all dependency properties, so a template or a view model binding
 * can drive them. The static constructor repoints the default style key at this type, so WPF
 * resolves the theme style keyed by TitleBarForPrepareControlBase rather than the one for
 * UserControl. Each CLR property below only wraps GetValue and SetValue on its registered field,
 * so code, styles and bindings all read and write the same value store.
 */
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.CustomControls.ResourceTitleBarBase
{
    public class TitleBarForPrepareControlBase : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Command properties are registered with an empty PropertyMetadata, so they default to
        /// null and a bound button has nothing to run until a caller supplies a command.
        /// </summary>
        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        public static readonly DependencyProperty MaxCommandProperty = DependencyProperty.Register("MaxCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        public static readonly DependencyProperty MinCommandProperty = DependencyProperty.Register("MinCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        public static readonly DependencyProperty BookViewCommandProperty = DependencyProperty.Register("BookViewCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        /// <summary>
        /// BookViewVisibility has no explicit default, so it starts at the enum's zero value,
        /// Visible, while LicenseVisibility below starts Collapsed.
        /// </summary>
        public static readonly DependencyProperty BookViewVisibilityProperty = DependencyProperty.Register("BookViewVisibility", typeof(Visibility), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        public static readonly DependencyProperty LicenseVisibilityProperty = DependencyProperty.Register("LicenseVisibility", typeof(Visibility), typeof(TitleBarForPrepareControlBase), new PropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty RestoreCommandProperty = DependencyProperty.Register("RestoreCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        /// <summary>
        /// Defaults to 50; nothing here trims or checks Title against it, so the limit takes effect
        /// only where a template or caller applies it.
        /// </summary>
        public static readonly DependencyProperty MaxTitleLengthProperty = DependencyProperty.Register("MaxTitleLength", typeof(int), typeof(TitleBarForPrepareControlBase), new PropertyMetadata(50));
        public static readonly DependencyProperty EditSubmitCommandProperty = DependencyProperty.Register("EditSubmitCommand", typeof(ICommand), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        /// <summary>
        /// CanRename starts false because no default is given for the bool.
        /// </summary>
        public static readonly DependencyProperty CanRenameProperty = DependencyProperty.Register("CanRename", typeof(bool), typeof(TitleBarForPrepareControlBase), new PropertyMetadata());
        /// <summary>
        /// Defaults to Maximized and is not linked to any Window in this class, so it changes only
        /// when set or bound from outside.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register("WindowState", typeof(WindowState), typeof(TitleBarForPrepareControlBase), new PropertyMetadata(WindowState.Maximized));
        /// <summary>
        /// IsActive and NeedActiveBG both default to true, so the control starts in its active look
        /// until told otherwise.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(TitleBarForPrepareControlBase), new PropertyMetadata(true));
        public static readonly DependencyProperty NeedActiveBGProperty = DependencyProperty.Register("NeedActiveBG", typeof(bool), typeof(TitleBarForPrepareControlBase), new PropertyMetadata(true));

        /// <summary>
        /// Runs once before the type is first used; without the override the control would keep
        /// UserControl's style key and its own theme template would not be applied.
        /// </summary>
        static TitleBarForPrepareControlBase()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBarForPrepareControlBase), new FrameworkPropertyMetadata(typeof(TitleBarForPrepareControlBase)));
        }

        /// <summary>
        /// XAML bindings and styles call GetValue and SetValue directly and skip these accessors,
        /// so logic placed in a setter would not run on binding; a PropertyMetadata callback is
        /// needed for that.
        /// </summary>
        public ICommand CloseCommand
        {
            get => (ICommand) GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }

        public ICommand MaxCommand
        {
            get => (ICommand) GetValue(MaxCommandProperty);
            set => SetValue(MaxCommandProperty, value);
        }

        public ICommand MinCommand
        {
            get => (ICommand) GetValue(MinCommandProperty);
            set => SetValue(MinCommandProperty, value);
        }

        public ICommand BookViewCommand
        {
            get => (ICommand) GetValue(BookViewCommandProperty);
            set => SetValue(BookViewCommandProperty, value);
        }

        public Visibility BookViewVisibility
        {
            get => (Visibility) GetValue(BookViewVisibilityProperty);
            set => SetValue(BookViewVisibilityProperty, value);
        }

        public Visibility LicenseVisibility
        {
            get => (Visibility) GetValue(LicenseVisibilityProperty);
            set => SetValue(LicenseVisibilityProperty, value);
        }

        public ICommand RestoreCommand
        {
            get => (ICommand) GetValue(RestoreCommandProperty);
            set => SetValue(RestoreCommandProperty, value);
        }

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public int MaxTitleLength
        {
            get => (int) GetValue(MaxTitleLengthProperty);
            set => SetValue(MaxTitleLengthProperty, value);
        }

        public ICommand EditSubmitCommand
        {
            get => (ICommand) GetValue(EditSubmitCommandProperty);
            set => SetValue(EditSubmitCommandProperty, value);
        }

        public bool CanRename
        {
            get => (bool) GetValue(CanRenameProperty);
            set => SetValue(CanRenameProperty, value);
        }

        public WindowState WindowState
        {
            get => (WindowState) GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }

        public bool IsActive
        {
            get => (bool) GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public bool NeedActiveBG
        {
            get => (bool) GetValue(NeedActiveBGProperty);
            set => SetValue(NeedActiveBGProperty, value);
        }
    }
}
