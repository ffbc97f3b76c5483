/*
 * Code-behind whose XAML is compiled at build time and only loaded here.
 */
namespace MineTra.Views
{
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RangeView
    {
        public RangeView()
        {
            // Builds the controls declared in this view's XAML.
            InitializeComponent();
        }
    }
}
