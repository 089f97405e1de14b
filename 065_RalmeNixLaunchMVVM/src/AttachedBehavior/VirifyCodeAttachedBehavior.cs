using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.LaunchMVVM.AttachedBehavior
{
    /// <summary>
    /// Verification-code image: the attached VirifyCode (two-way by default, so it can be bound to a
    /// view model's code) is drawn onto the Image; a click on the image makes a new 4-character code.
    /// </summary>
    public static class VirifyCodeAttachedBehavior
    {
        public static readonly DependencyProperty VirifyCodeProperty = DependencyProperty.RegisterAttached(
            "VirifyCode", typeof(string), typeof(VirifyCodeAttachedBehavior),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnVirifyCodeChanged));

        public static string GetVirifyCode(DependencyObject obj)
        {
            return (string)obj.GetValue(VirifyCodeProperty);
        }

        public static void SetVirifyCode(DependencyObject obj, string value)
        {
            obj.SetValue(VirifyCodeProperty, value);
        }

        /// <summary>
        /// Click handler of the image (also called directly with a null event): a new code.
        /// </summary>
        public static void imgVirify_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var image = sender as Image;
            if (image == null) return;
            Hook(image);
            SetVirifyCode(image, VirifyCodeGeneration.CreateRandomCode(4));
        }

        private static void OnVirifyCodeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = d as Image;
            if (image == null) return;
            Hook(image);
            image.Source = Draw((string)e.NewValue);
        }

        private static void Hook(Image image)
        {
            image.MouseLeftButtonUp -= imgVirify_MouseLeftButtonUp;
            image.MouseLeftButtonUp += imgVirify_MouseLeftButtonUp;
        }

        private static ImageSource Draw(string code)
        {
            if (string.IsNullOrEmpty(code)) return null;
            var random = new Random();
            var drawing = new DrawingGroup();
            using (DrawingContext dc = drawing.Open())
            {
                dc.DrawRectangle(Brushes.WhiteSmoke, null, new Rect(0, 0, 18 * code.Length + 8, 30));
                for (int i = 0; i < code.Length; i++)
                {
                    var brush = new SolidColorBrush(Color.FromRgb((byte)random.Next(160), (byte)random.Next(160), (byte)random.Next(160)));
                    var text = new FormattedText(code[i].ToString(), CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                        new Typeface("Arial"), 20, brush);
                    dc.DrawText(text, new Point(4 + 18 * i, 2 + random.Next(5)));
                }
                for (int i = 0; i < 4; i++)
                {
                    var pen = new Pen(new SolidColorBrush(Color.FromRgb((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256))), 1);
                    dc.DrawLine(pen, new Point(random.Next(18 * code.Length + 8), random.Next(30)), new Point(random.Next(18 * code.Length + 8), random.Next(30)));
                }
            }
            return new DrawingImage(drawing);
        }
    }
}
