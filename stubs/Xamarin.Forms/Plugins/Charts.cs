// Stand-in for Microcharts, Microcharts.Forms and OxyPlot.Xamarin.Forms (not served here): chart data, no drawing.
using System.Collections.Generic;
using OxyPlot;
using SkiaSharp;

namespace Microcharts
{
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }
        public string Label { get; set; }
        public string ValueLabel { get; set; }
        public SKColor Color { get; set; } = SKColors.Black;
        public SKColor TextColor { get; set; } = SKColors.Gray;
    }

    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = new Entry[0];
        public float LabelTextSize { get; set; } = 16;
        public float AnimationProgress { get; set; }
        public SKColor LabelColor { get; set; } = SKColors.Gray;
    }

    /// <summary>
    /// Draws nothing in this stub, unlike Microcharts, whose BarChart renders its Entries as bars.
    /// </summary>
    public class BarChart : Chart
    {
    }
}

namespace Microcharts.Forms
{
    public class ChartView : global::Xamarin.Forms.View
    {
        public Chart Chart { get; set; }
    }
}

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : global::Xamarin.Forms.View
    {
        public PlotModel Model { get; set; }
    }
}
