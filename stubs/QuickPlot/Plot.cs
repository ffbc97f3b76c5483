// Stand-in for QuickPlot: Plot, one subplot of a figure with its series, axes, ticks and labels.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace QuickPlot
{
    /// <summary>
    /// A framed data area with tick labels on the left and below, an x label, and the series
    /// drawn in it.
    /// </summary>
    public class Plot
    {
        private static readonly SKColor[] s_Palette =
        {
            new SKColor(0x1F, 0x77, 0xB4), new SKColor(0xFF, 0x7F, 0x0E), new SKColor(0x2C, 0xA0, 0x2C), new SKColor(0xD6, 0x27, 0x28)
        };

        private readonly List<ScatterPlot> m_Series = new List<ScatterPlot>();
        private string m_XLabel;
        private float m_XLabelSize;

        /// <summary>
        /// The plot's axes.
        /// </summary>
        public Axes axes = new Axes();

        /// <summary>
        /// The ticks along the horizontal axis.
        /// </summary>
        public Ticks xTicks = new Ticks();

        /// <summary>
        /// The ticks along the vertical axis.
        /// </summary>
        public Ticks yTicks = new Ticks();

        /// <summary>
        /// A plot in cell <paramref name="index"/> of a rows x columns grid.
        /// </summary>
        internal Plot(int rows, int columns, int index)
        {
            Rows = rows;
            Columns = columns;
            Index = index;
        }

        internal int Rows { get; }

        internal int Columns { get; }

        internal int Index { get; }

        /// <summary>
        /// Adds the points (xs[i], ys[i]) as a series in the next colour and fits the axes to all
        /// series.
        /// </summary>
        public void Scatter(double[] xs, double[] ys)
        {
            var series = new ScatterPlot(xs, ys, s_Palette[m_Series.Count % s_Palette.Length]);
            m_Series.Add(series);
            AutoAxis(0.05, 0.1, true, true);
        }

        /// <summary>
        /// Sets the text below the horizontal axis and its size in pixels.
        /// </summary>
        public void XLabel(string text, float size)
        {
            m_XLabel = text;
            m_XLabelSize = size;
        }

        /// <summary>
        /// Fits the chosen axes to the data of all series, widened on each side by the given
        /// fraction of the data's range. A range of zero becomes one unit around the value.
        /// </summary>
        public void AutoAxis(double horizontalMargin, double verticalMargin, bool x, bool y)
        {
            double xMin = double.MaxValue, xMax = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;
            foreach (var series in m_Series)
            {
                for (int i = 0; i < series.Count; i++)
                {
                    xMin = series.X(i) < xMin ? series.X(i) : xMin;
                    xMax = series.X(i) > xMax ? series.X(i) : xMax;
                    yMin = series.Y(i) < yMin ? series.Y(i) : yMin;
                    yMax = series.Y(i) > yMax ? series.Y(i) : yMax;
                }
            }
            if (xMin > xMax || yMin > yMax)
            {
                return;
            }
            if (x)
            {
                Fit(axes.x, xMin, xMax, horizontalMargin);
            }
            if (y)
            {
                Fit(axes.y, yMin, yMax, verticalMargin);
            }
        }

        private static void Fit(Axis axis, double min, double max, double margin)
        {
            if (max == min)
            {
                min -= 0.5;
                max += 0.5;
            }
            double extra = (max - min) * margin;
            axis.min = min - extra;
            axis.max = max + extra;
        }

        /// <summary>
        /// Draws the plot into the cell <paramref name="bounds"/> and records the data area's pixel
        /// size on the axes for panning and zooming.
        /// </summary>
        internal void Render(SKCanvas canvas, SKRect bounds)
        {
            const float tickLength = 6;
            float pad = Math.Max(xTicks.TextSize, yTicks.TextSize) / 2;
            using (var xText = new SKPaint { TextSize = xTicks.TextSize, IsAntialias = true, Color = SKColors.Black, TextAlign = SKTextAlign.Center })
            using (var yText = new SKPaint { TextSize = yTicks.TextSize, IsAntialias = true, Color = SKColors.Black, TextAlign = SKTextAlign.Right })
            using (var grid = new SKPaint { Color = new SKColor(0xE0, 0xE0, 0xE0), IsStroke = true, StrokeWidth = 1 })
            using (var frame = new SKPaint { Color = SKColors.Black, IsStroke = true, StrokeWidth = 2, IsAntialias = true })
            {
                float bottom = pad + tickLength + xTicks.TextSize * 1.3f + (string.IsNullOrEmpty(m_XLabel) ? 0 : m_XLabelSize * 1.4f);
                float top = pad + yTicks.TextSize;
                float right = pad + xTicks.TextSize * 2;
                float height = bounds.Height - top - bottom;
                var yTickList = yTicks.Compute(axes.y, Math.Max(2, (int)(height / (yTicks.TextSize * 2))));
                float labelWidth = 0;
                foreach (var tick in yTickList)
                {
                    labelWidth = Math.Max(labelWidth, yText.MeasureText(tick.Label));
                }
                var area = new SKRect(bounds.Left + pad + labelWidth + tickLength + pad / 2, bounds.Top + top, bounds.Right - right, bounds.Bottom - bottom);
                if (area.Width <= 0 || area.Height <= 0)
                {
                    return;
                }
                axes.x.Pixels = area.Width;
                axes.y.Pixels = area.Height;
                var xTickList = xTicks.Compute(axes.x, Math.Max(2, (int)(area.Width / (xTicks.TextSize * 5))));

                foreach (var tick in yTickList)
                {
                    float py = area.Bottom - axes.y.ToPixel(tick.Value);
                    canvas.DrawLine(area.Left, py, area.Right, py, grid);
                    canvas.DrawLine(area.Left - tickLength, py, area.Left, py, frame);
                    canvas.DrawText(tick.Label, area.Left - tickLength - pad / 2, py + yTicks.TextSize * 0.35f, yText);
                }
                foreach (var tick in xTickList)
                {
                    float px = area.Left + axes.x.ToPixel(tick.Value);
                    canvas.DrawLine(px, area.Top, px, area.Bottom, grid);
                    canvas.DrawLine(px, area.Bottom, px, area.Bottom + tickLength, frame);
                    canvas.DrawText(tick.Label, px, area.Bottom + tickLength + xTicks.TextSize, xText);
                }
                if (!string.IsNullOrEmpty(m_XLabel))
                {
                    using (var label = new SKPaint { TextSize = m_XLabelSize, IsAntialias = true, Color = SKColors.Black, TextAlign = SKTextAlign.Center })
                    {
                        canvas.DrawText(m_XLabel, area.MidX, area.Bottom + tickLength + xTicks.TextSize * 1.3f + m_XLabelSize * 1.1f, label);
                    }
                }

                canvas.Save();
                canvas.ClipRect(area);
                foreach (var series in m_Series)
                {
                    series.Draw(canvas, axes, area);
                }
                canvas.Restore();
                canvas.DrawRect(area, frame);
            }
        }
    }
}
