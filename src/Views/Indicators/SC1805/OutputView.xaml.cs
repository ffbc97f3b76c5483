/*
 * Code-behind for a Xamarin.Forms page whose content is declared in XAML.
 */
namespace MineTra.Views.Indicators.SC1805 
{
    public partial class OutputView : Xamarin.Forms.ContentPage 
    {
        public OutputView() 
        {
            // Builds the XAML content; named elements are unset before this call.
            InitializeComponent();
        }
    }
}
