using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.UIResources.Validation
{
    /// <summary>
    /// Attached input rule for a TextBox: RegularExpression is a pattern the whole text must match;
    /// typed or pasted input that would break it is refused.
    /// </summary>
    public static class ValidationCommand
    {
        public static readonly DependencyProperty RegularExpressionProperty =
            DependencyProperty.RegisterAttached("RegularExpression", typeof(string), typeof(ValidationCommand),
                new PropertyMetadata(null, OnRegularExpressionChanged));

        public static string GetRegularExpression(DependencyObject obj)
        {
            return (string)obj.GetValue(RegularExpressionProperty);
        }

        public static void SetRegularExpression(DependencyObject obj, string value)
        {
            obj.SetValue(RegularExpressionProperty, value);
        }

        private static void OnRegularExpressionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }
            textBox.PreviewTextInput -= TextBox_PreviewTextInput;
            DataObject.RemovePastingHandler(textBox, TextBox_Pasting);
            if (!string.IsNullOrEmpty(e.NewValue as string))
            {
                textBox.PreviewTextInput += TextBox_PreviewTextInput;
                DataObject.AddPastingHandler(textBox, TextBox_Pasting);
            }
        }

        private static void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = (TextBox)sender;
            e.Handled = !IsAllowed(textBox, e.Text);
        }

        private static void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = (TextBox)sender;
            var text = e.DataObject.GetData(typeof(string)) as string;
            if (text == null || !IsAllowed(textBox, text))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// The text the box would hold with input in place of the selection must match the pattern.
        /// </summary>
        private static bool IsAllowed(TextBox textBox, string input)
        {
            var current = textBox.Text ?? string.Empty;
            var start = textBox.SelectionStart;
            var result = current.Substring(0, start) + input + current.Substring(start + textBox.SelectionLength);
            return Regex.IsMatch(result, GetRegularExpression(textBox));
        }
    }
}
