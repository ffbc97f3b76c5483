/*
 * Xamarin.Forms page code-behind whose visible content is defined entirely in its XAML markup.
 */
using Xamarin.Forms;

namespace MineTra.Views
{
    public partial class EulaView : ContentPage
    {
        public EulaView()
        {
            // Loads the paired XAML, creating the page's controls.
            InitializeComponent();
        }

    }
}
