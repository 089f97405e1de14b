/*
 * Code-behind for a short-answer setting with two length boxes: TbLength1 holds the start value
 * and TbLength2 the end value, and a ShortAnswerViewModel is built from the parent control. Each
 * text change restarts a one-shot one-second timer. When the timer fires, the matching box is
 * checked against fixed bounds and against the other value held by the view model, and it is
 * rewritten if it falls outside them. The view model's ReCalculateIndex(true) is called only after
 * such a rewrite. A key filter limits typing to digits, and the view model is disposed when the
 * control unloads.
 */
using RalmeNix.UIResources.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelroRex.LaunchUtils;
using System.Timers;
using Timer = System.Timers.Timer;

namespace RalmeNix.Question.View.QuestionEditControl.ItemControl
{
    /// <summary>
    ///     ShortAnswerBox.xaml 的交互逻辑
    /// </summary>
    public partial class ShortAnswerBox
    {
        private readonly Timer _refreshStartTextTimer;
        private readonly Timer _refreshEndTextTimer;

        public ShortAnswerBox(QuestionEditControl.Items.ControlBase parent)
        {
            // The DataContext is assigned before InitializeComponent, so the view model already
            // exists when the XAML elements are created.
            DataContext = new ViewModel.ShortAnswerViewModel(parent);
            InitializeComponent();
            // AutoReset is false, so each Start produces exactly one Elapsed event.
            _refreshStartTextTimer = new Timer(1000) { AutoReset = false };
            _refreshStartTextTimer.Elapsed += RefreshStartTextTimerOnElapsed;
            _refreshEndTextTimer = new Timer(1000) { AutoReset = false };
            _refreshEndTextTimer.Elapsed += RefreshEndTextTimerOnElapsed;
        }

        private void RefreshEndTextTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so the work that reads and writes the text
            // boxes is handed to DispatcherUtils.Invoke.
            DispatcherUtils.Invoke(() =>
                         {
                             var viewModel = DataContext as ViewModel.ShortAnswerViewModel;
                             if (viewModel == null)
                             {
                                 return;
                             }
                             string strV = TbLength2.Text;
                             // The start value falls back to 80 when LengthStart does not parse.
                             int startV = StringUtils.ToInt(viewModel.LengthStart, 80);
                             bool valueChanged = false;
                             // The end value follows these rules: empty or non-numeric becomes
                             // "120", below the start value becomes the start text, and above 999
                             // becomes "999". For example, with a start of 80, typing 50 gives
                             // "80". A rewrite fires TextChanged again, and the next check finds
                             // the value valid.
                             if (string.IsNullOrEmpty(strV)
                                 || !StringUtils.IsNumeric(strV))
                             {
                                 TbLength2.Text = "120";
                                 valueChanged = true;
                             }
                             else
                             {
                                 int i = StringUtils.ToInt(strV, 120);
                                 if (i < startV)
                                 {
                                     TbLength2.Text = viewModel.LengthStart;
                                     valueChanged = true;
                                 }
                                 else if (i > 999)
                                 {
                                     TbLength2.Text = "999";
                                     valueChanged = true;
                                 }
                             }
                             // The view model is notified only when a value was actually
                             // corrected.
                             if (valueChanged)
                             {
                                 viewModel.ReCalculateIndex(true);
                             }
                         }
                         );
        }

        private void RefreshStartTextTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            DispatcherUtils.Invoke(() =>
                         {
                             var viewModel = DataContext as ViewModel.ShortAnswerViewModel;
                             if (viewModel == null)
                             {
                                 return;
                             }
                             string strV = TbLength1.Text;
                             int endV = StringUtils.ToInt(viewModel.LengthEnd, 120);
                             bool valueChanged = false;
                             // Empty or non-numeric input becomes "80".
                             if (string.IsNullOrEmpty(strV)
                                 || !StringUtils.IsNumeric(strV))
                             {
                                 TbLength1.Text = "80";
                                 valueChanged = true;
                             }
                             else
                             {
                                 int i = StringUtils.ToInt(strV, 80);
                                 // Both checks compare the originally typed number i, and the
                                 // second one wins if both match. For example, typing 5 with an
                                 // end of 120 gives "10", and typing 150 with an end of 120 gives
                                 // "120".
                                 if (i < 10)
                                 {
                                     TbLength1.Text = "10";
                                     valueChanged = true;
                                 }

                                 if (endV < i)
                                 {
                                     TbLength1.Text = viewModel.LengthEnd;
                                     valueChanged = true;
                                 }
                             }
                             if (valueChanged)
                             {
                                 viewModel.ReCalculateIndex(true);
                             }
                         }
                         );
        }

        private void DisplayItemOpt_MouseLeave(object sender, MouseEventArgs e)
        {
            Grid grid = (Grid)sender;

            var stackPanel = VisualTreeUtils.GetChildObject<StackPanel>(grid, "optStackPanel");
            if (stackPanel != null)
            {
                stackPanel.Visibility = Visibility.Hidden;
            }
        }

        private void DisplayItemOpt_MouseMove(object sender, MouseEventArgs e)
        {
            Grid grid = (Grid)sender;

            var stackPanel = VisualTreeUtils.GetChildObject<StackPanel>(grid, "optStackPanel");
            if (stackPanel != null)
            {
                stackPanel.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The view model created in the constructor is disposed when this control unloads.
        /// </summary>
        private void ShortAnswerBox_OnUnloaded(object sender, RoutedEventArgs e)
        {
            var viewModel = this.DataContext as ViewModel.ShortAnswerViewModel;
            if (viewModel != null)
            {
                viewModel.Dispose();
            }
        }

        private void TbLength2_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start restarts the one-second countdown, so the check runs one
            // second after the last change. The null-conditional covers TextChanged firing during
            // InitializeComponent, before the timers are assigned.
            _refreshEndTextTimer?.Stop();
            _refreshEndTextTimer?.Start();
        }

        private void TbLength1_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _refreshStartTextTimer?.Stop();
            _refreshStartTextTimer?.Start();
        }

        private void TbLength1_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Allows only digits, numpad digits, Backspace, Left and Right. Any other key, such as
            // Delete or Tab, is swallowed.
            if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Back || e.Key == Key.Left || e.Key == Key.Right)
            {
                // Allowed keys pressed with a modifier are blocked as well; for example, Shift+1
                // is blocked.
                if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    e.Handled = true;
                var textbox = (sender as AiTextBox);
                // A new digit is blocked once the text has three characters and nothing is
                // selected, which keeps the value at three digits. With a selection, the digit
                // replaces the selected text and is allowed.
                if (textbox != null && (textbox.Text.Length >= 3
                                     && textbox.SelectionLength == 0
                                     && ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))))
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
