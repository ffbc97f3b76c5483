using Xamarin.Forms;

namespace MineTra.Views
{
	public partial class MonitoringSettingsView : Frame
    {
        /// <summary>
        /// Autowiring is off in XAML, so the host must set BindingContext.
        /// </summary>
        public MonitoringSettingsView()
        {
            InitializeComponent();
        }
    }
}
