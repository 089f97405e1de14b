/*
 * Pairs display text with an arbitrary value and an optional extra object. ToString returns Text,
 * so a control that shows an item's ToString displays Text, and a null Text gives null.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public class CustomComboBoxItem
    {
        public CustomComboBoxItem(string text, object value)
        {
            this.Value = value;
            this.Text = text;
        }

        public CustomComboBoxItem(string text, object value, object other)
        {
            this.Value = value;
            this.Text = text;
            this.Other = other;
        }

        public override string ToString()
        {
            return this.Text;
        }

        public object Value { get; set; }

        public object Other { get; set; }

        public string Text { get; set; }
    }
}
