using Xamarin.Forms;

namespace MineTra.Controls
{
    /// <summary>
    /// Strip that fades from BackgroundColor at its top to transparent at its bottom, laid over
    /// the edge below a header as its shadow.
    /// </summary>
    public class GradientDivider : ContentView
    {
        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == BackgroundColorProperty.PropertyName)
            {
                Background = new LinearGradientBrush(new GradientStopCollection
                {
                    new GradientStop(BackgroundColor, 0f),
                    new GradientStop(Color.Transparent, 1f)
                }, new Point(0, 0), new Point(0, 1));
            }
        }
    }
}
