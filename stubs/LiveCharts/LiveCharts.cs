// Stand-in for the LiveCharts 0.9 chart renderer (not served by the package registry).
// Only what the statistics view models use: SeriesCollection, ChartValues<T>, IChartValues and
// ChartPoint as plain data holders (LiveCharts.dll). The series types and the chart control are in
// Wpf/Wpf.cs (LiveCharts.Wpf.dll), as in LiveCharts itself.
using System.Collections;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>The values of one series; the chart reads them as numbers.</summary>
    public interface IChartValues : IList
    {
    }

    /// <summary>Values of one series, in drawing order.</summary>
    public class ChartValues<T> : ObservableCollection<T>, IChartValues
    {
    }

    /// <summary>What a series exposes to the chart.</summary>
    public interface ISeriesView
    {
        string Title { get; }
        IChartValues Values { get; }
    }

    /// <summary>The series a chart draws.</summary>
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }

    /// <summary>One drawn value, handed to a series' label function.</summary>
    public class ChartPoint
    {
        /// <summary>
        /// Only X and Y here; LiveCharts' ChartPoint also has Key, Instance, Participation.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
    }
}
