// Stand-in for the LiveCharts 0.9 chart renderer (not served by the package registry).
// The series types the statistics view models set, as plain data holders, and CartesianChart,
// a plain WPF control that draws line series as polylines and column series as bars.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public abstract class Series : ISeriesView
    {
        public string Title { get; set; }
        public IChartValues Values { get; set; }
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double FontSize { get; set; } = 12;
        public bool DataLabels { get; set; }
        public Func<ChartPoint, string> LabelPoint { get; set; }
    }

    public class LineSeries : Series
    {
        /// <summary>
        /// Never read: lines are drawn straight here, while LiveCharts curves them by this value.
        /// </summary>
        public double LineSmoothness { get; set; }
    }

    public class ColumnSeries : Series
    {
        public double MaxColumnWidth { get; set; } = 35;
        public double ColumnPadding { get; set; } = 2;
    }

    /// <summary>
    /// Draws every series of <see cref="Series"/> over one shared value axis starting at 0, with the
    /// <see cref="Labels"/> under the points and the axis maximum formatted by <see cref="LabelFormatter"/>.
    /// </summary>
    public class CartesianChart : FrameworkElement
    {
        public static readonly DependencyProperty SeriesProperty = DependencyProperty.Register(
            nameof(Series), typeof(SeriesCollection), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, OnSeriesChanged));

        /// <summary>
        /// In this stub Labels is set on the chart itself; in LiveCharts it belongs to an Axis in
        /// AxisX.
        /// </summary>
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            nameof(Labels), typeof(IList<string>), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// In LiveCharts, LabelFormatter is also an Axis property rather than a chart one.
        /// </summary>
        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(
            nameof(LabelFormatter), typeof(Func<double, string>), typeof(CartesianChart),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public IList<string> Labels
        {
            get => (IList<string>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        private static void OnSeriesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var chart = (CartesianChart)d;
            if (e.OldValue is INotifyCollectionChanged oldSeries) oldSeries.CollectionChanged -= chart.Series_CollectionChanged;
            if (e.NewValue is INotifyCollectionChanged newSeries) newSeries.CollectionChanged += chart.Series_CollectionChanged;
        }

        private void Series_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => InvalidateVisual();

        private static double[] Numbers(IChartValues values) =>
            values == null ? new double[0] : values.Cast<object>().Select(v => Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToArray();

        private FormattedText Text(string text, double size, Brush brush) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), size, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        protected override void OnRender(DrawingContext dc)
        {
            const double left = 60, bottom = 24, top = 10;
            var width = ActualWidth - left - 10;
            var height = ActualHeight - bottom - top;
            var series = Series?.OfType<Series>().ToList() ?? new List<Series>();
            if (width <= 0 || height <= 0 || series.Count == 0) return;

            var all = series.Select(s => Numbers(s.Values)).ToList();
            var count = all.Max(v => v.Length);
            // The value axis always starts at 0 and reaches at least 1 here; LiveCharts scales its
            // axes from the data.
            var max = Math.Max(1, all.SelectMany(v => v).DefaultIfEmpty(0).Max());
            if (count == 0) return;

            var axis = new Pen(Brushes.Gray, 1);
            dc.DrawLine(axis, new Point(left, top), new Point(left, top + height));
            dc.DrawLine(axis, new Point(left, top + height), new Point(left + width, top + height));
            var maxText = Text(LabelFormatter != null ? LabelFormatter(max) : max.ToString(CultureInfo.CurrentCulture), 11, Brushes.Gray);
            dc.DrawText(maxText, new Point(Math.Max(0, left - maxText.Width - 4), top));

            var slot = width / count;
            for (var i = 0; i < count && Labels != null && i < Labels.Count; i++)
            {
                var label = Text(Labels[i], 11, Brushes.Gray);
                dc.DrawText(label, new Point(left + slot * i + (slot - label.Width) / 2, top + height + 4));
            }

            var columns = series.OfType<ColumnSeries>().ToList();
            for (var s = 0; s < series.Count; s++)
            {
                var values = all[s];
                var brush = series[s].Stroke ?? series[s].Fill ?? Brushes.Black;
                var points = values.Select((v, i) => new Point(left + slot * i + slot / 2, top + height - height * v / max)).ToList();

                if (series[s] is ColumnSeries column)
                {
                    var index = columns.IndexOf(column);
                    var barWidth = Math.Min(column.MaxColumnWidth, Math.Max(1, (slot - column.ColumnPadding) / columns.Count));
                    for (var i = 0; i < values.Length; i++)
                    {
                        var x = left + slot * i + (slot - barWidth * columns.Count) / 2 + barWidth * index;
                        dc.DrawRectangle(column.Fill ?? brush, null, new Rect(x, points[i].Y, barWidth, top + height - points[i].Y));
                        DrawLabel(dc, column, values[i], i, new Point(x + barWidth / 2, points[i].Y));
                    }
                }
                else
                {
                    var pen = new Pen(brush, 2);
                    for (var i = 1; i < points.Count; i++) dc.DrawLine(pen, points[i - 1], points[i]);
                    for (var i = 0; i < points.Count; i++) DrawLabel(dc, series[s], values[i], i, points[i]);
                }
            }
        }

        private void DrawLabel(DrawingContext dc, Series series, double value, int index, Point at)
        {
            if (!series.DataLabels) return;
            var point = new ChartPoint { X = index, Y = value };
            var text = Text(series.LabelPoint != null ? series.LabelPoint(point) : value.ToString(CultureInfo.CurrentCulture), series.FontSize, Brushes.Black);
            dc.DrawText(text, new Point(at.X - text.Width / 2, at.Y - text.Height - 2));
        }
    }
}
