/*
 * Xamarin.Forms page whose content comes from its compiled XAML markup.
 */
namespace MineTra.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HartView : ContentPage

    {
        public HartView()
        {
            // Builds the XAML-defined content; named elements are unset before this.
            InitializeComponent();
        }
    }
}
