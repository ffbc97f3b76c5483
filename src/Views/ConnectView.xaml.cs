/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
	public partial class ConnectView : ContentPage
	{
		public ConnectView ()
		{
			InitializeComponent ();
		}
	}
}
