// Stand-in for Xamarin.Forms.Platform.Android: AppCompat.PickerRenderer, a Picker shown by an Android EditText.
using System.ComponentModel;
using Android.Content;
using Android.Widget;

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>
    /// Shows a Picker's selected item (or its title as hint) in an EditText.
    /// </summary>
    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        /// <summary>
        /// A renderer in the context (the activity).
        /// </summary>
        public PickerRenderer(Context context) : base(context)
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
        /// Makes the EditText for the first element and shows the selection in it.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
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
            UpdatePicker();
        }

        /// <summary>
        /// Follows the selection and title.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName || e.PropertyName == Picker.TitleProperty.PropertyName)
            {
                UpdatePicker();
            }
        }

        private void UpdatePicker()
        {
            var picker = Element;
            Control.Hint = picker.Title;
            Control.Text = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;
        }
    }
}
