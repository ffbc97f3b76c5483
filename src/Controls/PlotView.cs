/*
 * A SkiaSharp canvas that draws a QuickPlot Figure, with optional rotation in 90-degree steps and
 * pan/zoom gestures. PanZoom moves and zooms the axes of each subplot, taking the bound Figure on
 * its first call. DoubleTap re-fits the axes and drops the zoomed reference. Every change funnels
 * into Redraw, which invalidates the surface on the main thread. OnPaintSurface then rotates the
 * canvas, swaps width and height for the 90 and 270 cases, and renders the zoomed figure if there
 * is one, else the bound figure.
 */
using System.Diagnostics;
using QuickPlot;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MineTra.Controls
{
    public class PlotView : SKCanvasView, IPlotView
    {
        public static readonly BindableProperty FigureProperty = BindableProperty.Create(
            "Figure",
            typeof(Figure),
            typeof(PlotView),
            null,
            BindingMode.TwoWay,
            null,
            (bindable, oldval, newval) =>
            {
                // The callback receives the new value after the property store has already
                // changed, and then asks for a repaint.
                var plotView = (PlotView)bindable;
                if (plotView != null)
                {
                    plotView.Figure = (Figure)newval;
                    plotView.Redraw();
                }
            });
        
        public static readonly BindableProperty PlotRotationProperty = BindableProperty.Create(
            "PlotRotation",
            typeof(Rotation),
            typeof(PlotView),
            null,
            BindingMode.TwoWay,
            null,
            (bindable, oldval, newval) =>
            {
                (bindable as PlotView)?.Redraw();
            });

        public Rotation PlotRotation
        {
            get { return (Rotation)GetValue(PlotRotationProperty); }
            set 
            { 
                SetValue(PlotRotationProperty, value);
                Redraw();
            }
        }
        
        public Figure Figure
        {
            get { return (Figure)GetValue(FigureProperty); }
            set
            {
                SetValue(FigureProperty, value);
                Redraw();
            }
        }

        /// <summary>
        /// Set by the first PanZoom after a reset and cleared by DoubleTap; while set, painting
        /// uses it instead of Figure.
        /// </summary>
        private Figure zoomedFigure = null;
        /// <summary>
        /// Ratio of surface pixels to view units, refreshed on each paint when performScaling is
        /// on; it stays 1 until the first paint.
        /// </summary>
        float scaleX = 1;
        float scaleY = 1;
        /// <summary>
        /// Subtracted from both render dimensions, so a 400x300 surface renders the figure at
        /// 390x290.
        /// </summary>
        int Padding = 10;
        private bool performScaling;
        private bool showRenderTime;

        public bool ShowRenderTime
        {
            get => showRenderTime;
            set => showRenderTime = value;
        }

        public PlotView()
        {
            // Only iOS converts gesture deltas from view units to pixels before they reach the
            // axes.
            performScaling = DeviceInfo.Platform == DevicePlatform.iOS;
        }

        /// <summary>
        /// Queues InvalidateSurface on the main thread, so callers on any thread can ask for a
        /// repaint.
        /// </summary>
        void Redraw() => MainThread.BeginInvokeOnMainThread(() => InvalidateSurface());

        public void DoubleTap(float x, float y)
        {
            // Re-fits every subplot's axes before the reference is cleared, so the next PanZoom
            // starts from fitted limits.
            zoomedFigure?.subplots.ForEach(o => o.AutoAxis(0.05, 0.1, true, true));
            zoomedFigure = null;
            Redraw();
        }

        public void PanZoom(float dX, float dY, float zoomX, float zoomY)
        {
            if (zoomedFigure == null)
            {
                zoomedFigure = Figure;
            }

            // Example: with a 750-pixel surface in a 375-unit view, scaleX is 2, so a 10-unit pan
            // becomes 20 pixels.
            if (performScaling)
            {
                dX *= scaleX;
                dY *= scaleY;
                zoomX *= scaleX;
                zoomY *= scaleY;
            }

            switch (PlotRotation)
            {
                case Controls.Rotation.Rotate0:
                    zoomedFigure?.subplots.ForEach(o => o.axes.PanPixels(dX, dY));
                    zoomedFigure?.subplots.ForEach(o => o.axes.ZoomPixels(zoomX, zoomY));
                    break;
                // The canvas is turned a quarter turn, so screen x and y swap: vertical finger
                // motion pans the plot's x axis, and both zoom factors swap and change sign.
                case Controls.Rotation.Rotate90:
                    zoomedFigure?.subplots.ForEach(o => o.axes.PanPixels(dY, -dX));
                    zoomedFigure?.subplots.ForEach(o => o.axes.ZoomPixels(-zoomY, -zoomX));
                    break;
                case Controls.Rotation.Rotate180:
                    zoomedFigure?.subplots.ForEach(o => o.axes.PanPixels(-dX, -dY));
                    zoomedFigure?.subplots.ForEach(o => o.axes.ZoomPixels(zoomX, zoomY));
                    break;
                case Controls.Rotation.Rotate270:
                    zoomedFigure?.subplots.ForEach(o => o.axes.PanPixels(-dY, dX));
                    zoomedFigure?.subplots.ForEach(o => o.axes.ZoomPixels(-zoomY, -zoomX));
                    break;
            }

            Redraw();
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);

            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            if (performScaling)
            {
                // Width and Height are in view units and info is in pixels; PanZoom relies on the
                // ratio from the latest paint.
                scaleX = info.Width / (float)Width;
                scaleY = info.Height / (float)Height;
            }
            
            int width;
            int height;
            switch (PlotRotation)
            {
                case Controls.Rotation.Rotate0:
                {
                    width = info.Width;
                    height = info.Height;
                    break;
                }
                case Controls.Rotation.Rotate90:
                {
                    width = info.Height;
                    height = info.Width;
                    // Rotating about (W,0) and then translating by (W,0) nets to rotating about
                    // the origin, then shifting by W: local (x,y) lands at (W-y, x). Local y
                    // therefore spans the surface width, which is why width and height are swapped
                    // above.
                    canvas.RotateDegrees(90, info.Width, 0);
                    canvas.Translate(info.Width, 0);
                    break;
                }
                case Controls.Rotation.Rotate180:
                {
                    width = info.Width;
                    height = info.Height;
                    // The net effect maps local (x,y) to (W-x, H-y), so the plot is upside down
                    // but keeps its unswapped size.
                    canvas.RotateDegrees(180, info.Width, info.Height);
                    canvas.Translate(info.Width, info.Height);
                    break;
                }
                case Controls.Rotation.Rotate270:
                {
                    width = info.Height;
                    height = info.Width;
                    // Nets to rotating about the origin, then shifting by H, so local (x,y) lands
                    // at (y, H-x).
                    canvas.RotateDegrees(270, 0, info.Height);
                    canvas.Translate(0, info.Height);
                    break;
                }
                default:
                {
                    width = info.Width;
                    height = info.Height;
                    break;
                }
            }

            if (zoomedFigure != null)
            {
                zoomedFigure.Render(canvas, new SKSize(width - Padding, height - Padding));
            }
            else if (Figure != null)
            {
                Figure.Render(canvas, new SKSize(width - Padding, height - Padding));
            }
            else
            {
                // Without a figure the surface is only cleared, so no old frame stays visible.
                canvas.Clear(SKColors.White);
            }
            // Stopped before the overlay text is drawn, so the shown time covers rotation setup
            // and figure rendering only.
            stopwatch.Stop();

            if (showRenderTime)
            {
                using (SKPaint paint = new SKPaint())
                {
                    paint.TextSize = 64.0f;
                    paint.IsAntialias = true;
                    paint.Color = SKColors.Black;
                    paint.IsStroke = false;
                    paint.TextAlign = SKTextAlign.Left;
                    // Drawn on the already rotated canvas, so the label turns with the plot.
                    canvas.DrawText(stopwatch.ElapsedMilliseconds.ToString(), 128, 64, paint);
                }
            }
        }    
    }
}
