// Stand-in for Xamarin.Forms.Platform.Android: LabelRenderer, a Label shown by an Android TextView.
using System.ComponentModel;
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows a Label's text in a TextView.
    /// </summary>
    public class LabelRenderer : ViewRenderer<Label, TextView>
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        public LabelRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// A TextView.
        /// </summary>
        protected override TextView CreateNativeControl()
        {
            return new TextView(Context);
        }

        /// <summary>
        /// Makes the TextView for the first element and shows the element's text in it.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
            {
                return;
            }
            if (Control == null)
            {
                SetNativeControl(CreateNativeControl());
            }
            UpdateText();
        }

        /// <summary>
        /// Follows the text.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
            {
                UpdateText();
            }
        }

        private void UpdateText()
        {
            Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
            Control.TextSize = (float)Element.FontSize;
        }
    }
}
