/*
 * Code-behind for a XAML-defined view whose markup is compiled at build time.
 */
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSensorTypeView
    {
        public SelectSensorTypeView()
        {
            // Builds the controls declared in the markup; they exist only after this call.
            InitializeComponent();
        }
    }
}
