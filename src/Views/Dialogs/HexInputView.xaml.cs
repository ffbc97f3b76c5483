/*
 * Code-behind for a Frame whose content is declared in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HexInputView : Frame
    {
        public HexInputView()
        {
            // Builds the XAML-declared children, which do not exist until this call runs.
            InitializeComponent();
        }
    }
}
