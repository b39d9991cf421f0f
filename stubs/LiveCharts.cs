// Stand-in for the LiveCharts and LiveCharts.Wpf packages, which the package registry does not
// serve. Written from the library's callers only: the charts hold the series and axes they are
// given and draw nothing.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts
{
    /// <summary>
    /// The series a chart is given.
    /// </summary>
    public class SeriesCollection : List<object>
    {
    }

    public enum LegendLocation
    {
        None
    }
}

namespace LiveCharts.Wpf
{
    /// <summary>
    /// Holds its series and legend place; it draws nothing.
    /// </summary>
    public abstract class Chart : UserControl
    {
        public SeriesCollection Series { get; set; }
        public LegendLocation LegendLocation { get; set; }
    }

    public class CartesianChart : Chart
    {
        public AxesCollection AxisX { get; set; }
        public AxesCollection AxisY { get; set; }
    }

    public class PieChart : Chart
    {
        public double InnerRadius { get; set; }
        public double HoverPushOut { get; set; }
    }

    public class AxesCollection : List<Axis>
    {
    }

    public class Axis
    {
        public Func<double, string> LabelFormatter { get; set; }
        public Separator Separator { get; set; }
        public double LabelsRotation { get; set; }
        public IList<string> Labels { get; set; }
        public bool ShowLabels { get; set; }
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
    }

    /// <summary>
    /// The grid lines of an axis.
    /// </summary>
    public class Separator
    {
        public double Step { get; set; }
        public double StrokeThickness { get; set; }
        public Brush Stroke { get; set; }
    }
}
