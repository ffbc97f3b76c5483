/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML.
 */
namespace MineTra.Views
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	public partial class TransmitterInfoView : ContentPage
	{
		public TransmitterInfoView()
		{
			// Loads the XAML layout; named controls stay null until this runs.
			this.InitializeComponent();
		}
	}
}
