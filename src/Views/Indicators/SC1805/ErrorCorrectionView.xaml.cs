/*
 * Xamarin.Forms page whose layout is defined in its XAML markup.
 */
using MineTra.ViewModels.Indicators.SC1805;
using Xamarin.Forms;

namespace MineTra.Views.Indicators.SC1805
{
    public partial class ErrorCorrectionView : ContentPage
    {
        public ErrorCorrectionView()
        {
            // Loads the XAML; named controls exist only after this call.
            InitializeComponent();
        }
    }
}
