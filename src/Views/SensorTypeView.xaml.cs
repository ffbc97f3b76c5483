/*
 * Code-behind for a Xamarin.Forms page whose constructor builds its controls from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SensorTypeView : ContentPage
	{
        public SensorTypeView()
		{
			InitializeComponent ();
        }
    }
}
