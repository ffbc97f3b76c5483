/*
 * Draws a single line of text centred on a SkiaSharp canvas. A fixed FontSize sets the size, and
 * zero fits the text to the canvas. Changing Text or FontSize schedules a repaint. TextColor and
 * BoldFont are only read at the next paint.
 */
using MineTra.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MineTra.Controls
{
    public class SkiaLabel : SKCanvasView
    {
        public bool BoldFont { get; set; }

        int m_fontsize;
        Color m_TextColor { get; set; }
        public Color TextColor {
            get => m_TextColor;
            set => m_TextColor = value;
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
       propertyName: "Text", returnType: typeof(string), declaringType: typeof(SkiaLabel), defaultValue: "",
       defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldval, newval) =>
       {
           ((SkiaLabel)bindable).Redraw();

       });

        public string Text
        {
            get => (GetValue(TextProperty))?.ToString() ?? "";
            set => SetValue(TextProperty, value);
        }
        public int FontSize
        {
            get => m_fontsize;
            set { m_fontsize = value; Redraw(); }
        }

        public SkiaLabel()
        {
            TextColor = Color.Black;
        }

        /// <summary>
        /// Marshals the invalidation to the main thread, so property changes may come from any
        /// thread.
        /// </summary>
        public void Redraw()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                InvalidateSurface();
            });
        }

        /// <summary>
        /// Measures the text at size 10 and scales it by the tighter of the two ratios. For
        /// example, text measuring 50×10 on a 200×60 canvas gives min(6, 4) × 10 = 40. Empty bounds
        /// keep size 10.
        /// </summary>
        float AutoScale(SKPaint p, string text, float width, float height)
        {
            const float testTextSize = 10.0f;
            p.TextSize = testTextSize;
            SKRect size = new SKRect();
            p.MeasureText(text, ref size);

            if (!size.IsEmpty)
            {
                return testTextSize * Math.Min(height / size.Height, width / size.Width);
            }
            else
            {
                return testTextSize;
            }


        }

        void DrawTextCenteredVertically(SKCanvas canvas, string text,
                                               SKPaint paint, SKPoint point)
        {
            // get y-offset
            float yOffset = -paint.FontMetrics.Ascent + (paint.FontMetrics.Ascent + paint.FontMetrics.Descent) / 2 - paint.FontMetrics.Descent;
            // draw text
            canvas.DrawText(text, point.X, point.Y + yOffset, paint);
        }

        protected override void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            base.OnPaintSurface(e);
            SKImageInfo info = e.Info;
            SKCanvas canvas = e.Surface.Canvas;
            canvas.Clear(BackgroundColor.ToSKColor());



            //DRAW TEXT
            var value = Text ?? "";
            using var paint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = TextColor == Color.Default
                    ? SKColors.Transparent
                    : TextColor.ToSKColor(),
                TextAlign = SKTextAlign.Center,

                FakeBoldText = BoldFont,
            };
            // Zero means fit to the canvas. Any other value is multiplied by three to get canvas
            // pixels.
            paint.TextSize = FontSize == 0 ? AutoScale(paint, value, info.Width, info.Height) : (FontSize * 3);
            // Moves the origin to the canvas centre; centre alignment handles the horizontal, and
            // DrawTextCenteredVertically handles the vertical.
            canvas.Translate(info.Width / 2, info.Height / 2);

            DrawTextCenteredVertically(canvas, value, paint, new SKPoint(0, 0));

        }
    }
}
