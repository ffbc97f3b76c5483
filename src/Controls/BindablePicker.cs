using Xamarin.Forms;

namespace MineTra.Controls
{
    /// <summary>
    /// Picker whose text PickerRenderer draws in TextColor while enabled and in DisabledColor
    /// while disabled.
    /// </summary>
    public class BindablePicker : Xamarin.Forms.Picker
    {
        public static readonly BindableProperty DisabledColorProperty = BindableProperty.Create(nameof(DisabledColor), typeof(Color), typeof(BindablePicker), Color.Default);

        /// <summary>
        /// Text colour while disabled.
        /// </summary>
        public Color DisabledColor
        {
            get { return (Color)GetValue(DisabledColorProperty); }
            set { SetValue(DisabledColorProperty, value); }
        }
    }
}
