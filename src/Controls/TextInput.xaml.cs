/*
 * A Xamarin.Forms content view that exposes three bindable properties (a unit string, an input
 * text colour and a numeric-input flag) so XAML can bind to them. When the numeric flag changes,
 * the property-change override switches the keyboard of the TextEntry element that the XAML
 * defines, picking the keyboard by platform.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextInput : ContentViewControl
    {
        /// <summary>
        /// Unit defaults to null, so no unit is set until one is given.
        /// </summary>
        public static readonly BindableProperty UnitProperty = BindableProperty.Create("Unit", typeof(string), typeof(TextInput), null);

        public string Unit
        {
            get { return (string)GetValue(UnitProperty); }
            set { SetValue(UnitProperty, value); }
        }

        public static readonly BindableProperty InputTextColorProperty = BindableProperty.Create("InputTextColor",
            typeof(Color), typeof(Controls.ContentViewControl), Color.Default);

        public Color InputTextColor
        {
            get { return (Color)GetValue(InputTextColorProperty); }
            set { SetValue(InputTextColorProperty, value); }
        }

        public static readonly BindableProperty NumericInputProperty = BindableProperty.Create("NumericInput",
            typeof(bool), typeof(Controls.ContentViewControl), false);

        public bool NumericInput
        {
            get { return (bool)GetValue(NumericInputProperty); }
            set { SetValue(NumericInputProperty, value); }
        }


        public TextInput()
        {
            // Builds the XAML-defined children, including TextEntry, which the change handler
            // below writes to.
            InitializeComponent();
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Only the numeric flag is acted on here; every other change just passes through the
            // base call.
            if (propertyName == TextInput.NumericInputProperty.PropertyName)
            {                
                // iOS gets the numeric keyboard while other platforms get the telephone keyboard;
                // clearing the flag restores the plain text keyboard on both.
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS)
                {
                    TextEntry.Keyboard = NumericInput ? Keyboard.Numeric : Keyboard.Text;
                }
                else
                {
                    TextEntry.Keyboard = NumericInput ? Keyboard.Telephone : Keyboard.Text;
                }
            }
        }
    }
}
