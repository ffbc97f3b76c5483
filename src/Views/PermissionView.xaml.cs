/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PermissionView : ContentPage
    {
        public PermissionView()
        {
            // Builds the XAML-declared controls; named elements are null before this runs.
            InitializeComponent();
        }
    }
}
