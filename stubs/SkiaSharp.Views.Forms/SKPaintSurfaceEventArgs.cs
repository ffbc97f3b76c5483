// Stand-in for SkiaSharp.Views.Forms: SKPaintSurfaceEventArgs, the surface an SKCanvasView paints on.
using System;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// The surface to paint and its size in pixels.
    /// </summary>
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        /// <summary>
        /// Painting on <paramref name="surface"/>, described by <paramref name="info"/>.
        /// </summary>
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        /// <summary>
        /// The surface; its Canvas is drawn on.
        /// </summary>
        public SKSurface Surface { get; }

        /// <summary>
        /// The surface's size and colour type.
        /// </summary>
        public SKImageInfo Info { get; }
    }
}
