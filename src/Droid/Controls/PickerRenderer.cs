/*
 * Picker renderer that builds its own native EditText: right-aligned, text size 16, 20 pixels of
 * right padding, and a transparent background over a white-tinted drawable. The EditText is kept
 * so that, when IsEnabled changes on a BindablePicker, its text takes TextColor or DisabledColor.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using MineTra.Controls;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Picker), typeof(MineTra.Droid.Controls.PickerRenderer))]

namespace MineTra.Droid.Controls
{
    public class PickerRenderer: Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        EditText m_EditText;
        public PickerRenderer(Context context):base(context)
        {

        }

        protected override EditText CreateNativeControl()
        {
            m_EditText = new EditText(Context);
            // The value 16 is in scaled pixels, so it follows the user's font size setting.
            m_EditText.TextSize = 16;
            m_EditText.Gravity = GravityFlags.Right;
            // Only the right padding is replaced; the other three keep their current values.
            m_EditText.SetPadding(m_EditText.PaddingLeft, m_EditText.PaddingTop, 20, m_EditText.PaddingBottom);
            m_EditText.SetBackgroundColor(Android.Graphics.Color.Transparent);

            m_EditText.Background.SetColorFilter(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcAtop);

            return m_EditText;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == VisualElement.IsEnabledProperty.PropertyName)
            {
                if (sender is BindablePicker element)
                {
                    // Other picker types and other properties leave the text color untouched.
                    Android.Graphics.Color color = element.IsEnabled ? element.TextColor.ToAndroid() : element.DisabledColor.ToAndroid();

                    m_EditText.SetTextColor(color);
                }
            }
        } 
    }
}
