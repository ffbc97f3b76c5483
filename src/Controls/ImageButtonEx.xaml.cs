/*
 * Code-behind for a XAML-compiled button control. It loads its markup on construction, copies its
 * own visibility onto the inner ButtonFrame element, and exposes a bindable IsShowTextEnabled flag
 * that defaults to false.
 */
using MineTra.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageButtonEx : ButtonBase
    {
        public ImageButtonEx() : base()
        {
            // Loads the XAML and creates named elements such as ButtonFrame, which
            // OnPropertyChanged later reads.
            this.InitializeComponent();

            this.IsEnabled = true;
        }



        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only IsVisible changes are forwarded to ButtonFrame; other properties go to the base
            // handler alone.
            if (propertyName == IsVisibleProperty.PropertyName)
                ButtonFrame.IsVisible = this.IsVisible;
        }

        public static readonly BindableProperty IsShowTextEnabledProperty =
           BindableProperty.Create(nameof(IsShowTextEnabled),
               typeof(bool),
               typeof(ImageButtonEx),
               false,
               BindingMode.OneWay);
        public bool IsShowTextEnabled
        {
            get
            {
                return (bool)GetValue(IsShowTextEnabledProperty);
            }
            set
            {
                SetValue(IsShowTextEnabledProperty, value);
            }
        }
    }
}
