/*
 * Xamarin.Forms page whose content is built entirely by its generated initializer.
 */
using Xamarin.Forms;

namespace MineTra.Views.Indicators.SC1805
{
    public partial class ConfigurationView : ContentPage
    {
        public ConfigurationView()
        {
            // Loads the XAML-defined layout.
            InitializeComponent();
        }


    }
}
