/*
 * Code-behind for a Frame whose content is defined in compiled XAML.
 */
using Prism.Services.Dialogs.Xaml;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitoringSimulationView : Frame
    {
        public MonitoringSimulationView()
        {
            // Builds the controls declared in the XAML; without this call the frame has no
            // content.
            InitializeComponent();
        }
    }
}
