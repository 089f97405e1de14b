using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CliperService.CliperService;

namespace TWPaperImport.Controls
{
    /// <summary>
    /// Asks which question style the paragraphs of one style are to get instead: IsReplaced is true
    /// and TargetType holds the chosen style when confirmed, false when cancelled, null while the
    /// window was closed without an answer.
    /// </summary>
    public class StyleReplace : UserControl
    {
        private static readonly string[] QuestionStyles =
        {
            ConstStye.QueTypeStyle, ConstStye.BlankStyle, ConstStye.QueChoiceTitleStyle, ConstStye.QueChoiceItemStyle,
            ConstStye.QueAnswerStyle, ConstStye.QueNoteStyle, ConstStye.QueScoreStyle, ConstStye.QueComprehensiveStyle,
            ConstStye.ShortAnswerStyle, ConstStye.JudgeStyle, ConstStye.DifficultyStyle
        };

        private readonly ComboBox _targets;

        public StyleReplace(string sourceType)
        {
            _targets = new ComboBox { ItemsSource = QuestionStyles.Where(s => s != sourceType).ToList(), SelectedIndex = 0, Margin = new Thickness(0, 6, 0, 10) };
            var ok = new Button { Content = Resource.TwPaperImport_OK, Width = 70, IsDefault = true };
            var cancel = new Button { Content = Resource.TwPaperImport_Cancel, Width = 70, Margin = new Thickness(10, 0, 0, 0), IsCancel = true };
            ok.Click += (sender, e) => Close(true);
            cancel.Click += (sender, e) => Close(false);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = sourceType + " → " + Resource.TwPaperImport_ReplaceWith, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(_targets);
            panel.Children.Add(buttons);
            Content = panel;
        }

        public bool? IsReplaced { get; private set; }

        public string TargetType { get; private set; }

        private void Close(bool replaced)
        {
            IsReplaced = replaced;
            TargetType = replaced ? _targets.SelectedItem as string : null;
            var window = Window.GetWindow(this);
            if (window != null)
                window.Close();
        }
    }
}
