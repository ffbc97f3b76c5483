// Stand-in for SkiaSharp.Views.Forms: SKCanvasView, a Xamarin.Forms view painted through SkiaSharp into an offscreen surface.
using System;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// A view whose content is painted by OnPaintSurface / PaintSurface on a SkiaSharp surface of
    /// the view's size in pixels. The screen has no pixels, so the surface is offscreen; the phone
    /// saves the last painting as PNG.
    /// </summary>
    public class SKCanvasView : View
    {
        /// <summary>
        /// The size in device-independent units used while the view is not laid out and the
        /// screen's size is not known.
        /// </summary>
        private static readonly Size s_DefaultSize = new Size(360, 640);

        private readonly object m_Lock = new object();
        private SKImage m_Painting;

        /// <summary>
        /// Raised to paint the surface.
        /// </summary>
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Paints the view again, now: a new surface of the view's size (the screen's while it is
        /// not laid out) times the screen's scaling factor is painted and kept.
        /// </summary>
        public void InvalidateSurface()
        {
            Size screen = s_DefaultSize;
            double scale = 1;
            try
            {
                screen = Device.Info.ScaledScreenSize;
                scale = Device.Info.ScalingFactor;
            }
            catch (InvalidOperationException)
            {
                // Forms.Init has not set the device's screen: the default size at scale 1.
            }
            double width = Width > 0 ? Width : WidthRequest > 0 ? WidthRequest : screen.Width;
            double height = Height > 0 ? Height : HeightRequest > 0 ? HeightRequest : screen.Height;
            var info = new SKImageInfo((int)Math.Ceiling(width * scale), (int)Math.Ceiling(height * scale));
            lock (m_Lock)
            {
                using (var surface = SKSurface.Create(info))
                {
                    OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                    surface.Canvas.Flush();
                    m_Painting?.Dispose();
                    m_Painting = surface.Snapshot();
                }
            }
        }

        /// <summary>
        /// [phone] Saves the last painting (painting first if there is none) as a PNG file.
        /// </summary>
        public void SaveSnapshot(string path)
        {
            lock (m_Lock)
            {
                if (m_Painting == null)
                {
                    InvalidateSurface();
                }
                using (var data = m_Painting.Encode(SKEncodedImageFormat.Png, 100))
                using (var file = File.Create(path))
                {
                    data.SaveTo(file);
                }
            }
        }

        /// <summary>
        /// Raises PaintSurface.
        /// </summary>
        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        /// <summary>
        /// A new size is painted again.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }
    }
}
