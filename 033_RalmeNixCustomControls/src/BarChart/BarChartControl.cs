using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AddinService.Message;
using RalmeNix.Core;

namespace RalmeNix.CustomControls.BarChart
{
    /// <summary>
    /// 柱状图: one bar per AxisX entry, as high as its Value against the top of the Y axis, with
    /// its description above and its label below. It draws again when AxisX or AxisY is replaced,
    /// when its size changes and on SystemMsg.MSG_RESETBARCAHART (sent after the axes' lists were
    /// changed in place). A click on a bar raises StartSelectOption with the bar's
    /// AxisXDataModel as OriginalSource.
    /// </summary>
    public class BarChartControl : UserControl
    {
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register("AxisX", typeof(AxisXModel),
            typeof(BarChartControl), new PropertyMetadata(null, (d, e) => ((BarChartControl)d).Draw()));

        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register("AxisY", typeof(AxisYModel),
            typeof(BarChartControl), new PropertyMetadata(null, (d, e) => ((BarChartControl)d).Draw()));

        public static readonly RoutedEvent StartSelectOptionEvent = EventManager.RegisterRoutedEvent("StartSelectOption",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BarChartControl));

        /// <summary>
        /// Room above the tallest bar for its description.
        /// </summary>
        private const double DescriptionHeight = 30;

        private const double AxisYWidth = 40;

        /// <summary>
        /// The holders of the callers' description and label contents, emptied before each
        /// drawing so those contents can be placed again.
        /// </summary>
        private readonly List<ContentControl> _hosts = new List<ContentControl>();

        public BarChartControl()
        {
            MinHeight = 200;
            Loaded += (sender, e) =>
            {
                var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                messanger.UnRegister(SystemMsg.MSG_RESETBARCAHART, this);
                messanger.Register(SystemMsg.MSG_RESETBARCAHART, () => Dispatcher.BeginInvoke(new Action(Draw)), this);
                Draw();
            };
            Unloaded += (sender, e) =>
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_RESETBARCAHART, this);
            SizeChanged += (sender, e) => Draw();
        }

        public AxisXModel AxisX
        {
            get { return (AxisXModel)GetValue(AxisXProperty); }
            set { SetValue(AxisXProperty, value); }
        }

        public AxisYModel AxisY
        {
            get { return (AxisYModel)GetValue(AxisYProperty); }
            set { SetValue(AxisYProperty, value); }
        }

        public event RoutedEventHandler StartSelectOption
        {
            add { AddHandler(StartSelectOptionEvent, value); }
            remove { RemoveHandler(StartSelectOptionEvent, value); }
        }

        private void Draw()
        {
            foreach (var host in _hosts) host.Content = null;
            _hosts.Clear();
            var axisX = AxisX;
            if (axisX == null)
            {
                Content = null;
                return;
            }

            var titles = AxisY == null ? new List<AxisYDataModel>() : AxisY.Titles;
            // The top of the axis is its largest title, or the largest bar when that is higher.
            var max = titles.Select(t => t.Value).Concat(axisX.Datas.Select(d => d.Value)).DefaultIfEmpty(0).Max();
            if (max <= 0) max = 1;
            var plotHeight = Math.Max(0, ActualHeight - axisX.Height - DescriptionHeight);

            var root = new Grid();
            root.RowDefinitions.Add(new RowDefinition());
            root.RowDefinitions.Add(new RowDefinition { Height = new GridLength(axisX.Height) });
            root.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            root.ColumnDefinitions.Add(new ColumnDefinition());

            var named = titles.Where(t => !string.IsNullOrEmpty(t.Name)).ToList();
            var axisY = new Canvas { Width = named.Count > 0 ? AxisYWidth : 0 };
            foreach (var title in named)
            {
                var text = new TextBlock { Text = title.Name, Foreground = axisX.ForeGround, FontSize = 12 };
                Canvas.SetTop(text, DescriptionHeight + plotHeight * (1 - title.Value / max) - 8);
                axisY.Children.Add(text);
            }
            root.Children.Add(axisY);

            var bars = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            var labels = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            foreach (var data in axisX.Datas)
            {
                var width = Math.Max(data.BarWidth, data.LabelWidth);
                var margin = new Thickness(data.BarWidth / 2, 0, data.BarWidth / 2, 0);
                var description = Host(data.DescriptionContent);
                var bar = new Rectangle
                {
                    Width = data.BarWidth,
                    Height = plotHeight * Math.Max(0, data.Value) / max,
                    Fill = new LinearGradientBrush(data.FillBrush, data.FillEndBrush, 90),
                    Cursor = Cursors.Hand
                };
                bar.MouseLeftButtonUp += (sender, e) => RaiseEvent(new RoutedEventArgs(StartSelectOptionEvent, data));
                // The column is exactly as high as the chart above the labels, so the chart's own
                // height does not change with its drawing.
                var column = new DockPanel { Width = width, Margin = margin, Height = plotHeight + DescriptionHeight, LastChildFill = false };
                DockPanel.SetDock(bar, Dock.Bottom);
                DockPanel.SetDock(description, Dock.Bottom);
                column.Children.Add(bar);
                column.Children.Add(description);
                bars.Children.Add(column);

                var label = Host(data.NameContent ?? new TextBlock { Text = data.Name, Foreground = axisX.ForeGround, FontSize = axisX.FontSize });
                label.Width = width;
                label.Margin = margin;
                label.VerticalAlignment = VerticalAlignment.Top;
                labels.Children.Add(label);
            }
            Grid.SetColumn(bars, 1);
            Grid.SetColumn(labels, 1);
            Grid.SetRow(labels, 1);
            root.Children.Add(bars);
            root.Children.Add(labels);
            Content = root;
        }

        private ContentControl Host(object content)
        {
            var host = new ContentControl
            {
                Content = content,
                HorizontalAlignment = HorizontalAlignment.Center,
                HorizontalContentAlignment = HorizontalAlignment.Center
            };
            _hosts.Add(host);
            return host;
        }
    }
}
