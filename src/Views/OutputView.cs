/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
namespace MineTra.Views {
    public partial class OutputView : Xamarin.Forms.ContentPage {
        
        public OutputView() {
            this.InitializeComponent();
        }
    }
}
