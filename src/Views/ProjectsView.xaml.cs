/*
 * Code-behind for a page whose XAML layout is compiled at build time.
 */
using MineTra.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MineTra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjectsView : ContentPage
    {
        public ProjectsView()
        {
            // Builds the XAML-defined controls; named element fields stay null until this runs.
            InitializeComponent();
        }
    }
}
