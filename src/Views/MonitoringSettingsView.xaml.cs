/*
 * Code-behind for a Xamarin.Forms Frame whose content is declared in XAML.
 */
using Xamarin.Forms;

namespace MineTra.Views
{
	public partial class MonitoringSettingsView : Frame
    {
        public MonitoringSettingsView()
        {
            // Loads the paired XAML markup, creating the frame's child elements.
            InitializeComponent();
        }
    }
}
