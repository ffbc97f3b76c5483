/*
 * Code-behind for a Frame whose contents come from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitoringHelpView : Frame
    {
        public MonitoringHelpView()
        {
            // Builds the XAML-declared children; without it the frame stays empty.
            InitializeComponent();
        }
    }
}
