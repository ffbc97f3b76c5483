// Stand-in for QuickPlot: Figure, the drawing that holds the subplots laid out on a grid.
using System.Collections.Generic;
using SkiaSharp;

namespace QuickPlot
{
    /// <summary>
    /// A drawing of one or more plots, each in its cell of a rows x columns grid.
    /// </summary>
    public class Figure
    {
        /// <summary>
        /// The plots of this figure, in the order they were added.
        /// </summary>
        public List<Plot> subplots = new List<Plot>();

        /// <summary>
        /// Adds a plot in cell <paramref name="index"/> (1-based, row by row) of a grid of
        /// <paramref name="rows"/> x <paramref name="columns"/> cells.
        /// </summary>
        public Plot Subplot(int rows, int columns, int index)
        {
            var plot = new Plot(rows, columns, index);
            subplots.Add(plot);
            return plot;
        }

        /// <summary>
        /// Draws the figure on a white background into the area (0, 0, size) of the canvas.
        /// </summary>
        public void Render(SKCanvas canvas, SKSize size)
        {
            canvas.Clear(SKColors.White);
            foreach (var plot in subplots)
            {
                float cellWidth = size.Width / plot.Columns;
                float cellHeight = size.Height / plot.Rows;
                int row = (plot.Index - 1) / plot.Columns;
                int column = (plot.Index - 1) % plot.Columns;
                plot.Render(canvas, SKRect.Create(column * cellWidth, row * cellHeight, cellWidth, cellHeight));
            }
        }
    }
}
