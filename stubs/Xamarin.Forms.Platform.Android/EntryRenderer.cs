// Stand-in for Xamarin.Forms.Platform.Android: EntryRenderer, an Entry shown by an Android EditText.
using System.ComponentModel;
using Android.Content;
using Android.Text;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Shows an Entry in an EditText with its text, placeholder and keyboard.
    /// </summary>
    public class EntryRenderer : ViewRenderer<Entry, EditText>
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        public EntryRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// An EditText.
        /// </summary>
        protected override EditText CreateNativeControl()
        {
            return new EditText(Context);
        }

        /// <summary>
        /// Makes the EditText for the first element and shows the element in it.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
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
            Control.Text = e.NewElement.Text;
            Control.Hint = e.NewElement.Placeholder;
            Control.InputType = e.NewElement.Keyboard == Keyboard.Numeric
                ? InputTypes.ClassNumber | InputTypes.NumberFlagDecimal | InputTypes.NumberFlagSigned
                : InputTypes.ClassText;
            if (e.NewElement.IsPassword)
            {
                Control.InputType |= InputTypes.TextVariationPassword;
            }
        }

        /// <summary>
        /// Follows the text and placeholder.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
            else if (e.PropertyName == Entry.PlaceholderProperty.PropertyName)
            {
                Control.Hint = Element.Placeholder;
            }
        }
    }
}
