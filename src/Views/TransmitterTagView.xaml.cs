/*
 * Xamarin.Forms content page whose constructor only builds the page from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    public partial class TransmitterTagView : global::Xamarin.Forms.ContentPage
    {
        public TransmitterTagView ()
        {
            this.InitializeComponent ();
        }
    }
}
