using Xamarin.Forms;

namespace MineTra.Controls
{
    /// <summary>
    /// Frame that FrameRendererEx draws itself: rounded by CornerRadius, filled with Background,
    /// outlined with BorderColor when BorderWidth is above 0.
    /// </summary>
    public class FrameEx : Frame
    {
        public static new readonly BindableProperty BackgroundProperty = BindableProperty.Create(nameof(Background), typeof(Color), typeof(FrameEx), Color.Transparent);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(FrameEx), 0d);

        /// <summary>
        /// Fill colour; hides VisualElement.Background (a Brush).
        /// </summary>
        public new Color Background
        {
            get { return (Color)GetValue(BackgroundProperty); }
            set { SetValue(BackgroundProperty, value); }
        }

        /// <summary>
        /// Width of the outline; 0 draws none.
        /// </summary>
        public double BorderWidth
        {
            get { return (double)GetValue(BorderWidthProperty); }
            set { SetValue(BorderWidthProperty, value); }
        }
    }
}
