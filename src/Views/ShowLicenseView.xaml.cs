/*
 * A Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MineTra.Views
{
    public partial class ShowLicenseView : ContentPage
    {
        public ShowLicenseView()
        {
            InitializeComponent();
        }
    }
}
