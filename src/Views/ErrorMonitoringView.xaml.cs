/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorMonitoringView : ContentPage
    {
   
        public ErrorMonitoringView()
        {
            // Builds the XAML-defined content; named elements are unusable before this call.
            InitializeComponent();
        }
       
    }
}
