/*
 * A Xamarin.Forms page whose content is declared in XAML, compiled at build time; the code-behind
 * only loads that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PCLExt.FileStorage;
using PCLExt.FileStorage.Folders;
using PCLExt.FileStorage.Extensions;
using PCLExt.FileStorage.Files;


using Prism.Services;

using MineTra.Utilities;

using Newtonsoft.Json;

using Xamarin.CommunityToolkit.Behaviors;
using MineTra.Controls;

namespace MineTra.Views.Indicators
{   
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoView : ContentPage
	{
		public InfoView()
		{
			// Builds the XAML-declared elements; anything named in the XAML stays null until this
			// call runs.
			InitializeComponent ();
		}
	}
}
