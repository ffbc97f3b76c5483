/*
 * Xamarin.Forms page whose layout is built entirely by its XAML-generated InitializeComponent.
 */
namespace MineTra.Views {
	public partial class LicensesView : global::Xamarin.Forms.ContentPage {
		
		public LicensesView() {
			this.InitializeComponent();
		}
	}
}
