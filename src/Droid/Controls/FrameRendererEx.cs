/*
 * Custom-draws FrameEx as a rounded rectangle filled with its Background color and, when
 * BorderWidth is positive, outlined in BorderColor. The element is captured in OnElementChanged
 * and read on every draw. Changes to visibility, background or outline color request a new layout
 * and redraw. OnDraw clears the native background and the Forms BackgroundColor, so only the drawn
 * path shows.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MineTra.Controls;

[assembly: ExportRenderer(typeof(FrameEx), typeof(MineTra.Droid.Controls.FrameRendererEx))]

namespace MineTra.Droid.Controls
{
    public class FrameRendererEx : ViewRenderer<FrameEx, Android.Views.View>
    {
        private FrameEx m_Frame;
        /// <summary>
        /// Reused for the fill pass and the stroke pass; its color and style are set again on each
        /// pass.
        /// </summary>
        private Paint m_Paint = new Paint();

        public FrameRendererEx(Context context) : base(context)
        {
            // Renderers are view groups, which skip OnDraw by default; this turns drawing on.
            SetWillNotDraw(false);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FrameEx> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
                m_Frame = e.NewElement;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == VisualElement.IsVisibleProperty.PropertyName ||
                e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName ||
                e.PropertyName == Frame.OutlineColorProperty.PropertyName ||
                e.PropertyName == FrameEx.BackgroundProperty.PropertyName)
            {
               // Only these properties trigger a relayout and a redraw.
               RequestLayout();
               Invalidate();
            }
        }


        protected override void OnDraw(Canvas canvas)
        {
            if (m_Frame == null)
                return;

            if (Control != null)
                Control.Background = null;

            // BackgroundColor is watched in OnElementPropertyChanged, so when it was not yet
            // transparent this requests one more layout and redraw.
            m_Frame.BackgroundColor = Xamarin.Forms.Color.Transparent;
            float height = Height;
            float width = Width;

            // Centers the rectangle on the pivot: a 200 by 100 view with its pivot at (100, 50)
            // gives left 0, top 0, right 200, bottom 100.
            float left = PivotX - width / 2;
            float top = PivotY - height / 2;
            float right = left + Width;
            float bottom = top + height;

            // A CornerRadius of 10 gives a curve of 37 pixels, cut from both sides at every
            // corner.
            float curve = (float)(m_Frame.CornerRadius * 3.7); 

            var path = new Android.Graphics.Path();
            // Straight edges are joined by quadratic curves whose control point is the corner
            // itself.
            path.MoveTo(left + curve, top);
            path.LineTo(right - curve, top);
            path.QuadTo(right, top, right, top + curve);
            path.LineTo(right, bottom - curve);
            path.QuadTo(right, bottom, right - curve, bottom);
            path.LineTo(left + curve, bottom);
            path.QuadTo(left, bottom, left, bottom - curve);
            path.LineTo(left, top + curve);
            path.QuadTo(left, top, left + curve, top);
            path.Close();

            var bg = m_Frame.Background.ToAndroid();
            m_Paint.SetARGB(bg.A, bg.R, bg.G, bg.B);
            // Stroke width only matters for the border pass below; a BorderWidth of 2 gives 6.
            m_Paint.StrokeWidth = (float)(m_Frame.BorderWidth * 3 );
            m_Paint.SetStyle(Paint.Style.Fill);
            path.SetFillType(Android.Graphics.Path.FillType.EvenOdd);
            canvas.DrawPath(path, m_Paint);

            if (m_Frame.BorderWidth > 0.0)
            {
                var outline = m_Frame.BorderColor.ToAndroid();
                m_Paint.SetARGB(outline.A, outline.R, outline.G, outline.B);
                m_Paint.SetStyle(Paint.Style.Stroke);
                canvas.DrawPath(path, m_Paint);
            }
        }
    }
}
