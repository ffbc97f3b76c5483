/*
 * Xamarin.Forms page whose content is defined in its XAML markup.
 */
using Xamarin.Forms;

namespace MineTra.Views {
    public partial class LoadingView : ContentPage {
        
        public LoadingView() {
            // Builds the XAML content; skipping this leaves the page empty.
            this.InitializeComponent();
        }
    }
}
