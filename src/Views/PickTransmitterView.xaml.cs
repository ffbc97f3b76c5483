/*
 * Code-behind for a Frame whose content is defined in compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickTransmitterView : Frame
    {
        public PickTransmitterView ()
        {
            // Builds the children declared in the XAML, so it must run before using them.
            InitializeComponent ();
        }
    }
}
