// Stand-in for Microcharts (not served by any package registry): a chart only holds its data and looks
// here; ChartView (Microcharts.Forms) is a renderer that holds the chart for the host to show.
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts
{
    /// <summary>
    /// One value of a chart.
    /// </summary>
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public SKColor Color { get; set; }
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = new List<Entry>();

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public float Margin { get; set; } = 20;

        public float LabelTextSize { get; set; } = 16;
    }

    public class DonutChart : Chart
    {
        /// <summary>
        /// The hole's share of the radius (0 to 1).
        /// </summary>
        public float HoleRadius { get; set; }
    }
}

namespace Microcharts.Forms
{
    /// <summary>
    /// The view that draws a chart.
    /// </summary>
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty =
            BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get => (Chart)GetValue(ChartProperty);
            set => SetValue(ChartProperty, value);
        }
    }
}
