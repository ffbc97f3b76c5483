/*
 * Replaces the default Entry renderer. Each Entry gets a transparent background over a
 * white-tinted drawable and selects all its text on focus; with a numeric keyboard it accepts
 * signed numbers.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Widget;
using MineTra.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(MineTra.Droid.Controls.EditTextRenderer))]

namespace MineTra.Droid.Controls
{
    public class EditTextRenderer: EntryRenderer
    {

        public EditTextRenderer(Context context) : base(context) 
        {}

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if(e.NewElement!=null && Control!=null)
            {
                Control.Background.SetColorFilter(Android.Graphics.Color.White, PorterDuff.Mode.SrcAtop);
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);

                if (e.NewElement.Keyboard == Keyboard.Numeric)
                {
                    // The signed flag lets a minus sign be typed, which the number class alone
                    // does not allow.
                    Control.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagSigned;
                }

                // Focusing selects the whole value, so typing replaces it.
                Control.SetSelectAllOnFocus(true);


            }
        }
    }
}
