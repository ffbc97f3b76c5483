/*
 * Code-behind for a Xamarin.Forms page that loads its layout from XAML markup.
 */
namespace MineTra.Views.Indicators.SC1805
{
    public partial class RangeView : Xamarin.Forms.ContentPage
    {
        public RangeView()
        {
            InitializeComponent();
        }
    }
}
