/*
 * A Xamarin.Forms content page that builds its layout from XAML at construction.
 */
namespace MineTra.Views {
    
    
    public partial class MonitoringView : global::Xamarin.Forms.ContentPage {
        
        public MonitoringView() : 
                base() {
            this.InitializeComponent();
        }
    }
}
