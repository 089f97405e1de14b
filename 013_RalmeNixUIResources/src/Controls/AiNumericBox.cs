/*
 * Turns a TextBox into an editor for a decimal Value that is kept between Minimum and Maximum,
 * with optional template buttons that step it by Increment. OnKeyDown filters keystrokes by caret
 * position, the existing decimal point and DecimalPlaces, and OnTextChanged strips a leading '.'
 * or a leading zero. When the box loses focus, TextCheck parses, rounds and clamps the text and
 * assigns Value. The Value coerce callback then writes the number back into Text and enables each
 * button only while a step in its direction is possible. TextCheck clamps only when Minimum or
 * Maximum is non-zero, but the buttons and OnApplyTemplate always use the range.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 数值输入框类
    /// </summary>
    [TemplatePart(Name = DecreaseButtonName, Type = typeof(Button))]
    [TemplatePart(Name = IncreaseButtonName, Type = typeof(Button))]
    public class AiNumericBox : TextBox
    {
        #region 变量定义

        private const string DecreaseButtonName = "btnDecrease";
        private const string IncreaseButtonName = "btnIncrease";

        /// <summary>
        /// 减小数值按钮
        /// </summary>
        protected Button BtnDecrease;

        /// <summary>
        /// 增大数值按钮
        /// </summary>
        protected Button BtnIncrease;

        #endregion 变量定义

        #region 属性定义类

        /// <summary>
        /// Hidden from the designer and IntelliSense but still forwarding to TextBox.Text. The
        /// coerce callback overwrites it whenever Value is assigned.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        /// <summary>
        /// Backed by DecimalProperty, which is registered without metadata, so it defaults to 0. At
        /// 0 the decimal-point key is refused and TextCheck skips rounding.
        /// </summary>
        [System.ComponentModel.Category("输入设置")]
        [System.ComponentModel.Description("小数位数,0表示不能输入小数")]
        public ushort DecimalPlaces
        {
            get
            {
                return (ushort)GetValue(DecimalProperty);
            }
            set
            {
                SetValue(DecimalProperty, value);
            }
        }
        /// <summary>
        /// 最大值属性
        /// </summary>
        [System.ComponentModel.Category("输入设置")]
        [System.ComponentModel.Description("可输入的最大值")]
        [System.ComponentModel.DefaultValue(0)]
        public decimal Maximum
        {
            // Both bounds default to 0m. While both are 0, TextCheck does not clamp, but the step
            // buttons and OnApplyTemplate still treat 0..0 as the range, so both buttons start
            // disabled.
            get
            {
                return (decimal)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// 最小值属性
        /// </summary>
        [System.ComponentModel.Category("输入设置")]
        [System.ComponentModel.Description("可输入的最小值")]
        [System.ComponentModel.DefaultValue(0)]
        public decimal Minimum
        {
            get
            {
                return (decimal)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// 值属性
        /// </summary>
        [System.ComponentModel.Category("输入设置")]
        [System.ComponentModel.Description("数值")]
        [System.ComponentModel.DefaultValue(0)]
        public decimal Value
        {
            get
            {
                return (decimal)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
        /// <summary>
        /// Registered as the CoerceValueCallback of ValueProperty, so it runs when Value is
        /// assigned. It returns the value unchanged and acts only through side effects: it writes
        /// the number into Text and updates the buttons. Example: with Minimum 0, Maximum 10 and
        /// Value set to 10, Text becomes "10", the increase button is disabled and the decrease
        /// button is enabled.
        /// </summary>
        private static object OnValueChanged(DependencyObject d, object baseValue)
        {
            decimal value = (decimal)baseValue;
            AiNumericBox cNumericBox = (AiNumericBox)d;
            cNumericBox.Text = value.ToString();
            // The buttons stay null until OnApplyTemplate finds them, so a Value assigned before
            // the template is applied only updates Text.
            if (cNumericBox.BtnIncrease != null)
            {
                cNumericBox.BtnIncrease.IsEnabled = value < cNumericBox.Maximum;
            }
            if (cNumericBox.BtnDecrease != null)
            {
                cNumericBox.BtnDecrease.IsEnabled = value > cNumericBox.Minimum;
            }
            return value;
        }
        /// <summary>
        /// 增减单位值属性
        /// </summary>
        public decimal Increment
        {
            // Defaults to 1 through IncrementProperty's metadata. A button click moves Value by
            // this amount but never past the bound.
            get
            {
                return (decimal)GetValue(IncrementProperty);
            }
            set
            {
                SetValue(IncrementProperty, value);
            }
        }

        /// <summary>
        /// 边框四角的弧度属性
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        #endregion 属性定义

        #region 构造函数

        /// <summary>
        /// The default Value of 0m never passes through the coerce callback, so Text is seeded here
        /// with the matching "0".
        /// </summary>
        public AiNumericBox()
        {
            this.GotFocus += AiNumericBox_GotFocus;
            this.LostFocus += NumericBox_LostFocus;
            Text = "0";
        }

        #endregion 构造函数

        #region 方法实现

        /// <summary>
        /// The -= before each += keeps a single Click handler per button if the template is applied
        /// again. Enablement is set directly because the coerce callback may have run before the
        /// buttons existed. The final clamps move an out-of-range Value into the range, which
        /// refreshes the buttons through the callback; if Minimum exceeds Maximum, Value ends at
        /// Maximum.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            BtnIncrease = GetTemplateChild(IncreaseButtonName) as Button;
            if (BtnIncrease != null)
            {
                BtnIncrease.Click -= IncreaseButtonOnClick;
                BtnIncrease.Click += IncreaseButtonOnClick;
                BtnIncrease.IsEnabled = Value < Maximum;
            }
            BtnDecrease = GetTemplateChild(DecreaseButtonName) as Button;
            if (BtnDecrease != null)
            {
                BtnDecrease.Click -= DecreaseButtonOnClick;
                BtnDecrease.Click += DecreaseButtonOnClick;
                BtnDecrease.IsEnabled = Value > Minimum;
            }
            if (Value < Minimum)
            {
                Value = Minimum;
            }
            if (Value > Maximum)
            {
                Value = Maximum;
            }
        }
        /// <summary>
        /// TextCheck has already assigned Value, and the callback has rewritten Text, so re-parsing
        /// Text gives that same number. On a parse failure TextCheck has reset Value to Minimum and
        /// this step is skipped.
        /// </summary>
        private void NumericBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (TextCheck())
            {
                Value = Convert.ToDecimal(this.Text);
            }
        }
        /// <summary>
        /// Selecting the whole text on focus lets the first keystroke replace the old number.
        /// </summary>
        private void AiNumericBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.SelectAll();
        }
        /// <summary>
        /// 增大数值按钮的Click事件响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IncreaseButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Snaps to Maximum when the step would reach or pass it. Example: with Maximum 10 and
            // Increment 3, Value 9 gives 12 ≥ 10, so Value becomes 10, while Value 4 becomes 7.
            // Nothing happens once Value is already at Maximum.
            if (Value < Maximum)
            {
                if (Value + Increment >= Maximum)
                {
                    Value = Maximum;
                    return;
                }
                Value = Value + Increment;
            }
        }
        /// <summary>
        /// 减小数值按钮的Click事件响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DecreaseButtonOnClick(object sender, RoutedEventArgs e)
        {
            // Mirrors the increase step: with Minimum 0 and Increment 3, Value 2 gives −1 ≤ 0, so
            // Value becomes 0, while Value 5 becomes 2.
            if (Value > Minimum)
            {
                if (Value - Increment <= Minimum)
                {
                    Value = Minimum;
                    return;
                }
                Value = Value - Increment;
            }
        }

        /// <summary>
        /// 文本发生改变
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // Removes one leading '.' or one leading '0' not followed by '.', then puts the caret
            // at the end. Setting Text re-enters this method, so "005" becomes "05" and then "5",
            // ".5" becomes "5", and "0.5" is kept.
            if (this.Text.IndexOf('.') == 0 || (this.Text.Length > 1 && this.Text.Substring(0, 1) == "0" && this.Text.Substring(1, 1) != "."))
            {
                this.Text = this.Text.Remove(0, 1);
                this.SelectionStart = this.Text.Length;
            }
            base.OnTextChanged(e);
        }
        /// <summary>
        /// 键盘输入
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // A key is allowed by setting Handled to false and returning. Every key that no branch
            // allows, including keys outside these four groups, falls through to Handled = true.
            // base.OnKeyDown is never called.
            int iIndex = this.Text.IndexOf('.');
            if ((e.Key >= Key.NumPad1 && e.Key <= Key.NumPad9) || (e.Key >= Key.D1 && e.Key <= Key.D9))  //输入大于0的数的处理
            {
                // After the point, a digit is accepted only while the fraction is shorter than
                // DecimalPlaces. Example: with Text "3.14", DecimalPlaces 2 and the caret at 4,
                // the fraction length is 4 − 1 − 1 = 2, which is not below 2, so the digit is
                // refused. With no point, or before it, digits 1–9 are always accepted.
                if (iIndex != -1 && this.SelectionStart > iIndex)
                {
                    if ((this.Text.Length - iIndex - 1) < this.DecimalPlaces)
                    {
                        e.Handled = false;
                        return;
                    }
                }
                else
                {
                    e.Handled = false;
                    return;
                }
            }
            else if (e.Key == Key.D0 || e.Key == Key.NumPad0)  //输入0的处理
            {
                // A zero is accepted at the caret start, where OnTextChanged strips it if it lands
                // before other digits. It is also accepted anywhere when the text does not start
                // with '0', and inside "0.x" while the fraction is shorter than DecimalPlaces. It
                // is refused right after a lone leading zero, so "00" cannot be typed.
                if (this.SelectionStart > 0)
                {
                    if (this.Text.Substring(0, 1) != "0")
                    {
                        e.Handled = false;
                        return;
                    }
                    if (iIndex == 1)
                    {
                        if (this.Text.Length - iIndex - 1 < this.DecimalPlaces)
                        {
                            e.Handled = false;
                            return;
                        }
                    }
                }
                else
                {
                    e.Handled = false;
                    return;
                }
            }
            else if (e.Key == Key.Decimal || e.Key == Key.OemPeriod) //输入小数点的处理
            {
                // The point is accepted only when none exists and DecimalPlaces is above 0. With
                // the caret at the start, the text is first replaced by "0.", which discards
                // anything already typed.
                if (iIndex == -1 && this.DecimalPlaces > 0)
                {
                    if (this.SelectionStart == 0)
                    {
                        this.Text = "0.";
                    }
                    e.Handled = false;
                    return;
                }
            }
            else if (e.Key == Key.Subtract || e.Key == Key.OemMinus) //输入负号的处理
            {
                // The minus sign is accepted only when Minimum is negative, no '-' is present yet
                // and the caret is at the start.
                if (this.Minimum < 0 && this.Text.IndexOf('-') == -1 && this.SelectionStart == 0)
                {
                    e.Handled = false;
                    return;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 验证文本框中的内容是否符合要求
        /// </summary>
        /// <returns></returns>
        private bool TextCheck()
        {
            // Parses the text with Convert.ToDecimal under the current culture. It rounds to
            // DecimalPlaces when that is above 0; Math.Round on decimal rounds a midpoint to even.
            // Example: with Minimum 0, Maximum 10 and DecimalPlaces 2, "12.346" becomes 12.35 and
            // then 10. With DecimalPlaces 0 nothing is rounded, so "2.7" stays 2.7.
            try
            {
                decimal dTemp = Convert.ToDecimal(this.Text.Trim());
                if (this.DecimalPlaces > 0)
                {
                    dTemp = Math.Round(dTemp, this.DecimalPlaces);
                }
                if (this.Minimum != 0 || this.Maximum != 0)
                {
                    if (dTemp < Minimum)
                    {
                        dTemp = Minimum;
                       
                    }
                    else if (dTemp > Maximum)
                    {
                        dTemp = Maximum;
                    }
                }
                Value = dTemp;

            }
            catch
            {
                // Any parse failure, such as empty text or a lone "-", resets Value to Minimum,
                // and the callback then shows that value in Text.
                Value = this.Minimum;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Parses and rounds the same way as TextCheck but leaves Value alone and only reports
        /// whether the number falls inside the range. When both bounds are 0, any parsable text
        /// passes.
        /// </summary>
        private bool InputCheck(string newText)
        {
            try
            {
                decimal dTemp = Convert.ToDecimal(newText.Trim());
                if (this.DecimalPlaces > 0)
                {
                    dTemp = Math.Round(dTemp, this.DecimalPlaces);
                }
                if (this.Minimum != 0 || this.Maximum != 0)
                {
                    if (dTemp < Minimum)
                    {
                        return false;
                    }
                    else if (dTemp > Maximum)
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion 方法实现

        #region 属性定义

        /// <summary>
        /// 小数位数属性
        /// </summary>
        public static readonly DependencyProperty DecimalProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(ushort), typeof(AiNumericBox));

        /// <summary>
        /// 最大值属性
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(decimal), typeof(AiNumericBox));

        /// <summary>
        /// 最小值属性
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(decimal), typeof(AiNumericBox));

        /// <summary>
        /// 值属性
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(AiNumericBox), new PropertyMetadata(0m, null, OnValueChanged));

        /// <summary>
        /// 增减单位值属性
        /// </summary>
        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(decimal), typeof(AiNumericBox), new PropertyMetadata(Decimal.One));

        /// <summary>
        /// 边框四角的弧度属性
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(AiNumericBox), new PropertyMetadata(default(CornerRadius)));

        #endregion 属性定义
    }
}
