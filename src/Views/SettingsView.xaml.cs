/*
 * Code-behind for a Xamarin.Forms page whose constructor builds its XAML layout, with missing-doc
 * warnings suppressed.
 */
#pragma warning disable 1591

namespace MineTra.Views
{
	public partial class SettingsView : global::Xamarin.Forms.ContentPage
	{	
		public SettingsView ()
		{
			// Builds the controls declared in the page's XAML.
			this.InitializeComponent ();
		}
	}
}
#pragma warning restore 1591
